/*
 * Checks the song lists, including Home, All Songs, favourites and search. Also covered are
 * playing local and downloaded levels, unlocking by coin, settings, the ball store, and
 * GameStatic's unlock and score rules. Go sends the commands and then returns p.Show(). Has
 * asserts that each given line is a substring of that dump.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

public class SongListTests
{
    /// <summary>
    /// F + text sets the search field to that text, and F alone clears it. All selects view 1, All
    /// Songs.
    /// </summary>
    const string F = "set " + L + "/searchComponent/searchInputField ", All = M + " selectView 1";
    static string Go(Play p, params string[] c) { p.Do(c); return p.Show(); }
    static void Has(string s, params string[] lines) { foreach (string l in lines) Assert.Contains(l, s); }

    [Fact]
    public void HomeShowsLastPlayedPromoNewUnlockedAndTenMoreNumbered()
    {
        Play p = new Play();
        // Unlocking row 4 by coin and playing row 1 gives Home a last-played song and a
        // just-unlocked song after the relaunch.
        p.Do(All, Row + "4 unlockByCoin", Row + "1 Play");
        p.Returning().Launch();
        string s = Go(p, M + " selectView 0");
        // Home row 0 is the last played song and row 1 the remove-ads promo. Row 2 is the cross
        // promo, and the locked numbering starts at 1 on row 3.
        Has(s, H + "0/songNameTxt: We Are The World", H + "1/priceText: Remove banner", H + "2/nameAds: Tiles Hop",
            H + "3/objState/stateText: New", H + "3/objLock/indexTxtLock: 1");
        string sc = M + "/mainMenu/homeView/homeUI/scroller JumpToDataIndex "; // scrolls Home
        // Scrolling keeps the numbering. Row 6 holds the coin-unlocked song, marked Just Unlock
        // and numbered 4.
        Has(Go(p, sc + 5), H + "5/objState/stateText: New", H + "5/objLock/indexTxtLock: 3", H + "6/objState/stateText: Just Unlock", H + "6/songNameTxt: Man In The Mirror", H + "6/objOpen/indexTxt: 4");
        s = Go(p, sc + 30);
        // A jump past the end stops at row 16, numbered 14, so Home lists songs only on rows 3 to
        // 16.
        Has(s, H + "16/objLock/indexTxtLock: 14");
        Assert.DoesNotContain(H + "17/", s);
        UnityEngine.Purchasing.Billing.PayNextPurchase();
        // Once remove ads is bought, the cross promo moves up into row 1 after a relaunch.
        p.Do(sc + 0, H + "1 onRemoveAds");
        s = p.Launch().Show();
        Has(s, H + "1/nameAds: Tiles Hop");
        Assert.DoesNotContain("priceText", s);
    }

    [Fact]
    public void AllSongsNumbersRowsPutsNoticeBeforeFirstLockedAndJumpsNearIt()
    {
        // Numbering skips the notice row: row 2 is song 3 and row 4 is song 4. Row 0 does not
        // appear in this dump while rows 1 to 4 do.
        string s = Go(new Play(), All);
        Has(s, Row + "1/songNameTxt: We Are The World", Row + "2/objOpen/indexTxt: 3",
            Row + "3/songNameTxt: Get enough stars", Row + "4/objLock/indexTxtLock: 4", Row + "4/songNameTxt: Man In The Mirror",
            Row + "4/unlockByCoinButton/coinNeedToUnlockText: 100");
        Assert.DoesNotContain(Row + "0/", s);
    }

    [Fact]
    public void FavouritesListLikedSongsWithToastsOrSaysNone()
    {
        Play p = new Play();
        Has(Go(p, M + " selectView 2"), L + "/listSongStatus: You don't have favourite song now!");
        // Liking All Songs row 1 shows a toast. That song becomes favourites row 0 and the only
        // entry.
        string s = Go(p, All, Row + "1 toggleLikeSong", M + " selectView 2");
        Has(s, "Toast: Add to favorite success!", Row + "0/songNameTxt: We Are The World", "listSongText: All songs you love here");
        Assert.DoesNotContain(Row + "1/", s);
        // Unliking from the favourites view and re-entering it empties the list again.
        s = Go(p, Row + "0 toggleLikeSong", All, M + " selectView 2");
        Has(s, "Toast: Remove from favorite!", "You don't have favourite song now!");
    }

    [Fact]
    public void SearchWaitsForThreeLettersAndASecondByNameOrSinger()
    {
        Play p = new Play();
        string all = Row + "1/songNameTxt: We Are The World", hello = Row + "0/songNameTxt: Hello";
        // Two letters never filter, even after 2 s.
        Has(Go(p, All, F + "he", "wait 2"), all);
        // Three letters filter only after a second. At 0.5 s the full list remains, and at 1.1 s
        // in total it shows the "hel" matches.
        Has(Go(p, F + "hel", "wait 0.5"), all);
        string s = Go(p, "wait 0.6");
        Has(s, hello, Row + "1/songNameTxt: Pachelbels Canon");
        Assert.DoesNotContain(all, s);
        // Typing more restarts the wait, and "hell" matches one song.
        s = Go(p, F + "hell", "wait 1.1");
        Has(s, hello);
        Assert.DoesNotContain(Row + "1/", s);
        // With name matching off, "hell" matches no singer, so no rows remain.
        s = Go(p, "set " + L + "/searchComponent/toggleSearchSong false", "wait 1.1");
        Assert.DoesNotContain(Row, s);
        // Pachelbels Canon stays under singer matching alone, and Hello drops out.
        s = Go(p, F + "hel", "wait 1.1");
        Has(s, Row + "0/songNameTxt: Pachelbels Canon");
        Assert.DoesNotContain(Row + "1/", s);
        Assert.DoesNotContain(Row, Go(p, "set " + L + "/searchComponent/toggleSearchSinger false", "wait 1.1"));
        // Clearing the field brings the full list back with no wait.
        Has(Go(p, F), Row + "0/songNameTxt: Hold My Hand", Row + "3/songNameTxt: Get enough stars");
    }

    [Fact]
    public void PlayStartsALocalLevelDownloadsOthersAndToastsAFailedDownload()
    {
        // The removed level is what later makes row 478's download fail.
        Play p = new Play(d => d["levels"].AsObject().Remove("billie-eilish_bad-guy"));
        p.Returning();
        // Row 1's level is local, so it starts with no download message.
        string s = Go(p, All, Row + "1 Play");
        Has(s, "nameSongBottom: Song: We Are The World", "tileContainer/Tile0: tile");
        Assert.DoesNotContain("Downloading", s);
        string end = "set " + L + "/verticalSlider 0"; // the server's new songs end the list
        // Each server song must be unlocked before Play. Row 477 downloads and starts.
        s = Go(p, M + " showMainMenu", "wait 1.5", end, Row + "477 unlockByCoin", Row + "477 Play", "wait 1");
        Has(s, "Downloading song...", "nameSongBottom: Song: New Rules", "tileContainer/Tile0: tile");
        // The failed download toasts and no song starts.
        s = Go(p, M + " showMainMenu", "wait 1.5", end, Row + "478 unlockByCoin", Row + "478 Play", "wait 1");
        Has(s, "Toast: Download fail, please check your network and try again!");
        Assert.DoesNotContain("nameSongBottom", s);
        p.Do(M + " showMainMenu", "wait 1.5", end, Row + "479 unlockByCoin");
        p.Offline = true; // the server answers every request with an error
        // After relaunching offline, row 479, unlocked earlier, cannot download either.
        Has(Go(p.Launch(21), All, "wait 1.5", end, Row + "479 Play"), "Toast: Download fail, please check");
    }

    [Fact]
    public void UnlockByCoinsCostsHundredAndTooFewToastsLeavingTheAdBadge()
    {
        Play p = new Play();
        // One coin unlock costs 100 of the starting 300. It opens the unlock screen and shows the
        // row as open with a best of 0.
        Has(Go(p, All, Row + "4 unlockByCoin"), "playerCoinText: 200", "unlockSongUI/songNameTxt: Man In The Mirror",
            Row + "4/objOpen/guildText: Best score: 0");
        // Two more unlocks spend the rest. The third finds 0 coins and toasts, and row 7 stays
        // locked with only its x1 ad badge left.
        string s = Go(p, Row + "5 unlockByCoin", Row + "6 unlockByCoin", Row + "7 unlockByCoin");
        Has(s, "playerCoinText: 0", "Toast: Not enough coin to unlock this song!", Row + "7/objLock/indexTxtLock: 7",
            Row + "7/unlockButton/numAdsRemainText: x1");
        Assert.DoesNotContain(Row + "7/unlockByCoinButton", s);
        // playUnlockSong plays the song from the last successful unlock. The spent coins survive a
        // relaunch.
        Has(Go(p, M + " playUnlockSong"), "nameSongBottom: Song: Earth Song", "tileContainer/Tile0: tile");
        Has(p.Launch().Show(), "playerCoinText: 0");
    }

    [Fact]
    public void SettingsToggleMusicAndSoundKeptAcrossRelaunch()
    {
        Play p = new Play();
        // Each toggle changes its label and mutes its audio source. The state survives a relaunch,
        // and toggling again restores both.
        Has(Go(p, M + " toggleMusicSetting", M + " toggleSoundSetting"), "musicSettingText: Music: Off", "soundSettingText: Sound: Off");
        Has(p.Launch().Show(), "Music: Off", "Sound: Off");
        Assert.True(GameSounds.ins.musicSource.mute && GameSounds.ins.soundSource.mute);
        Has(Go(p, M + " toggleMusicSetting", M + " toggleSoundSetting"), "Music: On", "Sound: On");
        Assert.False(GameSounds.ins.musicSource.mute || GameSounds.ins.soundSource.mute);
    }

    [Fact]
    public void BallStoreShowsSevenPricesSavedBallSelectedAndDiamonds()
    {
        Play p = new Play();
        // The prefs are written before the store opens, so the store reads them when shown.
        PlayerPrefs.SetInt("ball_selected", 3);
        PlayerPrefs.SetInt("num_diamond", 5);
        string s = Go(p, "Canvas/Store showSelectedBallMenu"), b = "Canvas/Store/ballContainer/BallSelected";
        // Prices are listed by ball index. Only index 3, the saved choice, carries the Selected
        // mark.
        int[] price = { 0, 100, 200, 300, 500, 800, 1000 };
        for (int i = 0; i < 7; i++)
        {
            Has(s, b + i + "/priceText: " + price[i]);
            Assert.Equal(i == 3, s.Contains(b + i + "/selectedMark/text: Selected"));
        }
        Has(s, "Canvas/Store/diamondText: 5");
    }

    [Fact]
    public void EditorHelpersRebuildTheShippedSongDataAndLogEveryIdOnce()
    {
        Play p = new Play();
        SongData d = ScriptableObject.CreateInstance<SongData>();
        ListSongController.UpdateNewSongData(ref d);
        // The rebuilt list must equal the shipped asset in id, name and singer, element by element
        // in order.
        Assert.Equal(Resources.Load<SongData>("SongData").listSong.Select(x => (x.id, x.songName, x.singer)),
            d.listSong.Select(x => (x.id, x.songName, x.singer)));
        // Pulls every quoted string from the log. Comparing the sorted sequences checks that the
        // same ids appear the same number of times in any order.
        var ids = Regex.Matches(Go(p, L + " RandomListSong"), "\"([^\"]+)\"").Select(m => m.Groups[1].Value).Order();
        Assert.Equal(ListSongController.listSongIds.Order(), ids);
    }

    [Fact]
    public void UnlockRulesBySegmentNextLockedAndFirstLocked()
    {
        // Only GameStatic.ins is needed from starting Play.
        new Play();
        GameStatic g = GameStatic.ins;
        string[] id = ListSongController.listSongIds;
        // Ads needed are 1 at index 9, 2 at 10 and 19, and 3 at 20. Stars needed are 1 at index 9
        // and 2 at 10.
        Assert.Equal(new[] { 1, 2, 2, 3, 1, 2 }, new[] { g.getNumberAdsNeedToUnLock(9), g.getNumberAdsNeedToUnLock(10),
            g.getNumberAdsNeedToUnLock(19), g.getNumberAdsNeedToUnLock(20), g.getNumberStarNeedToUnLock(9), g.getNumberStarNeedToUnLock(10) });
        Assert.Equal(3, g.getFirstSongLock());
        g.setSongStatus(id[3], 1);
        g.setSongStatus(id[5], 1);
        // With 3 and 5 unlocked, the first locked song is 4, the lowest index still locked.
        Assert.Equal(4, g.getFirstSongLock());
        // From id[0], the next two locked songs are 4 and 6, skipping the unlocked 5.
        Assert.Equal(new[] { id[4], id[6] }, g.getListSongIDToUnlock(id[0], 2));
        var end = g.songData.listSong.TakeLast(3).Select(x => x.id).ToArray();
        // At the list end fewer songs come back than asked: 3 from the third-to-last returns only
        // the last two.
        Assert.Equal(end[1..], g.getListSongIDToUnlock(end[0], 3));
        g.mainUI.listSongController.unlockAllSong(); // as a remove-ads bought from the popup does
        // With every song unlocked, the first locked index is 0 and none are left to unlock.
        Assert.Equal(0, g.getFirstSongLock());
        Assert.Empty(g.getListSongIDToUnlock(id[0], 2));
    }

    [Fact]
    public void StoredBestsAndTheNewestThreeUnlocks()
    {
        new Play();
        GameStatic g = GameStatic.ins;
        // Lower later scores and stars do not replace the higher stored ones.
        GameStatic.saveHighScore("a", 50);
        GameStatic.saveHighScore("a", 30);
        GameStatic.saveHighScoreStar("a", 2);
        GameStatic.saveHighScoreStar("a", 1);
        Assert.Equal((50, 2), (GameStatic.getHighScore("a"), GameStatic.getHighScoreStar("a")));
        // Keeps the newest three, newest first. Repeating "c" moves it to the front with no
        // duplicate, and "a" drops out.
        foreach (string s in new[] { "a", "b", "c", "d", "c" })
            g.setLastSongsUnlock(s);
        Assert.Equal(new[] { "c", "d", "b" }, g.getListLastSongsUnlock());
    }
}
