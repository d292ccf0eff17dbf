/*
 * Checks the main menu's store and the help pages by sending clicks through the host, then reading
 * the saved preferences, sprites, texts and loaded level. Each test starts from Open, so its
 * tickets and consumables come only from the values it passes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The jobs of the MainMenu store and the Help pages.</summary>
public class MenuTests
{
    [Fact]
    public void The_store_sells_consumables_for_tickets_and_opens_the_tickets_tab_when_short()
    {
        Open("MainMenu", ("Tickets", 200));
        Run("click Store OnPlusAutoSignalClick BuyAutoSignal", "click Store OnBuyNoPedestianClick BuyNoPedestrian");
        // The two purchases together cost exactly the 200 starting tickets, so the no-tram
        // purchase that follows finds none left and must be refused.
        Assert.Equal(0, Tickets);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalAutoSignals"));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalNoPedestrian"));
        Assert.Equal("+1", Host.Find("BuyAutoSignal").transform.GetChild(0).GetComponent<Text>().text);
        Run("click Store OnBuyNoTramClick BuyNoTram");
        Assert.Equal(0, PlayerPrefs.GetInt("TotalNoTram"));
        Assert.True(Active("TicketsTab"));
        Assert.False(Active("ConsumeTab"));
    }

    [Fact]
    public void Bought_upgrades_show_their_bought_image_without_a_price_also_after_a_restart()
    {
        Open("MainMenu", ("Tickets", 6500));
        Run("click Store OnBuyUpgradeClick 1", "click Store OnBuyUpgradeClick 2", "click Store OnBuyUpgradeClick 3");
        // 6500 less 500 left means the first two upgrades cost 6000 together. The third still
        // shows its plain sprite and price, and the tickets tab is open, so that purchase was
        // refused.
        Assert.Equal(500, Tickets);
        Assert.Equal("upgrade1_bought", Sprite("Upgrade1"));
        Assert.Equal("upgrade3", Sprite("Upgrade3"));
        Assert.True(Host.Find("Upgrade3Price").activeSelf);
        Assert.True(Active("TicketsTab"));
        // Reloading the scene rereads the saved purchases, which is what keeps the bought look
        // after a restart.
        Run("scene MainMenu");
        Assert.Equal("upgrade2_bought", Sprite("Upgrade2"));
        Assert.False(Host.Find("Upgrade1Price").activeSelf);
        Assert.True(Host.Find("Upgrade1Name").activeSelf);
    }

    [Fact]
    public void Buttons_play_their_sound_unless_sound_is_off()
    {
        Open("MainMenu");
        Run("click Store OnButtonClick tap");
        AudioSource sound = Get<AudioSource>("Store");
        Assert.Equal("tap", sound.clip.name);
        Assert.True(sound.isPlaying);
        Open("Help");
        GameManager.isSoundOFF = true;
        Run("click Help OnButtonClick tap");
        // With sound off, there is no AudioSource on the Help object after the click.
        Assert.Null(Get<AudioSource>("Help"));
    }

    [Fact]
    public void Help_pages_step_one_at_a_time_between_the_first_and_the_fifth()
    {
        Open("Help");
        SpriteRenderer page = Get<SpriteRenderer>("Help");
        // Going back from the first page stays on page0. Each 0.2-second wait lets the page change
        // land before it is read.
        Run("click Help OnPreviusClick", "wait 0.2");
        Assert.Equal("page0", page.sprite.name);
        Run("click Help OnNextClick", "click Help OnNextClick", "wait 0.2");
        Assert.Equal("page1", page.sprite.name);
        // Four more Next clicks from page1 would pass page4, so reading page4 shows the last page
        // is an upper bound.
        for (int i = 0; i < 4; i++) Run("click Help OnNextClick", "wait 0.2");
        Assert.Equal("page4", page.sprite.name);
        Run("click Help OnPreviusClick", "wait 0.2");
        Assert.Equal("page3", page.sprite.name);
        Run("click Help OnBackClick", "wait 0.02");
        Assert.Equal(0, Application.loadedLevel);
    }
}
