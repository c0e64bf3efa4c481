using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide loop: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One player of the game as the start runs it: its own persistent folder, settings and server data.
public sealed class Play
{
    public const string M = "Canvas/MainUI";
    public const string H = M + "/mainMenu/homeView/homeUI/scroller/Container/";
    public const string L = M + "/mainMenu/allSongView/listSongController";
    public const string Row = L + "/scroller/Container/";

    public readonly string Dir = Directory.CreateTempSubdirectory("tiles-").FullName;
    public string Device = "test-device";
    public bool Offline, NoAds;
    string serverData;

    // edit changes a copy of the server stand-in's data file.
    public Play(Action<JsonObject> edit = null, string device = null, bool offline = false, bool noAds = false)
    {
        Device = device ?? Device;
        Offline = offline;
        NoAds = noAds;
        if (edit != null)
        {
            JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameSparks", "server-data.json"))).AsObject();
            edit(data);
            serverData = Path.Combine(Dir, "server-data.json");
            File.WriteAllText(serverData, data.ToJsonString());
        }
        Launch();
    }

    // A launch of the program; launching again in the same folder is a returning player.
    public Play Launch(float seconds = 1)
    {
        Environment.SetEnvironmentVariable("TILES_DATA_DIR", Dir);
        Environment.SetEnvironmentVariable("TILES_DEVICE_ID", Device);
        Environment.SetEnvironmentVariable("TILES_SERVER_DATA", serverData);
        Environment.SetEnvironmentVariable("TILES_OFFLINE", Offline ? "1" : null);
        Environment.SetEnvironmentVariable("TILES_NO_ADS", NoAds ? "1" : null);
        Host.Launch();
        Do("wait " + seconds);
        return this;
    }

    // A returning player: one game counted, then a new launch that waits for the login.
    public Play Returning(float seconds = 1)
    {
        UserLocalData.increaseNumberTimePlayGame();
        return Launch(seconds);
    }

    // Runs the commands as the player types them; returns the output of the last.
    public string Do(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
        {
            output = Host.Do(command);
            Assert.DoesNotContain("error:", output);
            Assert.DoesNotContain("Exception", output);
        }
        return output;
    }

    public string Show() => Do("show");
}
