/*
 * Checks the menu screens and side features through Play: unlocking by ads, remove-ads purchases
 * through Billing.PayNextPurchase, the cross-promo row, tutorial paging, leaderboard sign-in,
 * links, popups and transitions, and small UI helpers. Several tests edit the JSON data given to
 * Play's constructor first, or call Returning and Launch. Each test then reads one of three
 * things: the "show" dump, live objects found through F, or the server-state.json in p.Dir.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ScreenTests
{
    /// <summary>
    /// Tut is the command that steps the tutorial. Desc prefixes the tutorial's description line in
    /// the dump.
    /// </summary>
    const string Tut = "Canvas/Tutorial nextStep", Desc = "Canvas/Tutorial/currentDescription: ";

    /// <summary>
    /// Reads live GameObjects for values the dump does not give, such as colour, scale, rotation
    /// and particle state.
    /// </summary>
    static GameObject F(string path) => Host.Find(path);

    [Fact]
    public void EachAdCountsUntilTheSongUnlocksAndNoAdToasts()
    {
        // One new song needing 2 ads; no coins, so the ads badge shows.
        Play p = new Play(d =>
        {
            // Keeps only a copy of songs[1]. DeepClone is needed because a JsonNode can have only
            // one parent.
            d["songs"] = new JsonArray(d["songs"][1].DeepClone());
            d["config"]["rate_show_custom_ads"] = 0;
            d["users"]["test-device"] = new JsonObject { ["need_update_player_coin"] = 1, ["player_coin"] = 0 };
        }).Returning().Launch();
        Assert.Contains(H + "2/unlockButton/numAdsRemainText: x2", p.Show());
        // Each viewAdsToUnlock watches one ad. The first opens the song and drops the badge from
        // x2 to x1, and the second unlocks it.
        Assert.Contains("Song: Bad Guy", p.Do(H + "2 viewAdsToUnlock", "show"));
        Assert.Contains(H + "2/unlockButton/numAdsRemainText: x1", p.Do(M + " showMainMenu", "show"));
        Assert.Contains(M + "/unlockSongScreen/unlockSongUI/songNameTxt: Bad Guy", p.Do(H + "2 viewAdsToUnlock", "show"));
        p.NoAds = true;
        // After NoAds is set and the game relaunched, an ad request on row 4 only toasts.
        Assert.Contains("toastText: No ads or internet", p.Launch().Do(H + "4 viewAdsToUnlock", "show"));
    }

    [Fact]
    public void RemoveAdsRowFailsUnpaidThenPaidDropsRowAndBanner()
    {
        Play p = new Play();
        var banner = AdsManager.ins.bannerView;
        // With no paid purchase queued, the remove-ads row keeps its price.
        Assert.Contains(H + "1/priceText", p.Do(H + "1 onRemoveAds", "show"));
        Billing.PayNextPurchase();
        string s = p.Do(H + "1 onRemoveAds", "show");
        Assert.DoesNotContain("priceText", s);
        Assert.Contains("objLock", s);
        // The banner is captured before buying, so the same BannerView is checked afterwards. The
        // purchase survives a relaunch.
        Assert.False(banner.IsShowing);
        Assert.DoesNotContain("priceText", p.Launch().Show());
    }

    [Fact]
    public void DiscountPopupPaidUnlocksAllSongs()
    {
        // A rate of 100 makes the discount popup show on the returning start.
        Play p = new Play(d => d["config"]["rate_show_discount_remove_ads"] = 100).Returning();
        Assert.Contains(M + "/discountPopup/message", p.Show());
        Billing.PayNextPurchase();
        // Buying from the popup closes it and unlocks every song. No row shows objLock, and row 4,
        // locked by default, shows objOpen.
        string s = p.Do("GameStatic OnPurchaseClicked", M + " selectView 1", "show");
        Assert.DoesNotContain("discountPopup", s);
        Assert.DoesNotContain("objLock", s);
        Assert.Contains(Row + "4/objOpen", s);
    }

    [Fact]
    public void CrossPromoTapLogsClickOpensUrlAndIsNotOfferedAgain()
    {
        Play p = new Play().Returning().Launch();
        Assert.Contains(H + "2/nameAds: Tiles Hop", p.Show());
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.tileshop", p.Do(H + "2 onClickDownload", "show"));
        // The click is written to the server state. The first log_ads entry's first data item
        // holds its id and type.
        JsonNode log = JsonNode.Parse(File.ReadAllText(Path.Combine(p.Dir, "server-state.json")))["logs"]["log_ads"][0]["data"][0];
        Assert.Equal("1 click", log["id"] + " " + log["type"]);
        // After a relaunch, the promo row offers a different game from the one clicked.
        Assert.Contains(H + "2/nameAds: Drum Tiles", p.Launch().Show());
    }

    [Fact]
    public void TutorialPagesThroughClosesAfterLastAndStartsOver()
    {
        Play p = new Play();
        Assert.Contains(Desc + "Tap the black tiles", p.Do(M + " showTutorial", "show"));
        Assert.Contains(Desc + "Don't miss a tile", p.Do(Tut, "show"));
        Assert.Contains(Desc + "Don't tap a white tile", p.Do(Tut, "show"));
        // The third nextStep, past the last page, closes the tutorial. Reopening it starts again
        // at the first page.
        Assert.DoesNotContain("Canvas/Tutorial", p.Do(Tut, "show"));
        Assert.Contains(Desc + "Tap the black tiles", p.Do(M + " showTutorial", "show"));
    }

    [Fact]
    public void LeaderboardSignsInOnFirstTapShowsOnNext()
    {
        Play p = new Play();
        // The first tap only signs in. The second tap, now signed in, shows the board as the last
        // dump line.
        string s = p.Do(M + " showLeaderBoard", "show");
        Assert.Contains("Google Play sign-in: True", s);
        Assert.DoesNotContain("Leaderboard shown", s);
        Assert.EndsWith("Leaderboard shown", p.Do(M + " showLeaderBoard", "show"));
    }

    [Fact]
    public void LinksOpenTheirUrlsAndQuitQuits()
    {
        Play p = new Play();
        // Each method runs in turn and only the last line of its dump is compared, where the
        // OpenURL or Quit record appears.
        Assert.Equal(new[] { "OpenURL: " + GameConfig.DEV_URL, "OpenURL: google.com", "OpenURL: google.com", "Quit" },
            new[] { "OpenDevSite", "contactSupport", "openStore", "quitGame" }.Select(m => p.Do(M + " " + m, "show").Split('\n').Last()));
    }

    [Fact]
    public void PopupOpensScaledInAndTransitionsReloadMainOrQuit()
    {
        Play p = new Play();
        // The popup is cloned under Canvas and starts below half scale. By 0.4 s it has scaled to
        // exactly one.
        p.Do(M + "/mainMenu/btnInfo OpenPopup");
        Transform pop = F("Canvas/InfoPopup(Clone)").transform;
        Assert.True(pop.localScale.x < 0.5f);
        Assert.Contains("Canvas/InfoPopup(Clone)/message: Tap the black tiles in order", p.Do("wait 0.4", "show"));
        Assert.Equal(Vector3.one, pop.localScale);
        // The restart transition reloads the main screen after 1.5 s. The popup is gone and the
        // coins read 300.
        string s = p.Do(M + "/mainMenu/btnRestart PerformTransition", "wait 1.5", "show");
        Assert.DoesNotContain("InfoPopup", s);
        Assert.Contains(M + "/playerCoinUI/playerCoinText: 300", s);
        Assert.EndsWith("Quit", p.Do(M + "/mainMenu/btnQuit PerformTransition", "show"));
    }

    [Fact]
    public void LookHelpersColourNamesAvatarsParticlesCountUpAndShake()
    {
        Play p = new Play();
        Assert.Equal(GameConfig.mainColor, F(M + "/mainMenu/background").GetComponent<Image>().color);
        Assert.Contains(M + "/mainMenu/tabAllSongs/All Songs: All Songs", p.Show());
        // A known id gets listAvatar1, and an unknown id falls back to listAvatar0.
        Assert.Equal("listAvatar1 listAvatar0", SongDiscAvatar.ins.getAvatar("adele_hello").name + " " + SongDiscAvatar.ins.getAvatar("x").name);
        // showGameResult is called directly with its arguments written after the method name. With
        // these values only the first star effect plays.
        p.Do(H + "0 Play", M + "/gameUIContainer/gameResult showGameResult Song 10 5 1 10");
        Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => F(M + "/gameUIContainer/gameResult/resultScreen/effectStar" + i).GetComponent<ParticleSystem>().isPlaying));
        NumberRunning n = GameStatic.ins.mainUI.scoreResultNum;
        bool done = false;
        n.isDotFormat = true;
        // Counts from 0 to 1500 over 0.5 s with dot format on, which shows "1,500". At 0.2 s
        // neither the final text nor the callback has arrived.
        n.startRun(0, 1500, 0.5f, () => done = true);
        Assert.DoesNotContain("text: 1,500", p.Do("wait 0.2", "show"));
        Assert.False(done);
        Assert.Contains(M + "/scoreResultNum/text: 1,500", p.Do("wait 0.4", "show"));
        Assert.True(done);
        int calls = 0;
        // Equal start and end values still set the final text and fire the callback exactly once.
        n.startRun(7, 7, 0.5f, () => calls++);
        Assert.Contains(M + "/scoreResultNum/text: 7", p.Do("wait 0.1", "show"));
        Assert.Equal(1, calls);
        Transform disc = F(M + "/mainMenu/disc").transform;
        bool moved = false, back = false;
        // Polls for up to 8 s in 0.1 s steps. back can only turn true at a step after one where
        // moved was set, so the disc must rotate away and return to identity.
        for (int i = 0; i < 80 && !back; i++)
        {
            p.Do("wait 0.1");
            bool still = disc.localRotation.Equals(Quaternion.identity);
            back = moved && still;
            moved |= !still;
        }
        Assert.True(back);
    }
}
