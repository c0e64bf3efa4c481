/*
 * Registers itself as the static instance in Awake, then sets each listed song's unlock flag from
 * saved data and refreshes the stored unlock count, so other scripts can read song.unlock in their
 * own Start. Most other members are thin PlayerPrefs wrappers with one key per value, some keys
 * suffixed with a song or ad id. Lists of ids are stored as comma-joined strings, and the buy-coin
 * log is stored as JSON text. Unlock costs come from GameConfig tables keyed by how many songs the
 * player has unlocked.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

// Root of the Main scene: its managers, the player's local data (PlayerPrefs) and the song rules.
public class GameStatic : MonoBehaviour
{
    public enum GAME_SCREEN { MAIN_MENU_SCREEN, GAME_SCREEN }

    public static GameStatic ins;

    public SongData songData;
    public MainUI mainUI;
    public GameController gameController;
    public AdsPopup adsPopup;
    public RatePopup ratePopup;
    public Tutorial tutorial;
    public BGMusicController bgMusicController;
    public MyIAPManager myIAPManager;
    public Canvas mainCanvas;
    public int numberRevival;
    public GAME_SCREEN currentScreen;
    public bool isFirstTime = true;
    public bool isRemoveAdsFromPopup;

    void Awake()
    {
        ins = this;
        // Unlock flags are rebuilt from PlayerPrefs on each load, overwriting whatever the song
        // list asset holds.
        foreach (Song song in songData.listSong)
            song.unlock = isSongUnlock(song.id);
        countTotalNumberSongUnlock();
    }

    void Start()
    {
        // Finishes a login that GSM made in the Loading scene.
        if (GSM.isLogin)
            GSM.instance.loginSuccess();
        else if (GSM.instance != null && GSM.instance.isLoginComplete)
            GSM.instance.loginFail();
        GameUpdatePopup.ins.checkAndShowUpdatePopup(GSM.CONFIG);
    }

    #region Lists of ids (comma-joined)
    private static string[] getList(string key)
    {
        string s = PlayerPrefs.GetString(key, string.Empty);
        // A missing or empty key gives an empty array rather than one empty id, because splitting
        // "" would give [""].
        return s.Length == 0 ? new string[0] : s.Split(',');
    }

    private static void setList(string key, IEnumerable<string> ids)
    {
        // An empty sequence stores "", which getList reads back as no ids.
        PlayerPrefs.SetString(key, string.Join(",", ids));
    }
    #endregion

    #region Scores and settings
    /// <summary>
    /// Keys are per song, "high_score_" followed by the id, and a song never scored reads 0.
    /// </summary>
    public static int getHighScore(string songID) { return PlayerPrefs.GetInt("high_score_" + songID, 0); }

    public static void saveHighScore(string songID, int score)
    {
        // Only a strictly higher score is written, so the stored value is always the best so far.
        if (score > getHighScore(songID))
            PlayerPrefs.SetInt("high_score_" + songID, score);
    }

    public static int getHighScoreStar(string songID) { return PlayerPrefs.GetInt("high_score_star_" + songID, 0); }

    public static void saveHighScoreStar(string songID, int star)
    {
        // Stars follow the same best-only rule, with 0 to 3 as GameController computes them.
        if (star > getHighScoreStar(songID))
            PlayerPrefs.SetInt("high_score_star_" + songID, star);
    }

    /// <summary>
    /// Music and sound default to on (1) when never saved, and any stored value other than 1 counts
    /// as off.
    /// </summary>
    public static bool isMusicEnable() { return PlayerPrefs.GetInt("music_setting", 1) == 1; }
    public static void saveMusicSetting(bool enable) { PlayerPrefs.SetInt("music_setting", enable ? 1 : 0); }
    public static bool isSoundEnable() { return PlayerPrefs.GetInt("sound_setting", 1) == 1; }
    public static void saveSoundSetting(bool enable) { PlayerPrefs.SetInt("sound_setting", enable ? 1 : 0); }
    public static void setTutorial(int value) { PlayerPrefs.SetInt("tutorial", value); }
    public static int getBallSelected() { return PlayerPrefs.GetInt("ball_selected", 0); }
    public static int getNumDiamond() { return PlayerPrefs.GetInt("num_diamond", 0); }
    /// <summary>
    /// There is one key per cross-promo ad id, and AdsPopup treats 0 as not clicked yet.
    /// </summary>
    public static void setClickAdsID(int adsID, int value) { PlayerPrefs.SetInt("click_ads_" + adsID, value); }
    public static int getClickAdsID(int adsID) { return PlayerPrefs.GetInt("click_ads_" + adsID, 0); }
    public static string getGameConfig() { return PlayerPrefs.GetString("game_config", string.Empty); }
    public void setGameConfig(string config) { PlayerPrefs.SetString("game_config", config); }
    public void setBannedStatus(int status) { PlayerPrefs.SetInt("banned_status", status); }
    /// <summary>
    /// Coins read as GameConfig.NUMBER_COIN_DEFAULT until a value is first saved.
    /// </summary>
    public int getPlayerCoin() { return PlayerPrefs.GetInt("player_coin", GameConfig.NUMBER_COIN_DEFAULT); }
    public void setPlayerCoin(int coin) { PlayerPrefs.SetInt("player_coin", coin); }
    public int getCurrentTabView() { return PlayerPrefs.GetInt("current_tab_view", MainUI.HOME_VIEW); }
    public void setCurrentTabView(int view) { PlayerPrefs.SetInt("current_tab_view", view); }
    public string getLastSongID() { return PlayerPrefs.GetString("last_song_id", GameConfig.MAIN_GAME_ID); }
    public void setLastSongID(string songID) { PlayerPrefs.SetString("last_song_id", songID); }
    public int getListSongVersion() { return PlayerPrefs.GetInt("list_song_version", GameConfig.SONG_DATA_VERSION); }
    public void setListSongVersion(int version) { PlayerPrefs.SetInt("list_song_version", version); }
    #endregion

    #region Buy-coin log (a JSON array kept until the server took it)
    public static void logBuyCoin(string productID, int coinAdd, int playerCoin, string transactionID, bool isTest)
    {
        // Each call reads the whole array, appends one entry at the end and writes the full text
        // back, so entries build up across sessions.
        JSONArray log = getLogBuyCoinData();
        JSONClass item = new JSONClass();
        item.Add("product_id", new JSONData(productID));
        item.Add("coin_add", new JSONData(coinAdd));
        item.Add("player_coin", new JSONData(playerCoin));
        item.Add("transaction_id", new JSONData(transactionID));
        item.Add("is_test", new JSONData(isTest));
        log.Add(item);
        PlayerPrefs.SetString("log_buy_coin", log.ToString());
    }

    /// <summary>
    /// A missing key parses as "[]", which gives an empty array to append to.
    /// </summary>
    public static JSONArray getLogBuyCoinData() { return JSON.Parse(PlayerPrefs.GetString("log_buy_coin", "[]")).AsArray; }
    public static void clearLogBuyCoinData() { PlayerPrefs.DeleteKey("log_buy_coin"); }
    #endregion

    #region Google Play sign-in
    /// <summary>
    /// Reflects Unity's Social local user, so this is true only after an Authenticate call has
    /// succeeded.
    /// </summary>
    public static bool IsConnectedGooglePlayService { get { return Social.localUser.authenticated; } }

    public static void ConnectToGooglePlayService()
    {
        // Sign-in completes later and its callback only logs the result, so callers check
        // IsConnectedGooglePlayService afterwards.
        Social.localUser.Authenticate(success => Debug.Log("Google Play sign-in: " + success));
    }
    #endregion

    #region Songs
    public bool isSongUnlock(string songID)
    {
        // A song counts as unlocked if its saved status is 1 or its id is in ListSongController's
        // default-unlock list, so default songs stay unlocked even when status 0 is saved.
        return PlayerPrefs.GetInt("song_status_" + songID, 0) == 1
            || CommonFunction.checkArrayContainString(ListSongController.listSongIdsDefaultUnlock, songID);
    }

    public void setSongStatus(string songID, int status)
    {
        // Writes the status, then refreshes the matching song's unlock flag so screens reading
        // song.unlock see the change. The cached total is not recounted here;
        // countTotalNumberSongUnlock does that.
        PlayerPrefs.SetInt("song_status_" + songID, status);
        foreach (Song song in songData.listSong)
        {
            if (song.id == songID)
                song.unlock = isSongUnlock(songID);
        }
    }

    public bool isFavoriteSong(string songID) { return PlayerPrefs.GetInt("favorite_song_" + songID, 0) == 1; }
    public void setFavoriteSong(string songID, int value) { PlayerPrefs.SetInt("favorite_song_" + songID, value); }
    public int getNumberAdsOfSong(string songID) { return PlayerPrefs.GetInt("number_ads_song_" + songID, 0); }
    public void setNumberAdsOfSong(string songID, int number) { PlayerPrefs.SetInt("number_ads_song_" + songID, number); }

    public void countTotalNumberSongUnlock()
    {
        // getTotalNumberSongUnlock reads this cached count, which is 0 until this method has run
        // once; Awake runs it on each load.
        PlayerPrefs.SetInt("total_song_unlock", getListSongUnLocked().Count);
    }

    public int getTotalNumberSongUnlock() { return PlayerPrefs.GetInt("total_song_unlock", 0); }
    public int getNumberSongClient() { return songData.listSong.Count; }

    public int getNumberAdsNeedToUnLock(int totalSongUnlock)
    {
        // Both unlock costs look up GameConfig tables through bySegment, keyed by the number of
        // songs unlocked.
        return bySegment(GameConfig.NUMBER_ADS_TO_UNLOCK_SONG_BY_SEGMENT, totalSongUnlock);
    }

    public int getNumberStarNeedToUnLock(int totalSongUnlock)
    {
        return bySegment(GameConfig.NUMBER_STAR_TO_UNLOCK_SONG_BY_SEGMENT, totalSongUnlock);
    }

    // The value of the first row whose bound is above total.
    private static int bySegment(int[,] table, int total)
    {
        // The last row is never compared and serves as the fallback. For example, with rows
        // {5,1},{10,2},{0,3}: total 3 gives 1, total 7 fails the first bound and gives 2, and
        // total 12 passes neither and gives 3.
        int last = table.GetLength(0) - 1;
        for (int i = 0; i < last; i++)
        {
            if (total < table[i, 0])
                return table[i, 1];
        }
        return table[last, 1];
    }

    public List<Song> getListSongLocked() { return songData.listSong.FindAll(s => !isSongUnlock(s.id)); }
    public List<Song> getListSongUnLocked() { return songData.listSong.FindAll(s => isSongUnlock(s.id)); }

    public int getFirstSongLock()
    {
        // FindIndex returns -1 when every song is unlocked, which Max turns into 0, the first
        // song.
        return Mathf.Max(0, songData.listSong.FindIndex(s => !isSongUnlock(s.id)));
    }

    // The next n locked songs after songID, in list order.
    public List<string> getListSongIDToUnlock(string songID, int n)
    {
        List<string> result = new List<string>();
        // The scan starts one past songID's index, so an unknown id (index -1) starts it at the
        // first song. The Contains check keeps an id that is listed twice from being returned
        // twice.
        for (int i = indexOfSong(songID) + 1; i < songData.listSong.Count && result.Count < n; i++)
        {
            string id = songData.listSong[i].id;
            if (!isSongUnlock(id) && !result.Contains(id))
                result.Add(id);
        }
        return result;
    }

    private int indexOfSong(string songID) { return songData.listSong.FindIndex(s => s.id == songID); }

    public Song getPreviousSong(string songID)
    {
        int i = indexOfSong(songID);
        // The first song and an unknown id (-1) both give null.
        return i > 0 ? songData.listSong[i - 1] : null;
    }

    public Song getNextSong(string songID)
    {
        int i = indexOfSong(songID);
        // The last song and an unknown id both give null.
        return i >= 0 && i < songData.listSong.Count - 1 ? songData.listSong[i + 1] : null;
    }

    public Song getSongByID(string songID)
    {
        // Songs not in the shipped list fall back to the info saved by setSongInfo, and without
        // that info the result is null.
        Song song = songData.listSong.Find(s => s.id == songID);
        if (song != null)
            return song;
        JSONClass info = getSongInfo(songID);
        return info == null ? null : new Song(songID, info["song_name"], info["singer_name"], isSongUnlock(songID));
    }

    // A level downloaded or shipped: LevelData finds its notes.
    public bool hasSongData(string songID)
    {
        // Reads and parses the level on every call, and gives true once the file or resource holds
        // at least one note.
        return new LevelData(songID).notes.Length > 0;
    }

    public JSONClass getSongInfo(string songID)
    {
        // Anything that does not parse to a JSON object comes back null through the as-cast.
        return JSON.Parse(PlayerPrefs.GetString("song_info_" + songID, string.Empty)) as JSONClass;
    }

    public void setSongInfo(string songID, string json) { PlayerPrefs.SetString("song_info_" + songID, json); }
    public string[] getListNewSongs() { return getList("list_new_songs"); }
    /// <summary>
    /// The value is stored as given, so the caller passes ids already joined by commas for
    /// getListNewSongs to split.
    /// </summary>
    public void setListNewSong(string songIDs) { PlayerPrefs.SetString("list_new_songs", songIDs); }
    public string[] getListSongsExtra() { return getList("list_songs_extra"); }

    public void addSongExtra(string songID)
    {
        List<string> list = new List<string>(getListSongsExtra());
        // Adding an id that is already present leaves the list unchanged before it is written
        // back.
        if (!list.Contains(songID))
            list.Add(songID);
        setList("list_songs_extra", list);
    }

    public string[] getListLastSongsUnlock() { return getList("list_last_songs_unlock"); }

    // Keeps the newest NUMBER_SONG_LAST_UNLOCK, newest first.
    public void setLastSongsUnlock(string songID)
    {
        List<string> list = new List<string>(getListLastSongsUnlock());
        // Removing the id first moves a repeat to the front instead of listing it twice. For
        // example, with a limit of 3 and the list [b,a,c], adding a gives [a,b,c], and adding d
        // then gives [d,a,b,c], trimmed to [d,a,b].
        list.Remove(songID);
        list.Insert(0, songID);
        if (list.Count > GameConfig.NUMBER_SONG_LAST_UNLOCK)
            list.RemoveRange(GameConfig.NUMBER_SONG_LAST_UNLOCK, list.Count - GameConfig.NUMBER_SONG_LAST_UNLOCK);
        setList("list_last_songs_unlock", list);
    }
    #endregion
}
