/*
 * Covers the services around play: the ad counters for pauses, map opens and quiet intervals, the
 * UI controller's money, progress bar, fade and tiled bar, and a full start of the program.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : LevelTest
{
    /// <summary>
    /// Counts how many times the given placement has been shown.
    /// </summary>
    static int Shown(string placement)
    {
        return GBNHZshow.Instance.placements.FindAll(p => p == placement).Count;
    }

    [Fact]
    public void PausesAndMapsShowAnAdOnTheirTurn()
    {
        int before = Shown("interstitial");
        // Every third pause shows an interstitial.
        AdsControl.Instance.CountPauses();
        AdsControl.Instance.CountPauses();
        Assert.Equal(before, Shown("interstitial"));
        AdsControl.Instance.CountPauses();
        Assert.Equal(before + 1, Shown("interstitial"));

        // Six map opens are saved; the seventh shows an interstitial and resets the count.
        for (int i = 0; i < 6; i++)
            AdsControl.Instance.CountMaps();
        Assert.Equal(6, PlayerPrefs.GetInt("mapOpensCount"));
        AdsControl.Instance.CountMaps();
        Assert.Equal(0, PlayerPrefs.GetInt("mapOpensCount"));
        Assert.Equal(before + 2, Shown("interstitial"));

        // In mission mode map opens are not counted.
        MissionManager.Instance.missionMode = true;
        AdsControl.Instance.CountMaps();
        Assert.Equal(0, PlayerPrefs.GetInt("mapOpensCount"));
    }

    [Fact]
    public void IntervalAdsWaitForQuiet()
    {
        int before = Shown("interval");
        AdsDamageCounter counter = Ability<Health>().GetComponent<AdsDamageCounter>();
        // With the timer near its limit, a hit resets it and no ad is shown.
        counter.timer = 149.9f;
        Ability<Health>().ApplyDamage(1f, false);
        Host.Run(0.2f);
        Assert.Equal(before, Shown("interval"));
        Assert.True(counter.timer < 1f);

        // After ten quiet seconds, a timer at its limit shows the interval ad.
        Host.Run(10f);
        counter.timer = 149.9f;
        Host.Run(0.2f);
        Assert.Equal(before + 1, Shown("interval"));

        // Game time stands still, as in sleep, while real time runs on.
        int interstitial = Shown("interstitial");
        Time.timeScale = 0f;
        Host.Run(20f);
        Time.timeScale = 1f;
        Host.Run(115f);
        Ability<Health>().ApplyDamage(1f, false);
        Host.Run(5f);
        // No interstitial appears 5 seconds after the late hit, but one does within 11 seconds.
        Assert.Equal(interstitial, Shown("interstitial"));
        Host.Run(6f);
        Assert.Equal(interstitial + 1, Shown("interstitial"));
    }

    [Fact]
    public void UIShowsMoneyBarsAndFades()
    {
        UIController ui = UIController.Instance;
        ui.SetMoney(42);
        Assert.Equal("42", ui.moneyCounters[0].text);

        // The bar runs from 0 to 1 over 2 seconds, is half full at 1 second, and hides once done.
        ui.ShowProgressBar(null, 0f, 1f, 2f, false);
        Host.Run(1f);
        Assert.InRange(ui.progressBar.FillAmount, 0.4f, 0.6f);
        Host.Run(1.6f);
        Assert.False(ui.progressBar.gameObject.activeSelf);

        // The fade reaches half at 0.5 seconds and full black by 1.1 seconds.
        ui.FadeTo(Color.black, 1f);
        Host.Run(0.5f);
        Assert.InRange(ui.fadeScreen.color.a, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal(Color.black, ui.fadeScreen.color);

        GameObject tiles = new GameObject("Tiles");
        Bar bar = tiles.AddComponent<Bar>();
        bar.type = Bar.Type.Tiled;
        bar.onTiles = tiles.AddComponent<Image>();
        bar.onTiles.rectTransform.sizeDelta = new Vector2(200, 20);
        Host.Run(0.1f);
        // Setting Fill to 4 shrinks the tiled width from 200 to 80.
        bar.Fill = 4;
        Assert.Equal(80f, bar.onTiles.rectTransform.sizeDelta.x);
    }

    [Fact]
    public void TheLevelStartsAndRuns()
    {
        // Runs the whole program with the argument "3" and expects no errors, more than ten bots,
        // and satiety already falling.
        Program.Main(new[] { "3" });
        Assert.Empty(Host.Errors);
        Assert.True(BotManager.Instance.bots.Count > 10);
        Assert.True(Player.Instance.GetAbility<Satiety>().Value < 100f);
    }
}
