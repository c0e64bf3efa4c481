/*
 * Each test starts Play with a device id and optional edits to the server JSON. It then checks the
 * dump, GSM's static state, or the server state that State parses. Tests call Returning before
 * anything that needs the login. Without it, as BeforeLoginRequestsAreRefusedAndHandled shows, the
 * rank reads 0/0 and the buy-coin log waits locally until a returning start uploads it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameSparks.Core;
using Xunit;
using static Play;

// The start and login, the server's popups, songs and coins, the chart, the rank, GSM's other calls.
public class StartTests
{
    /// <summary>
    /// Coins prefixes the coin label line. Run plays row 0, the level whose notes RunTests.N holds.
    /// </summary>
    const string Coins = M + "/playerCoinUI/playerCoinText: ", Run = H + "0 Play";

    /// <summary>
    /// Re-read on each call, so it shows whatever the server has written so far.
    /// </summary>
    static JsonNode State(Play p) => JsonNode.Parse(File.ReadAllText(Path.Combine(p.Dir, "server-state.json")));

    [Fact]
    public void FirstStartEntersAtOnceReturningOfflineWaitsAbout20s()
    {
        // A first start while offline enters at once with the starting 300 coins and no error
        // toast.
        Play p = new Play(offline: true);
        string s = p.Show();
        Assert.Contains(Coins + "300", s);
        Assert.DoesNotContain("Toast", s);
        Assert.Matches(@"Canvas/percentText: Loading songs\.\.\.\d+%", p.Returning(0).Show());
        // At 19.8 s the check shows its last second. At 20 s it gives up, enters with the same
        // coins and toasts the error.
        Assert.Contains("Canvas/percentText: Check internet...1s", p.Do("wait 19.8", "show"));
        s = p.Do("wait 0.2", "show");
        Assert.Contains(Coins + "300", s);
        Assert.Contains("Toast: Network connection error, restart game to connect again!", s);
    }

    [Fact]
    public void LoginRegistersFirstThenAuthenticates()
    {
        Play p = new Play().Returning();
        string s = p.Show();
        // The first returning start registers the device. The next launch authenticates with no
        // error, and the player id is the one the server stored.
        Assert.Contains("GSM| Registration Successful", s);
        Assert.DoesNotContain("GameUpdatePopup", s);
        Assert.DoesNotContain("Error Authenticating", p.Launch().Show());
        Assert.True(GSM.isLogin);
        Assert.Equal((string)State(p)["users"]["test-device"]["id"], GSM.instance.playerID);
    }

    [Fact]
    public void BannedAccountShowsServerMessageAndSupportLink()
    {
        Play p = new Play(device: "banned-device").Returning();
        Assert.Contains("Canvas/BannedPopup/container/messageTxt: Your account has been banned. Please contact support.", p.Show());
        Assert.Contains("OpenURL: https://www.facebook.com/examplestudio/", p.Do("Canvas/BannedPopup onClick", "show"));
        // A banned account gets no extra songs.
        Assert.Empty(GameStatic.ins.getListSongsExtra());
    }

    [Fact]
    public void OtherServerVersionShowsUpdatePopupWithStoreLink()
    {
        Play p = new Play(d =>
        {
            // Setting app_version to 26 and a url on the first version entry makes the update
            // popup show. Its button opens that url.
            JsonNode v = d["config"]["app_version_info"][0];
            v["app_version"] = 26;
            v["url"] = "https://store.example/up";
        }).Returning();
        Assert.Contains("Canvas/GameUpdatePopup/container/messageTxt: A new version is available in the store, please update!", p.Show());
        Assert.Contains("OpenURL: https://store.example/up", p.Do("Canvas/GameUpdatePopup onClick", "show"));
    }

    [Fact]
    public void NewSongsEndAllSongsAndShowAsNewOnHome()
    {
        Play p = new Play().Returning();
        // Sliding to 0 reaches the end of All Songs, where the server songs sit on rows 477 to
        // 480.
        string s = p.Do(M + " selectView 1", "wait 1.5", "set " + L + "/verticalSlider 0", "show");
        Assert.Contains(Row + "477/songNameTxt: New Rules", s);
        Assert.Contains(Row + "480/songNameTxt: Blinding Lights", s);
        Assert.Contains(H + "3/objState/stateText: New", p.Launch().Do(M + " selectView 0", "show"));
    }

    [Fact]
    public void CoinsSetByServerShowAfterLogin()
    {
        Play p = new Play(device: "coin-device").Returning();
        // The coin-device start shows 777 in place of the starting coins. One coin unlock leaves
        // 677.
        Assert.Contains(Coins + "777", p.Show());
        Assert.Contains(Coins + "677", p.Do(M + " selectView 1", Row + "4 unlockByCoin", "show"));
        Assert.Contains(Coins + "677", p.Launch().Show()); // the server sends its coins once
    }

    [Fact]
    public void WeeklyChartAfterTwoGamesFailsWithoutPlaysThenListsThisWeeksPlays()
    {
        Play p = new Play(d => { d.Remove("plays"); d.Remove("scores"); }).Returning();
        Assert.DoesNotContain("tabChart", p.Show());
        // Without plays or scores, the chart tab is absent on the first returning start, and the
        // chart request on the second start fails with a toast.
        Assert.Contains("Toast: Error while get the chart, please try again!", p.Returning().Do(M + " selectView 3", "wait 0.1", "show"));
        // One run of a single tap records a play, after which the chart lists Hold My Hand as Most
        // Play.
        string s = p.Do(Run, "GameController tap 3", M + " showMainMenu", M + " selectView 0", M + " selectView 3", "wait 0.1", "show");
        // Finds Monday of the current UTC week. For example, Wednesday (3) gives -9 % 7 = -2 days,
        // Sunday (0) gives -6, and Monday gives 0.
        DateTime mon = DateTime.UtcNow.Date.AddDays(-((int)DateTime.UtcNow.DayOfWeek + 6) % 7);
        Assert.Contains(Row + "0/objState/stateText: Most Play", s);
        Assert.Contains(Row + "0/songNameTxt: Hold My Hand", s);
        // The chart week runs from that Monday to the next Monday, shown as dd/MM/yyyy.
        Assert.Contains($"timeStartText: From: {mon:dd/MM/yyyy}", s);
        Assert.Contains($"timeEndText: To: {mon.AddDays(7):dd/MM/yyyy}", s);
        s = new Play().Returning().Returning().Do(M + " selectView 1", M + " selectView 3", "wait 0.1", "show");
        Assert.Contains(Row + "3/objLock/indexTxtLock: 4", s); // numbered anew after All Songs' notice row
    }

    [Fact]
    public void RunEndCountsToServerRank()
    {
        // The seeded score of 30 makes four scores on the board. A one-point run ranks 4/4, and
        // the full 44-note run ranks 3/4.
        Play p = new Play(d => d["scores"]["michael-jackson_hold-my-hand"]["seed-chi"] = 30).Returning();
        // 5.6 s covers the miss and the 5 s revival countdown before the results.
        Assert.Contains("resultScreen/rankTextRunning/text: 4/4", p.Do(Run, "GameController tap 2", "GameController tap 3", "wait 5.6", "show"));
        p.Do(M + " showMainMenu", Run);
        p.Do(RunTests.N.Select(n => "GameController tap " + n).ToArray()); // to the last tile: results at once
        Assert.Contains("resultScreen/rankTextRunning/text: 3/4", p.Do("wait 0.6", "show"));
    }

    [Fact]
    public void BeforeLoginRequestsAreRefusedAndHandled()
    {
        Play p = new Play();
        // Logged before any login, the entry stays in the local log until the returning start
        // sends it to the server.
        GameStatic.logBuyCoin("coins100", 100, 400, "t1", true);
        GSM.logPlayerBuyCoinData();
        string s = p.Do(Run, "GameController tap 2", "GameController tap 3", "wait 5.6", "show");
        Assert.Contains("resultScreen/currentScoreText: 1", s);
        // Before login the rank reads 0/0 and the result screen still shows.
        Assert.Contains("resultScreen/rankTextRunning/text: 0/0", s);
        Assert.Equal(1, GameStatic.getLogBuyCoinData().Count);
        p.Returning();
        Assert.Equal(0, GameStatic.getLogBuyCoinData().Count);
        Assert.Equal("t1", (string)State(p)["logs"]["log_buy_coin"][0]["data"][0]["transaction_id"]);
    }

    [Fact]
    public void GsmServerCallsReachServerAndHandleAnswers()
    {
        Play p = new Play().Returning();
        Assert.Contains("\"playerID\":\"" + GSM.instance.playerID, GSM.instance.getUploadUserObj().JSON); // the login's player data
        // Reading the upload object clears it, so a second read is null.
        Assert.Null(GSM.instance.getUploadUserObj());
        // Repeated keys add up, so two increases of "a" give 2.
        GSM.increaseData("a");
        GSM.increaseData("a");
        GSM.increaseData("trophies"); // never uploaded
        Assert.Equal("{\"a\":2}", GSM.instance.getUploadUserObj().JSON);
        int n = 0;
        // Counts successful callbacks, so n reaches 4 only if all four requests succeed.
        Action<bool> ok = r => n += r ? 1 : 0;
        GSM.RQChangeUserName("Zed", ok);
        GSM.RQUpdatePlayerData(new GSRequestData().AddNumber("level", 3), ok);
        GSM.RQLogBuyCoin(1, -100, 200, ok);
        GSM.sendOneSignalPlayerID("sig", d => ok(d.GetGSData("data").GetBoolean("result").Value));
        Assert.Equal(4, n);
        // After the name change, a trophy score of 500 puts this player first on leaderboard 0.
        GSM.sendTrophyLeaderBoard(500, "VN");
        GSData top = null;
        GSM.getLeaderBoard(0, d => top = d.GetGSDataList("list")[0]);
        Assert.Equal("Zed", top.GetString("userName"));
        Assert.Equal(1, top.GetInt("rank"));
        Assert.False(GameStatic.ins.hasSongData("dua-lipa_new-rules"));
        // Fetches the server's levels, adding data for a song that only the server has.
        GSM.getListLevel();
        Assert.True(GameStatic.ins.hasSongData("dua-lipa_new-rules"));
        // The server state confirms each request: the player data, the OneSignal id, and the
        // coin-use log with player_coin 200.
        JsonNode me = State(p)["users"]["test-device"];
        Assert.Equal(3, (int)me["player_data"]["level"]);
        Assert.Equal("sig", (string)me["one_signal_id"]);
        Assert.Equal(200, (int)State(p)["logs"]["log_use_coin"][0]["data"][0]["player_coin"]);
    }
}
