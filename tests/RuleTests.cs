/*
 * Tests of the game's rules, written with xUnit: each one opens the "Play" scene, writes public
 * fields on lanes, vehicles or the GameManager, advances play with scripted waits and clicks, then
 * checks UI text, sprites, light colours or game-over state. Because state is written directly,
 * each check relies on the game's next updates reading those fields during the wait.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules the jobs rest on, by part.</summary>
public class RuleTests
{
    [Fact]
    public void Lane_frustration_percentage_and_progress_sprite_follow_the_queue_length()
    {
        Open("Play");
        GenrateVehicle up = Lane("Up");
        up.delay = 1000;
        // Each pair maps a queue length to its shown percentage, from 0% at one car to 100% at
        // nine; the sprite index stops at 5, so a queue of 9 expects "progress5".
        foreach (var (queue, percent) in new[] { (1, "0%"), (2, "16%"), (4, "49%"), (5, "66%"), (9, "100%") })
        {
            up.carOnlanes = queue;
            Run("wait 0.1");
            Assert.Equal(percent, Text("FrustrationUp"));
            Assert.Equal("progress" + System.Math.Min(queue, 5), Sprite("ProgressUp"));
        }
    }

    [Fact]
    public void Game_over_bonus_falls_with_frustrated_lanes_but_not_below_zero()
    {
        Open("Play");
        // With six frustrated lanes the bonus is expected to be "0", while tickets won are 5% of
        // the score, truncated: a score of 250 gives 12.
        GameManager.frustrted = 6;
        Run("wait 40");
        Crash();
        Run("wait 0.1");
        Assert.Equal("0", Text("Bonus"));
        Assert.Equal(((int)(GameManager.score * 0.05f)).ToString(), Text("TicketsWon"));
    }

    [Fact]
    public void Auto_signal_turns_the_lane_with_the_longest_queue_green()
    {
        Open("Play", ("TotalAutoSignals", 1));
        foreach (string lane in Scenes.Lanes) Lane(lane).delay = 1000;
        // Right's queue of 3 beats Bottom's 2, so only Right should end up green.
        Lane("Bottom").carOnlanes = 2;
        Lane("Right").carOnlanes = 3;
        Run("click UI OnAutoSignalClick", "wait 1.1");
        Assert.All(Scenes.Lanes, l => Assert.Equal(l == "Right" ? Color.green : Color.red, LightColor(l)));
    }

    [Fact]
    public void Touching_vehicles_of_one_lane_share_a_speed_and_of_crossing_lanes_crash()
    {
        Open("Play");
        Run("wait 40");
        var front = Tagged("car", "CarUp").OrderBy(v => v.transform.position.z).First().GetComponent<vehicleMovements>();
        var rear = Tagged("car", "CarUp").OrderBy(v => v.transform.position.z).Last().GetComponent<vehicleMovements>();
        front.Speed = 5;
        rear.Speed = 9;
        // The rear car is put 4.5 units past the front one on z while moving faster; the test
        // expects speeds to match with no game over.
        rear.transform.position = front.transform.position + new Vector3(0, 0, 4.5f);
        Run("wait 0.1");
        Assert.False(GameManager.isGameOver);
        Assert.Equal(front.Speed, rear.Speed);
        // A CarLeft vehicle placed 3 units from the front car is expected to end the game.
        Tagged("car", "CarLeft")[0].transform.position = front.transform.position + new Vector3(0, 0, -3);
        Run("wait 0.1");
        Assert.True(GameManager.isGameOver);
    }

    [Fact]
    public void A_signal_bar_comes_back_only_once_its_trigger_is_empty()
    {
        Open("Play");
        Run("wait 40", "click Camera OnUpSignalClick");
        MakeSignalSmooth trigger = Get<MakeSignalSmooth>("TriggerUp");
        Until(() => trigger.IsTrigger, 10);
        // A second click while the trigger is still set should leave the signal bar hidden until
        // the trigger clears.
        Run("click Camera OnUpSignalClick", "wait 0.02");
        Assert.False(Active("SignalUp"));
        Until(() => !trigger.IsTrigger, 10);
        Run("wait 0.02");
        Assert.True(Active("SignalUp"));
        Assert.False(Active("TriggerUp"));
    }
}
