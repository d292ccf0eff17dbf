/*
 * Plays the Play scene through the host. It covers vehicle spawning and queues, signal and
 * pedestrian clicks, the tram timer, frustration, crashes, the result popup, each consumable,
 * pausing, panels and scene changes. Tests set saved values through Open and sometimes reseed the
 * random generator to get a chosen spawn pattern. They then advance game time with wait commands
 * or Until, and check positions, colours, sprites, texts and GameManager's static fields. A
 * vehicle's distance from its bar is its z for Up traffic and minus its x for Left traffic.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;
using static Game;

/// <summary>The jobs of the Play scene. Up traffic drives south along x = -3 to its bar at z = 10;
/// Left traffic drives east along z = -3 to its bar at x = -10.</summary>
public class PlayTests
{
    [Fact]
    public void Vehicles_spawn_drive_forward_and_queue_before_the_red_signal()
    {
        Open("Play");
        // Reseeding after the scene has opened gives an up-lane truck within the first eight
        // seconds, which the next lines index as element 0.
        UnityEngine.Random.InitState(9);
        Run("wait 8");
        AudioSource truck = Tagged("car", "CarUpTruck")[0].GetComponent<AudioSource>();
        Assert.Equal("truckrun", truck.clip.name);
        Assert.True(truck.time > 1);
        Run("wait 42");
        float[] up = Tagged("car", "CarUp").Select(v => v.transform.position.z).OrderBy(z => z).ToArray();
        float[] left = Tagged("car", "CarLeft").Select(v => -v.transform.position.x).OrderBy(x => x).ToArray();
        foreach (float[] queue in new[] { up, left })
        {
            Assert.True(queue.Length >= 3);
            // The front vehicle must stop within ten units behind its bar at 10. The second must
            // follow within five to ten units, and every later one must keep more than five units
            // from the one ahead.
            Assert.InRange(queue[0], 10, 20);
            Assert.InRange(queue[1] - queue[0], 5, 10);
            for (int i = 2; i < queue.Length; i++) Assert.True(queue[i] - queue[i - 1] > 5);
        }
    }

    [Fact]
    public void A_signal_click_turns_its_lane_green_and_a_second_click_red()
    {
        Open("Play");
        Run("wait 40", "click Camera OnUpSignalClick");
        Assert.Equal(Color.green, LightColor("Up"));
        Assert.Equal("green", Sprite("ButtonUp"));
        // A green lane hides its SignalUp bar and activates TriggerUp, while Signalbars still
        // reports IsSignal.
        Assert.False(Active("SignalUp"));
        Assert.True(Active("TriggerUp"));
        Assert.True(Get<Signalbars>("SignalUp").IsSignal);
        for (int second = 0; second < 12; second++)
        {
            Vector3[] before = Tagged("car", "CarUp").Select(v => v.transform.position).ToArray();
            Run("wait 1");
            // Zip pairs the vehicles by index with their positions a second earlier. No vehicle
            // may move more than nine units in one game second; the extra .01 allows for float
            // error.
            Assert.All(Tagged("car", "CarUp").Zip(before), v => Assert.True(Vector3.Distance(v.First.transform.position, v.Second) <= 9.01f));
        }
        Vector3[] up = Tagged("car", "CarUp").Select(v => v.transform.position).ToArray();
        // After twelve seconds of green, at least one vehicle has gone straight on past z = -6
        // along x = -3. At least one has turned onto a crossing road: west along z = 3, or east
        // along z = -3.
        Assert.Contains(up, p => p.z < -6 && Math.Abs(p.x + 3) < 0.1f);
        Assert.Contains(up, p => p.x < -6 && Math.Abs(p.z - 3) < 0.5f || p.x > 6 && Math.Abs(p.z + 3) < 0.5f);
        Run("click Camera OnUpSignalClick", "wait 5", "click Camera OnRightSignalClick");
        Assert.Equal(Color.red, LightColor("Up"));
        Assert.Equal("red", Sprite("ButtonUp"));
        Assert.True(Active("SignalUp"));
        Assert.Equal(Color.green, LightColor("Right"));
        Assert.False(Active("SignalRight"));
    }

    [Fact]
    public void Score_time_and_vehicles_passed_count()
    {
        Open("Play");
        Run("wait 30");
        // The text is 'Time :' followed by the seconds, so after 30 seconds the number after that
        // prefix lies within a tenth of 30.
        Assert.InRange(float.Parse(Mesh("Time").text.Substring("Time :".Length)), 29.9f, 30.1f);
        Run("click Camera OnBottomSignalClick", "wait 15");
        Assert.True(GameManager.vehiclesPass >= 2);
        // The score is at least 1 and no more than one point per vehicle that passed.
        Assert.InRange(GameManager.score, 1, GameManager.vehiclesPass);
        Assert.Equal("Score :" + GameManager.score, Mesh("Score").text);
    }

    [Fact]
    public void A_full_lane_shows_its_queue_and_grows_frustrated()
    {
        Open("Play");
        Until(() => GameManager.frustrted >= 2, 150);
        // The first lane whose Frustrated marker is active is the one checked below. A full lane
        // holds seven vehicles, reads 100% and shows progress7.
        string lane = Scenes.Lanes.First(l => Active("Frustrated" + l));
        Assert.Equal(7, Lane(lane).carOnlanes);
        Assert.Equal("100%", Text("Frustration" + lane));
        Assert.Equal("progress7", Sprite("Progress" + lane));
        AudioSource audio = Lane(lane).GetComponent<AudioSource>();
        Assert.Equal("frustrated", audio.clip.name);
        Assert.True(audio.isPlaying);
        // The lane's blink light must reach white at some point within 20 seconds.
        Until(() => Get<Light>("Blink" + lane).color.Equals(Color.white), 20);
    }

    [Fact]
    public void The_tram_timer_warns_under_ten_and_sends_a_tram_at_zero()
    {
        Open("Play");
        Run("wait 2");
        // Two seconds in, the timer must show a whole number from 39 to 48.
        Assert.Matches("^Tram Time :(39|4[0-8])$", Mesh("TramTime").text);
        Until(() => GameManager.delayTram < 10, 100);
        Run("wait 0.1");
        // Below ten seconds the timer text turns red, Warning shows and the camera's audio plays
        // the tram alarm.
        Assert.Equal(Color.red, Mesh("TramTime").color);
        Assert.True(Active("Warning"));
        AudioSource alarm = Get<AudioSource>("Camera");
        Assert.Equal("tramalarm", alarm.clip.name);
        Assert.True(alarm.isPlaying);
        Until(() => Tagged("car", "Tram").Any(), 25);
        Run("wait 2");
        // Once a tram is out, the timer restarts between 38 and 50 and turns yellow again, and the
        // tram is east of x = -95.
        Assert.InRange(GameManager.delayTram, 38, 50);
        Assert.Equal(Color.yellow, Mesh("TramTime").color);
        Assert.True(Tagged("car", "Tram")[0].transform.position.x > -95);
    }

    [Fact]
    public void An_ambulance_first_on_its_lane_lifts_the_red_signal_and_drives_through()
    {
        Open("Play");
        // Seed 4 yields an ambulance on the Up lane within 60 seconds.
        UnityEngine.Random.InitState(4);
        Until(() => Tagged("car", "CarUpcarAmb(Clone)faster").Any(), 60);
        GameObject ambulance = Tagged("car", "CarUpcarAmb(Clone)faster")[0];
        Run("wait 1");
        Assert.Equal("horn", ambulance.GetComponent<AudioSource>().clip.name);
        Until(() => ambulance.transform.position.z < -6, 30);
        Assert.Equal(Color.red, LightColor("Up"));
        // The ambulance passes z = -6 while the Up light stays red, because the SignalUp bar has
        // been raised above y = 5.
        Assert.True(Host.Find("SignalUp").transform.position.y > 5);
    }

    [Fact]
    public void Crossing_lanes_crash_and_the_result_popup_shows_the_game()
    {
        Open("Play", ("Tickets", 10));
        // Forty seconds fills both lanes, so releasing the two crossing lanes together makes
        // vehicles meet in the crossing.
        Run("wait 40");
        Crash();
        Assert.True(Get<SmoothFollow>("Camera").enabled);
        Assert.Equal("car", Get<SmoothFollow>("Camera").target.tag);
        Vector3 stopped = Tagged("car", "Car")[0].transform.position;
        // The popup is still hidden 2.4 seconds after the crash and shows by 2.6. The first
        // vehicle stays where it stopped.
        Run("wait 2.4");
        Assert.False(Active("Result"));
        Run("wait 0.2");
        Assert.True(Active("Result"));
        Assert.Equal(stopped, Tagged("car", "Car")[0].transform.position);
        Assert.Equal(GameManager.vehiclesPass.ToString(), Text("Passed"));
        Assert.Equal("4", Text("Bonus"));
        // Tickets won are 5% of the score rounded down by the int cast. For example, a score of
        // 130 gives 6.5, which becomes 6, added to the 10 saved.
        int tickets = (int)(GameManager.score * 0.05f);
        Assert.Equal(tickets.ToString(), Text("TicketsWon"));
        Assert.Equal(10 + tickets, Tickets);
    }

    [Fact]
    public void A_vehicle_hitting_a_pedestrian_ends_the_game_and_the_pedestrian_falls()
    {
        Open("Play");
        UnityEngine.Random.InitState(10);
        // Releasing the Left pedestrians and then the Right traffic sends vehicles across a
        // crossing that people are walking on. Seed 10 sets the spawns for this run.
        Run("wait 40", "click PedLeft OnPedestrainSignalClick SmileLeft", "click Camera OnRightSignalClick");
        Until(() => GameManager.isGameOver, 30);
        Transform hit = Get<SmoothFollow>("Camera").target;
        Assert.Equal("man", hit.tag);
        // An upright pedestrian turned only about y has zero x and z in its rotation, so a
        // non-zero sum means it has tipped over.
        Assert.NotEqual(0, Math.Abs(hit.rotation.x) + Math.Abs(hit.rotation.z));
    }

    [Fact]
    public void Pedestrians_wait_at_their_crossing_until_its_signal_then_cross_and_leave()
    {
        Open("Play");
        Run("wait 10");
        // Ten seconds in, four pedestrians are waiting in all, exactly one of them at each of the
        // Up and Left crossings.
        Assert.Equal(4, HumanCreations.counter);
        GameObject up = Tagged("man", "ManUp").Single(), left = Tagged("man", "ManLeft").Single();
        Assert.Equal(-8, up.transform.position.x, 0.5f);
        Run("click PedUp OnPedestrainSignalClick SmileUp");
        Assert.Equal("walk", Sprite("PedButtonUp"));
        Run("wait 12");
        // After twelve seconds the Up pedestrian has crossed past x = 6 and walked on past z = 9,
        // while the Left one still waits at z = -8. The total drops to 3, and PedUp has none
        // waiting.
        Assert.True(up.transform.position.x > 6 && up.transform.position.z > 9);
        Assert.Equal(-8, left.transform.position.z, 0.5f);
        Assert.Equal(3, HumanCreations.counter);
        Assert.Equal(0, Get<HumanCreations>("PedUp").CurrentObjects);
        Run("click PedUp OnPedestrainSignalClick SmileUp");
        Assert.Equal("wait", Sprite("PedButtonUp"));
        // A second click sets the button back to wait, and new pedestrians gather until two are
        // tagged on the Up crossing.
        Until(() => Tagged("man", "ManUp").Length == 2, 30);
    }

    [Fact]
    public void When_fifteen_pedestrians_wait_the_busiest_crossing_walks()
    {
        Open("Play");
        Until(() => HumanCreations.counter >= 15, 200);
        int[] waiting = Scenes.Lanes.Select(l => Get<HumanCreations>("Ped" + l).CurrentObjects).ToArray();
        // Picks the crossing with the most people waiting. On a tie, Array.IndexOf takes the first
        // in Scenes.Lanes order.
        string busiest = Scenes.Lanes[Array.IndexOf(waiting, waiting.Max())];
        Run("wait 0.1");
        Assert.All(Scenes.Lanes, l => Assert.Equal(l == busiest ? "walk" : "wait", Sprite("PedButton" + l)));
        // Only the busiest crossing's button shows walk, and its crowd must empty within 20
        // seconds.
        Until(() => Get<HumanCreations>("Ped" + busiest).CurrentObjects == 0, 20);
    }

    [Fact]
    public void The_arrow_slides_the_consumables_panel_and_refreshes_its_counts()
    {
        Open("Play", ("TotalNoTram", 2));
        // This is saved after Open but before the arrow click, so the panel reads 3 when it
        // refreshes its counts.
        PlayerPrefs.SetInt("TotalDoubleTickets", 3);
        Run("click UI OnArrowClick ConsumablesPanel");
        Assert.Equal("arrow_go", Sprite("Arrow"));
        Assert.Equal("2", Text("NoTramCount"));
        Assert.Equal("3", Text("DoubleTicketsCount"));
        Assert.Equal("DoubleTickets_on", Sprite("DoubleTickets"));
        Assert.Equal("NoPedestrian_off", Sprite("NoPedestrian"));
        Run("click UI OnArrowClick ConsumablesPanel");
        Assert.Equal("arrow_back", Sprite("Arrow"));
    }

    [Fact]
    public void Consumables_are_bought_with_tickets_until_too_few_are_left()
    {
        Open("Play", ("Tickets", 300));
        Run("click UI OnPlusAutoSignalClick", "click UI OnPlusNoTramDoubleTicketClick");
        // 300 less 170 means the auto signal and the no-tram purchase cost 130 together. The
        // frustration purchase is then refused, which opens the tickets panel and hides the pause
        // button and the consumables panel.
        Assert.Equal(170, Tickets);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalAutoSignals"));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalNoTram"));
        Assert.Equal("1", Text("AutoSignalCount"));
        Assert.Equal("NoTram_on", Sprite("NoTram"));
        Run("click UI OnPlusFrustrationClick");
        Assert.Equal(170, Tickets);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalFrustration"));
        Assert.True(Active("TicketsPanel"));
        Assert.False(Active("PauseButton"));
        Assert.False(Active("ConsumablesPanel"));
    }

    [Fact]
    public void No_tram_stops_the_tram_timer_for_twenty_nine_ticks()
    {
        Open("Play", ("TotalNoTram", 2));
        Run("click UI OnNoTramClick NoTramIcon", "wait 0.1");
        // Using one of the two saved no-tram items leaves 1 and blanks the timer text.
        Assert.Equal(1, PlayerPrefs.GetInt("TotalNoTram"));
        Assert.True(Active("NoTramIcon"));
        Assert.Equal("", Mesh("TramTime").text);
        Run("wait 55");
        // The timer is still blank at 55 seconds and back by 57, so the effect ends in between.
        Assert.Equal("", Mesh("TramTime").text);
        Run("wait 2");
        Assert.False(Active("NoTramIcon"));
        Assert.StartsWith("Tram Time :", Mesh("TramTime").text);
    }

    [Fact]
    public void Auto_signal_turns_one_lane_green_every_twelve_seconds()
    {
        Open("Play", ("TotalAutoSignals", 1));
        Run("wait 20", "click UI OnAutoSignalClick", "wait 1.1");
        Assert.Equal(0, PlayerPrefs.GetInt("TotalAutoSignals"));
        Assert.True(Active("AutoSignalIcon"));
        // 1.1 seconds after the auto signal starts, exactly one lane is green. Nine seconds later
        // every lane is red, and three seconds after that one is green again, giving a
        // twelve-second cycle.
        Assert.Single(Scenes.Lanes, l => LightColor(l).Equals(Color.green));
        Run("wait 9");
        Assert.All(Scenes.Lanes, l => Assert.Equal(Color.red, LightColor(l)));
        Run("wait 3");
        Assert.Single(Scenes.Lanes, l => LightColor(l).Equals(Color.green));
    }

    [Fact]
    public void No_frustration_shows_every_lane_at_zero_while_it_lasts()
    {
        Open("Play", ("TotalFrustration", 1));
        Run("wait 30");
        // Thirty seconds in, at least one lane reads above 0%, so the zero readings that follow
        // come from the consumable.
        Assert.Contains(Scenes.Lanes, l => Text("Frustration" + l) != "0%");
        Run("click UI OnFrustrationClick", "wait 0.1");
        Assert.True(Active("NoFrustrationIcon"));
        Assert.All(Scenes.Lanes, l => Assert.Equal("0%", Text("Frustration" + l)));
        Run("wait 58");
        Assert.False(Active("NoFrustrationIcon"));
        Assert.Contains(Scenes.Lanes, l => Text("Frustration" + l) != "0%");
    }

    [Fact]
    public void Double_tickets_doubles_the_game_over_tickets_once()
    {
        Open("Play", ("TotalDoubleTickets", 1));
        Run("click UI OnDoubleTicketClick", "wait 0.1");
        Assert.True(Active("DoubleTicketsIcon"));
        Assert.Equal("2x", Text("DoubleTicketsTimer"));
        Run("wait 30");
        Crash();
        Run("wait 0.1");
        // Doubling comes after rounding. For example, a score of 130 gives 6 and then 12 tickets,
        // added to the default 1.
        int tickets = (int)(GameManager.score * 0.05f) * 2;
        Assert.Equal(tickets.ToString(), Text("TicketsWon"));
        Assert.Equal(1 + tickets, Tickets);
        // The icon is off once the game is over, so the doubling is spent on a single game.
        Assert.False(Active("DoubleTicketsIcon"));
    }

    [Fact]
    public void No_pedestrian_holds_pedestrians_back_then_shows_the_pedestrian_panel()
    {
        Open("Play", ("TotalNoPedestrian", 1));
        Run("click UI OnNoPedestianClick NoPedestrian", "click PedUp OnPedestrainSignalClick SmileUp", "wait 20");
        Assert.True(Active("NoPedestrianIcon"));
        // Even after the Up crossing's signal is clicked, its pedestrian stays at x = -8 for 20
        // seconds while the consumable runs. By 58 seconds the pedestrian panel shows, and 8
        // seconds later the pedestrian has crossed.
        Assert.Equal(-8, Tagged("man", "ManUp")[0].transform.position.x, 0.5f);
        Run("wait 38");
        Assert.True(Active("PedestrianPanel"));
        Assert.False(Active("NoPedestrianIcon"));
        Run("wait 8");
        Assert.True(Tagged("man", "ManUp")[0].transform.position.x > 6);
    }

    [Fact]
    public void Consumables_with_none_left_open_the_tickets_panel()
    {
        Open("Play");
        Run("click UI OnAutoSignalClick");
        // With none saved, the auto signal does not start and the tickets panel opens in place of
        // the pause button.
        Assert.False(GameManager.isAutoSignal);
        Assert.True(Active("TicketsPanel"));
        Assert.False(Active("PauseButton"));
        // After the panel is closed, trying no-tram with none saved opens it again.
        Run("click UI OnCrossClick TicketsPanel", "wait 0.1", "click UI OnNoTramClick NoTramIcon");
        Assert.False(GameManager.isTram);
        Assert.True(Active("TicketsPanel"));
    }

    [Fact]
    public void Pause_stops_game_time_and_sound_and_resume_brings_them_back()
    {
        // Collects every playing AudioSource on active objects.
        AudioSource[] Playing() => UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).ToArray();
        Open("Play");
        Until(() => Playing().Any(), 120);
        AudioSource[] playing = Playing();
        Run("click UI OnPauseClick");
        Assert.False(Active("PauseButton"));
        Assert.True(Active("PausePanel"));
        Assert.Empty(Playing());
        Run("wait 0.1");
        // Time stops only after the panel's short delay, and no vehicle moves during the next
        // three seconds.
        Assert.Equal(0, Time.timeScale);
        Vector3[] before = Tagged("car", "Car").Select(v => v.transform.position).ToArray();
        Run("wait 3");
        Assert.Equal(before, Tagged("car", "Car").Select(v => v.transform.position));
        Run("click UI OnResumeClick PausePanel");
        // Resume sets the time scale to 2, the same value that closing the tickets panel gives.
        // Exactly the sounds that were playing before the pause play again.
        Assert.Equal(2, Time.timeScale);
        Assert.Equal(playing, Playing());
        Run("wait 0.1");
        Assert.False(Active("PausePanel"));
        Assert.True(Active("PauseButton"));
    }

    [Fact]
    public void Panels_slide_out_and_tabs_show_one_at_a_time()
    {
        Open("Play");
        Run("click UI OnPlusFrustrationClick", "click UI OnUpgradeTabClick UpgradeTab");
        // Opening a tab activates it and deactivates the other, and the tab_on and tab_off sprites
        // swap.
        Assert.True(Active("UpgradeTab"));
        Assert.False(Active("ConsumeTab"));
        Assert.Equal("tab_on", Sprite("UpgradeTabButton"));
        Assert.Equal("tab_off", Sprite("ConsumeTabButton"));
        Run("click UI OnTicketsTabClick TicketsTab");
        Assert.True(Active("TicketsTab"));
        Assert.False(Active("UpgradeTab"));
        Assert.Equal("tab_on", Sprite("TicketsTabButton"));
        Assert.Equal("tab_off", Sprite("UpgradeTabButton"));
        Run("wait 0.1", "click UI OnCrossClick TicketsPanel", "wait 0.1");
        // Closing the tickets panel brings back the consumables panel, the pause button and time
        // scale 2.
        Assert.False(Active("TicketsPanel"));
        Assert.True(Active("ConsumablesPanel"));
        Assert.True(Active("PauseButton"));
        Assert.Equal(2, Time.timeScale);
        Run("click UI OnPlusFrustrationClick", "click UI OnConsumeableTabClick ConsumeTab", "wait 0.1");
        Assert.Equal("tab_on", Sprite("ConsumeTabButton"));
        Run("click UI OnConsumeBackClick TicketsPanel", "wait 0.1");
        Assert.False(Active("TicketsPanel"));
        Assert.True(Active("ConsumablesPanel"));
        Assert.True(Active("PauseButton"));
    }

    [Fact]
    public void Replay_reloads_the_level_and_home_loads_the_main_menu()
    {
        Open("Play");
        Run("wait 10", "click UI OnReplayClick", "wait 0.02");
        // Replay reloads level 1, which leaves no vehicles. Home loads level 0, where the Store
        // object carries StoreUIEvents.
        Assert.Equal(1, Application.loadedLevel);
        Assert.Empty(Tagged("car", "Car"));
        Run("click UI OnHomeClick", "wait 0.02");
        Assert.Equal(0, Application.loadedLevel);
        Assert.NotNull(Get<StoreUIEvents>("Store"));
    }

    [Fact]
    public void Ticket_packs_are_asked_of_billing_which_refuses()
    {
        Open("Play");
        Run("click UI On1000PurchaseClick TicketsTab");
        Assert.True(MainUIEventMenumanager.Is1000);
        Run("click UI On3000PurchaseClick TicketsTab");
        Assert.True(MainUIEventMenumanager.Is3000);
        Assert.False(MainUIEventMenumanager.Is1000);
        Assert.Equal(1, Tickets);
    }
}
