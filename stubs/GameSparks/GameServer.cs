// Stand-in for the game's server (the cloud scripts behind the SDK): answers each request from
// its data file (TILES_SERVER_DATA, default GameSparks/server-data.json beside the program, read
// on each request) and what it was sent. What it learns (users, scores, plays, trophies, logs)
// is kept in server-state.json in the persistent data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using GameSparks.Api.Responses;

namespace GameSparks.Core
{
    public static class GameServer
    {
        // The authenticated user name; a new launch (Engine.Reset) starts unauthenticated.
        static string session;

        static string dataPath => Environment.GetEnvironmentVariable("TILES_SERVER_DATA")
            ?? Path.Combine(AppContext.BaseDirectory, "GameSparks", "server-data.json");
        static string persistent => UnityEngine.Application.persistentDataPath;
        static string statePath => Path.Combine(persistent, "server-state.json");

        internal static void answer(string kind, GSData request, GSResponse response)
        {
            JsonObject script = null;
            string error;
            if (!GS.Available)
                error = "{\"error\":\"timeout\"}";
            else
            {
                JsonObject data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
                JsonObject state = File.Exists(statePath) ? JsonNode.Parse(File.ReadAllText(statePath)).AsObject() : new JsonObject();
                JsonObject req = JsonNode.Parse(request.JSON).AsObject();
                error = kind == "auth" || kind == "register" ? login(kind, req, data, state, response, out script)
                    : session == null ? "{\"error\":\"NOT_AUTHENTICATED\"}"
                    : logEvent(kind, req, data, state, out script);
                Directory.CreateDirectory(persistent);
                File.WriteAllText(statePath, state.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            }
            response.Errors = error == null ? null : new GSData(error);
            response.ScriptData = script == null ? null : new GSData(script.ToJsonString());
        }

        static string login(string kind, JsonObject req, JsonObject data, JsonObject state, GSResponse response, out JsonObject script)
        {
            script = null;
            string name = (string)req["userName"];
            JsonObject users = obj(state, "users");
            JsonObject seeded = data["users"]?[name] as JsonObject;
            string password = (string)(users[name]?["password"] ?? seeded?["password"]);
            if (kind == "auth" && (password == null || password != (string)req["password"]))
                return "{\"DETAILS\":\"UNRECOGNISED\"}";
            if (kind == "register")
            {
                if (password != null) return "{\"USERNAME\":\"TAKEN\"}";
                users[name] = new JsonObject { ["password"] = (string)req["password"], ["display_name"] = (string)req["displayName"], ["id"] = Guid.NewGuid().ToString("N") };
            }
            session = name;
            response.UserId = (string)users[name]?["id"] ?? name;
            JsonObject player = new JsonObject
            {
                ["is_banned"] = (data["banned"]?.AsArray() ?? new JsonArray()).Any(b => (string)b == name) ? 1 : 0,
                ["playerID"] = response.UserId,
            };
            // Only what the data holds: list_ads, list_song_version, per-user coin values. The coin
            // update is sent once: its flag is then cleared in the state.
            JsonObject me = obj(users, name);
            foreach ((string key, JsonNode value) in new[] { ("list_ads", data["ads"]), ("list_song_version", data["list_song_version"]),
                ("need_update_player_coin", me["need_update_player_coin"] ?? seeded?["need_update_player_coin"]), ("player_coin", seeded?["player_coin"]) })
                if (value != null) player[key] = value.DeepClone();
            if (player.ContainsKey("need_update_player_coin")) me["need_update_player_coin"] = 0;
            script = new JsonObject { ["player_Data"] = player };
            if (data["config"] != null) script["config"] = data["config"].DeepClone();
            return null;
        }

        static string logEvent(string kind, JsonObject req, JsonObject data, JsonObject state, out JsonObject script)
        {
            script = new JsonObject();
            JsonObject me = obj(obj(state, "users"), session);
            if (kind == "TLB")
            {
                me["trophies"] = req["trophies"]?.DeepClone();
                me["country"] = req["COUNTRY"]?.DeepClone();
            }
            else if (kind == "LBC")
            {
                Dictionary<string, long> trophies = new Dictionary<string, long>();
                foreach (KeyValuePair<string, JsonNode> kv in data["trophies"]?.AsObject() ?? new JsonObject())
                    trophies[kv.Key] = (long)kv.Value;
                foreach (KeyValuePair<string, JsonNode> kv in obj(state, "users"))
                    if (kv.Value["trophies"] != null)
                        trophies[(string)(kv.Value["user_name"] ?? kv.Value["display_name"]) ?? kv.Key] = (long)kv.Value["trophies"];
                JsonArray list = new JsonArray();
                foreach (KeyValuePair<string, long> t in trophies.OrderByDescending(t => t.Value))
                    list.Add(new JsonObject { ["userName"] = t.Key, ["trophies"] = t.Value, ["rank"] = list.Count + 1 });
                script["data"] = new JsonObject { ["list"] = list };
            }
            else if (kind == "GLL")
            {
                string dir = Path.Combine(persistent, "server-files");
                Directory.CreateDirectory(dir);
                JsonArray list = new JsonArray();
                foreach (KeyValuePair<string, JsonNode> level in data["levels"]?.AsObject() ?? new JsonObject())
                {
                    string file = Path.Combine(dir, level.Key + ".json");
                    File.WriteAllText(file, level.Value.ToJsonString());
                    list.Add(new JsonObject { ["song_id"] = level.Key, ["url"] = new Uri(file).AbsoluteUri });
                }
                script["data"] = list;
            }
            else if (kind == "UDR")
                script["data"] = userDataRequest(req["data"].AsObject(), data, state, me);
            else
                return "{\"error\":\"UNKNOWN_EVENT\"}";
            return null;
        }

        static JsonObject userDataRequest(JsonObject d, JsonObject data, JsonObject state, JsonObject me)
        {
            JsonObject o = new JsonObject();
            bool on(string key) => d[key]?.GetValueKind() == JsonValueKind.True;
            string songId = (string)d["song_id"];
            string week = weekStart().ToString();
            if (on("get_list_new_songs"))
            {
                int version = (int)d["list_song_version"];
                o["result"] = true;
                o["list_songs"] = new JsonArray((data["songs"]?.AsArray() ?? new JsonArray())
                    .Where(s => (int)s["version"] > version)
                    .Select(s => (JsonNode)new JsonObject { ["song_id"] = s["song_id"].DeepClone(), ["song_name"] = s["song_name"].DeepClone(),
                        ["singer_name"] = s["singer_name"].DeepClone(), ["num_ads_unlock"] = s["num_ads_unlock"]?.DeepClone() }).ToArray());
            }
            if (on("get_song_data"))
            {
                JsonNode level = data["levels"]?[songId];
                o["result"] = level != null;
                if (level != null) o["song_data"] = new JsonObject { ["data"] = level.DeepClone() };
            }
            if (on("get_list_song_chart"))
            {
                Dictionary<string, long> plays = new Dictionary<string, long>();
                foreach (JsonNode counts in new[] { data["plays"], state["plays"]?[week] })
                    foreach (KeyValuePair<string, JsonNode> kv in counts?.AsObject() ?? new JsonObject())
                        plays[kv.Key] = plays.GetValueOrDefault(kv.Key) + (long)kv.Value;
                JsonArray list = new JsonArray();
                foreach (KeyValuePair<string, long> p in plays.Where(p => p.Value > 0).OrderByDescending(p => p.Value))
                {
                    JsonNode song = data["songs"]?.AsArray().FirstOrDefault(s => (string)s["song_id"] == p.Key);
                    JsonNode level = data["levels"]?[p.Key];
                    list.Add(new JsonObject { ["_id"] = p.Key, ["song_name"] = (string)(song?["song_name"] ?? level?["song_name"]) ?? "",
                        ["singer_name"] = (string)(song?["singer_name"] ?? level?["singer"]) ?? "" });
                }
                // A week without plays has no chart: the request fails.
                o["result"] = list.Count > 0;
                o["list_song"] = new JsonObject { ["list_songs"] = list, ["start_time"] = weekStart(), ["end_time"] = weekStart() + 7 * 86400000L };
            }
            if (on("update_high_score"))
            {
                Dictionary<string, long> best = new Dictionary<string, long>();
                JsonObject kept = obj(obj(state, "scores"), songId);
                foreach (JsonNode scores in new[] { data["scores"]?[songId], kept })
                    foreach (KeyValuePair<string, JsonNode> kv in scores?.AsObject() ?? new JsonObject())
                        best[kv.Key] = Math.Max(best.GetValueOrDefault(kv.Key, long.MinValue), (long)kv.Value);
                bool had = best.TryGetValue(session, out long old);
                List<long> others = best.Where(kv => kv.Key != session).Select(kv => kv.Value).ToList();
                long now = had ? Math.Max(old, (long)d["score"]) : (long)d["score"];
                kept[session] = now;
                JsonObject weekPlays = obj(obj(state, "plays"), week);
                weekPlays[songId] = (long)(weekPlays[songId] ?? 0L) + 1;
                o["result"] = true;
                o["data"] = new JsonObject { ["rank"] = 1 + others.Count(s => s > now),
                    ["last_rank"] = had ? 1 + others.Count(s => s > old) : others.Count + 2, ["total_rank"] = others.Count + 1 };
            }
            if (on("change_user_name")) me["user_name"] = d["userName"]?.DeepClone();
            if (on("update_player_data"))
                foreach (KeyValuePair<string, JsonNode> kv in d)
                    obj(me, "player_data")[kv.Key] = kv.Value?.DeepClone();
            if (on("one_signal_player_id")) me["one_signal_id"] = d["user_id"]?.DeepClone();
            foreach (string log in new[] { "log_ads", "log_buy_coin", "log_use_coin" })
                if (on(log))
                {
                    if (!(obj(state, "logs")[log] is JsonArray list)) state["logs"][log] = list = new JsonArray();
                    list.Add(new JsonObject { ["user"] = session, ["data"] = d[log + "_data"]?.DeepClone() });
                }
            if (new[] { "change_user_name", "update_player_data", "one_signal_player_id", "log_ads", "log_buy_coin", "log_use_coin" }.Any(on))
                o["result"] = true;
            return o;
        }

        // Milliseconds since 1970 of this week's Monday 00:00 UTC.
        static long weekStart()
        {
            DateTime today = DateTime.UtcNow.Date;
            return new DateTimeOffset(today.AddDays(-(((int)today.DayOfWeek + 6) % 7)), TimeSpan.Zero).ToUnixTimeMilliseconds();
        }

        static JsonObject obj(JsonObject parent, string key)
        {
            if (!(parent[key] is JsonObject o)) parent[key] = o = new JsonObject();
            return o;
        }
    }
}
