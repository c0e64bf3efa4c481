/*
 * Plays whole runs of the Hold My Hand level by feeding command strings to Play and checking the
 * text that the "show" command yields, plus the stored best score and stars. N holds the level's
 * note columns, so Tap(i) hits note i and Wrong(i) hits the column beside it. Run() gives a Play
 * that is already past the Play command on row 0. Most tests then chain taps, waits and UI method
 * calls and assert on the dump. Star thresholds are checked against the level's 44 notes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static Play;

public class RunTests
{
    /// <summary>
    /// G, R, Dlg and Res are path prefixes, so Contains on them matches every dumped line under
    /// that object. Revive is written like the other commands: a path, then the method
    /// showAdsRewardToRevival.
    /// </summary>
    const string HMH = "michael-jackson_hold-my-hand", G = M + "/gameUIContainer/", R = G + "gameResult/",
        Dlg = R + "revivalDialog/", Res = R + "resultScreen/", Revive = G + "gameResult showAdsRewardToRevival";
    /// <summary>
    /// Each entry of "notes" in the copied level JSON is cast to an int column. Wrong's modulo 4
    /// assumes columns 0 to 3. The field is internal static because StartTests also taps the whole
    /// level from it.
    /// </summary>
    internal static readonly int[] N = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Level", HMH + ".json")))["notes"].AsArray().Select(n => (int)n).ToArray();

    // Taps notes [from, to) of Hold My Hand in their columns; Wrong(i) taps beside note i.
    static string[] Taps(int from, int to) => Enumerable.Range(from, to - from).Select(Tap).ToArray();
    static string Tap(int i) => "GameController tap " + N[i];
    /// <summary>
    /// (N[i] + 1) % 4 never equals N[i] for columns 0 to 3. Column 3 wraps to 0, and column 1 gives
    /// 2. The tap therefore misses note i.
    /// </summary>
    static string Wrong(int i) => "GameController tap " + (N[i] + 1) % 4;
    static bool On(string path) => Host.Find(path).activeInHierarchy;
    /// <summary>
    /// Counts which of star1 to star3 are active, giving 0 to 3.
    /// </summary>
    static int Stars(string star) => new[] { 1, 2, 3 }.Count(i => On(star + i));

    static Play Run()
    {
        Play p = new Play();
        p.Do(H + "0 Play");
        return p;
    }

    [Fact]
    public void PreviewPlaysItselfTwiceAsFastWhenDoubledScoringNothingAndTheNextRunIsNormal()
    {
        Play p = new Play();
        // The second number on a tile line falls as time passes, as the pause test shows. N[1]
        // waits at 0.8 before any tap in the preview.
        string s = p.Do(H + "0 Preview", "show");
        Assert.Contains(G + "scoreText: Preview", s);
        Assert.Contains(G + "currentSpeedText: Speed x9.9", s);
        Assert.Contains("nameSongBottom: Song: Hold My Hand", s);
        Assert.Contains("Tile1: tile " + N[1] + ",0.8", s);
        // Taps on all four columns score nothing during the preview. After 3 s the preview has
        // ended, with no tiles and no result screen left.
        s = p.Do(M + " increaseSpeed", "GameController tap 0", "GameController tap 1", "GameController tap 2", "GameController tap 3", "wait 3", "show");
        Assert.Contains(G + "scoreText: Preview", s);
        Assert.DoesNotContain("Tile", s);
        Assert.DoesNotContain(R, s);
        Assert.Equal(0, GameStatic.getHighScore(HMH));
        // Half a second into the next normal run, Tile1 is at 0.46. The preview's speed did not
        // carry over.
        Assert.Contains("Tile1: tile 0,0.46", p.Do(M + " showMainMenu", H + "0 Play", Tap(0), "wait 0.5", "show"));
    }

    [Fact]
    public void TapsInOrderScoreSpeedRisesWrongTapOrMissEndsRunAndBestIsKept()
    {
        Play p = Run();
        string s = p.Show();
        // The trailing NewLine rules out x1.1 and the like, so this pins the start speed at
        // exactly x1.
        Assert.Contains(G + "currentSpeedText: Speed x1" + Environment.NewLine, s);
        Assert.Contains("Tile0: tile 2,0", s);
        // Eleven correct taps give a score of 11 and a speed of x1.1. No revival dialog appears
        // while the taps are right.
        s = p.Do(Taps(0, 11).Append("show").ToArray());
        Assert.Contains(G + "scoreText: 11", s);
        Assert.Contains(G + "currentSpeedText: Speed x1.1", s);
        Assert.DoesNotContain(Dlg, s);
        Assert.Contains(Dlg + "dialogCurrentScoreText: 11", p.Do(Wrong(11), "show"));
        // The 5 s wait outlasts the revival countdown, which starts at 5, so the run ends before
        // the menu and the new run.
        p.Do("wait 5", M + " showMainMenu", H + "0 Play", Tap(0));
        Assert.Contains("highScoreBottom: HighScore: 11", p.Show());
        // Leaving 2.5 s after the first tap lets a tile pass unhit. That also ends the run, here
        // at score 1.
        Assert.Contains(Dlg + "dialogCurrentScoreText: 1", p.Do("wait 2.5", "show"));
        // The later score of 1 does not replace the stored 11. Eleven of 44 notes is one star.
        Assert.Equal((11, 1), (GameStatic.getHighScore(HMH), GameStatic.getHighScoreStar(HMH)));
    }

    [Fact]
    public void RevivalCountsDownAdRevivesAtMissedTileThirdGameOverShowsResults()
    {
        Play p = Run();
        // The miss at note 1 opens the dialog with the countdown at 5. Two seconds later it reads
        // 3.
        p.Do(Tap(0), Wrong(1));
        Assert.Contains(Dlg + "timeRemainCountDown/text: 5", p.Show());
        Assert.Contains(Dlg + "timeRemainCountDown/text: 3", p.Do("wait 2", "show"));
        // Reviving shows a rewarded ad, puts note 1 back at offset 0 and closes the dialog.
        string s = p.Do(Revive, "show");
        Assert.Contains("Ad shown: rewarded", s);
        Assert.Contains("Tile1: tile " + N[1] + ",0", s);
        Assert.DoesNotContain(Dlg, s);
        Assert.Contains(Dlg + "dialogCurrentScoreText: 2", p.Do(Tap(1), Wrong(2), "show"));
        // The third game over skips the dialog and goes straight to the results, with score 3.
        s = p.Do(Revive, Tap(2), Wrong(3), "show");
        Assert.DoesNotContain(Dlg, s);
        Assert.Contains(Res + "currentScoreText: 3", s);
    }

    [Fact]
    public void CountdownEndShowsResultsAndRatePopupOnlyFromTwoStars()
    {
        Play p = Run();
        // 22 taps is half of the 44 notes, which is enough for two stars.
        p.Do(Taps(0, 22));
        UnityEngine.Random.InitState(1); // its first Range(0, 3) is 0: the popup shows
        // Letting the 5 s countdown run out leads to the results, not a revival.
        string s = p.Do(Wrong(22), "wait 5", "show");
        Assert.DoesNotContain(Dlg, s);
        Assert.Contains(Res + "songNameText: Hold My Hand", s);
        Assert.Contains(Res + "currentScoreText: 22", s);
        Assert.Contains(Res + "highScoreText: Best score: 22", s);
        Assert.Contains(Res + "speedText: x1.2", s);
        Assert.Equal(2, Stars(Res + "star"));
        Assert.True(On("Canvas/RatePopup/container"));
        Assert.DoesNotContain(Res, p.Do(M + " showMainMenu", "show"));
        // One note fewer (21 of 44) gives one star. With the same seed the popup stays hidden, so
        // the star count blocks it, not the draw.
        p = Run();
        p.Do(Taps(0, 21));
        UnityEngine.Random.InitState(1);
        p.Do(Wrong(21), "wait 6");
        Assert.Equal(1, Stars(Res + "star"));
        Assert.False(On("Canvas/RatePopup/container"));
    }

    [Fact]
    public void ThreeStarsUnlockTwoSongsAnnouncedOneByOneAndPlayable()
    {
        Play p = Run();
        // Tapping all 44 notes ends the run at once with three stars and no dialog.
        string s = p.Do(Taps(0, N.Length).Append("show").ToArray());
        Assert.DoesNotContain(Dlg, s);
        Assert.Contains(Res + "currentScoreText: 44", s);
        Assert.Equal(3, Stars(Res + "star"));
        string ui = M + "/unlockSongScreen/unlockSongUI/songNameTxt: ";
        // After about a second the first unlocked song is announced. Hiding that screen announces
        // the second, and playUnlockSong starts that one.
        Assert.Contains(ui + "Man In The Mirror", p.Do("wait 1.1", "show"));
        Assert.Contains(ui + "Love Never Felt So Good", p.Do(M + " hideUnlockSongScreen", "show"));
        s = p.Do(M + " playUnlockSong", "show");
        Assert.DoesNotContain(ui, s);
        Assert.Contains("nameSongBottom: Song: Love Never Felt So Good", s);
        Assert.True(GameStatic.ins.isSongUnlock("michael-jackson_man-in-the-mirror"));
        Assert.True(GameStatic.ins.isSongUnlock("michael-jackson_love-never-felt-so-good"));
        Assert.False(GameStatic.ins.isSongUnlock("michael-jackson_earth-song"));
    }

    [Fact]
    public void MainMenuPausesTheRunAndContinueResumesIt()
    {
        Play p = new Play();
        Assert.False(On(M + "/mainMenuBack"));
        p.Do(H + "0 Play");
        Assert.Contains("Tile1: tile 0,0.98", p.Do(Tap(0), "show"));
        // Three seconds on the menu is longer than the 2.5 s that ends a run by a miss. No dialog
        // shows, so the run was paused.
        string s = p.Do(M + " showMainMenu", "wait 3", "show");
        Assert.DoesNotContain(G, s);
        Assert.DoesNotContain(Dlg, s);
        // loadOldGame restores score 1 and puts Tile1 at 0.94, near where it stood. The tile then
        // falls again.
        s = p.Do(M + " loadOldGame", "show");
        Assert.Contains(G + "scoreText: 1", s);
        Assert.Contains("Tile1: tile 0,0.94", s);
        Assert.Contains("Tile1: tile 0,0.4", p.Do("wait 0.5", "show"));
    }

    [Fact]
    public void StarsFollowTheNoteRatios()
    {
        Play p = Run();
        // 10 of 44 correct is below a quarter, so no star.
        p.Do(Taps(0, 10).Append(Wrong(10)).ToArray());
        Assert.Equal(0, Stars(Dlg + "dialogStar"));
        // After the revive, one more tap makes 11, which reaches one star.
        p.Do(Revive, Tap(10), Wrong(11));
        Assert.Equal(1, Stars(Dlg + "dialogStar"));
        p = Run();
        p.Do(Taps(0, 22).Append(Wrong(22)).ToArray());
        Assert.Equal(2, Stars(Dlg + "dialogStar"));
        p.Do(Revive);
        // 43 of 44 is still two stars, so three stars need every note.
        p.Do(Taps(22, 43).Append(Wrong(43)).ToArray());
        Assert.Equal(2, Stars(Dlg + "dialogStar"));
    }

    [Fact]
    public void TapsAfterGameOverAreIgnoredAndAMissedTileRevivesAtTheBottom()
    {
        Play p = Run();
        // The tap 2.5 s later comes after the tile has passed and is ignored. The score stays 1,
        // and the best of 1 is saved at game over.
        p.Do(Tap(0), "wait 2.5", Tap(1));
        Assert.Contains(G + "scoreText: 1", p.Show());
        Assert.Equal(1, GameStatic.getHighScore(HMH));
        // After a revive from a miss, note 1 stays at offset 0 through a 3 s wait until it is
        // tapped.
        string s = p.Do(Revive, "wait 3", "show");
        Assert.Contains("Tile1: tile " + N[1] + ",0", s);
        Assert.DoesNotContain(Dlg, s);
        Assert.Contains(G + "scoreText: 2", p.Do(Tap(1), "show"));
        // With noAds the revive cannot show an ad, so the run goes to the results at score 1.
        p = new Play(noAds: true);
        s = p.Do(H + "0 Play", Tap(0), Wrong(1), Revive, "show");
        Assert.DoesNotContain(Dlg, s);
        Assert.Contains(Res + "currentScoreText: 1", s);
    }
}
