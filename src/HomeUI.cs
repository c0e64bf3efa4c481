/*
 * Builds the home screen's scrolling list. Start assembles an ordered list of typed row records,
 * and the scroller, with this component as its delegate, asks for the row count, each row's height
 * and a view for each row. The rows follow a fixed order: the featured song, an optional
 * remove-ads row, an optional cross-promotion row, new songs, recently unlocked songs, then up to
 * ten picked songs. Stars, favourites and unlock state are looked up live each time a view is
 * built, so reload refreshes them without rebuilding the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;
using DG.Tweening;

public class HomeUI : MonoBehaviour, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate
{
    public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;

    public SongUI mainSongPrefab;
    public SongUI songPrefab;
    public RemoveAdsComponent removeAdsPrefab;
    public OtherGamesAds otherGamePrefab;


    /// <summary>
    /// Cap on the picked songs in the last section. Locked songs are used first, and unlocked ones
    /// fill any places left.
    /// </summary>
    private const int NUMBER_NORMAL_SONG = 10;

    public ArrayList listComponents = new ArrayList();
    private ArrayList listSongNormal = new ArrayList();

    // Start is called before the first frame update
    void Start() {
        listComponents.Clear();
        listComponents.Add(new CellData("main_song", 0, 700, null));
        if (!AdsManager.ins.isRemoveAds()) {
            listComponents.Add(new CellData("remove_ads", 0, 250, null));
        }

        var rateShowCustomAds = GSM.CONFIG != null && GSM.CONFIG.ContainsKey("rate_show_custom_ads")
                        ? GSM.CONFIG.GetInt("rate_show_custom_ads").Value : 100;
        // Integer Range excludes 100, so a rate of 30 passes on rolls 0 to 29. A rate of 100,
        // which is the default when the config or its key is absent, always passes. The row is
        // still skipped when no ad data comes back.
        if (UnityEngine.Random.Range(0,100) < rateShowCustomAds) {
            JSONClass ads = GameStatic.ins.adsPopup.getAds();
            if (ads != null) {
                listComponents.Add(new CellData("other_game", 0, 250, ads));
            }
        }


        // Running number shown on each song row, carried across sections. For example, three new
        // songs take 1 to 3, two recently unlocked songs take 4 and 5, and the picked songs start
        // at 6.
        int songIndex = 0;
        var listNewSongs = GameStatic.ins.getListNewSongs();
        List<string> randomNewSongs = new List<string>();
        // With more than three new songs, three are drawn at random. The Contains check rejects
        // repeats, so the loop keeps drawing until three different ids are found. With one to
        // three new songs, all of them are shown in order.
        if (listNewSongs.Length > 3) {
            while (randomNewSongs.Count < 3)
            {
                int randomIndex = UnityEngine.Random.Range(0, listNewSongs.Length);
                if (!randomNewSongs.Contains(listNewSongs[randomIndex]))
                {
                    randomNewSongs.Add(listNewSongs[randomIndex]);
                    songIndex++;
                    JSONClass song = GameStatic.ins.getSongInfo(listNewSongs[randomIndex]);
                    song.Add("index", new JSONData(songIndex));
                    listComponents.Add(new CellData("new_song", 0, 250, song));
                }
            }
        } else if (listNewSongs.Length > 0) {
            for (int i = 0; i < listNewSongs.Length; i++) {
                songIndex++;
                JSONClass song = GameStatic.ins.getSongInfo(listNewSongs[i]);
                song.Add("index", new JSONData(songIndex));
                listComponents.Add(new CellData("new_song", 0, 250, song));
            }
        }

        var lastSongUnlocks = GameStatic.ins.getListLastSongsUnlock();
        for(int i = 0; i < lastSongUnlocks.Length; i++) {
            songIndex++;
            Song song = GameStatic.ins.getSongByID(lastSongUnlocks[i]);
            JSONClass songInfo = new JSONClass();
            songInfo.Add("song_id", new JSONData(song.id));
            songInfo.Add("song_name", new JSONData(song.songName));
            songInfo.Add("singer", new JSONData(song.singer));
            songInfo.Add("is_unlock", new JSONData(song.unlock));
            songInfo.Add("index", new JSONData(songIndex));

            listComponents.Add(new CellData("last_song_unlock", 0, 250, songInfo));
        }

        loadListSongNormal();
        foreach (Song song in listSongNormal) {
            songIndex++;
            JSONClass songInfo = new JSONClass();
            songInfo.Add("song_id", new JSONData(song.id));
            songInfo.Add("song_name", new JSONData(song.songName));
            songInfo.Add("singer", new JSONData(song.singer));
            songInfo.Add("is_unlock", new JSONData(song.unlock));
            songInfo.Add("index", new JSONData(songIndex));
            listComponents.Add(new CellData("normal_song", 0, 250, songInfo));
        }


        // The delegate must be set before ReloadData, because reloading asks the delegate for the
        // count, the sizes and the views.
        scroller.Delegate = this;
        scroller.ReloadData();
        scroller.SetPositionZ(220);
    }

    /// <summary>
    /// Redraws the views from the same row list while keeping the scroll offset, so live values
    /// such as stars and unlock state refresh in place.
    /// </summary>
    public void reload()
    {
        scroller.ReloadDataWithoutChangeScrollPosition();
    }


    /// <summary>
    /// Picks the prefab by the record's type and fills it. Views come from the scroller's pool, so
    /// every shown field is set on each call. The dancing_line type and any type without a case
    /// yield null.
    /// </summary>
    public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var data = (CellData)listComponents[dataIndex];
        switch (data.type) {
            case "main_song":
                SongUI mainSongUI = scroller.GetCellView(mainSongPrefab) as SongUI;
                Song song = GameStatic.ins.getSongByID(GameStatic.ins.getLastSongID());
                if (song != null) {
                    mainSongUI.updateInfo(song);
                }
                return mainSongUI;
            case "remove_ads":
                RemoveAdsComponent removeAds = scroller.GetCellView(removeAdsPrefab) as RemoveAdsComponent;
                removeAds.updatePrice("Remove banner and fullscreen ads");
                return removeAds;
            case "normal_song":
                SongUI normalSong = scroller.GetCellView(songPrefab) as SongUI;

                string songID = data.data["song_id"];
                int starNumber = GameStatic.getHighScoreStar(songID);
                // The number of ads needed depends on how many songs are unlocked in total. A row
                // flagged unlocked when it was built shows 0 left. Otherwise, with 3 needed and 1
                // already watched, it shows 2 left.
                int numberAdsNeedToUnLock = GameStatic.ins.getNumberAdsNeedToUnLock(GameStatic.ins.getTotalNumberSongUnlock());
                int numberAdsLeft = data.data["is_unlock"].AsBool ? 0 : numberAdsNeedToUnLock - GameStatic.ins.getNumberAdsOfSong(songID);

                bool favourite = GameStatic.ins.isFavoriteSong(songID);
                bool isUnlock = GameStatic.ins.isSongUnlock(songID);


                normalSong.SetInfo("" + data.data["index"].AsInt, data.data["song_name"],
                                   data.data["singer"], starNumber,
                                   songID, numberAdsLeft, favourite, isUnlock, 
                                   numberAdsNeedToUnLock);
                return normalSong;

            case "last_song_unlock":
                SongUI lastUnlockSong = scroller.GetCellView(songPrefab) as SongUI;

                string songId = data.data["song_id"];
                int numberStar = GameStatic.getHighScoreStar(songId);


                bool favouriteSong = GameStatic.ins.isFavoriteSong(songId);

                // Recently unlocked rows are always shown as unlocked, with no ads left and the
                // fixed config ad count, and are then marked with the just_unlock state.
                lastUnlockSong.SetInfo("" + data.data["index"].AsInt, data.data["song_name"],
                                         data.data["singer"], numberStar,
                                                               songId, 0, favouriteSong, true, GameConfig.NUMBER_ADS_TO_UNLOCK_SONG);
                lastUnlockSong.setSongState("just_unlock");
                return lastUnlockSong;
            case "new_song":
                SongUI newSong = scroller.GetCellView(songPrefab) as SongUI;

                string sid = data.data["song_id"];
                int numberStarNewSong = GameStatic.getHighScoreStar(sid);
                // New-song rows take the ad count from the song info's num_ads_unlock field
                // instead of the total-unlock formula, and they read singer_name instead of
                // singer.
                int numberNeedToUnlock = data.data["num_ads_unlock"].AsInt - GameStatic.ins.getNumberAdsOfSong(sid);

                bool favouriteThisSong = GameStatic.ins.isFavoriteSong(sid);
                bool hasUnlock = GameStatic.ins.isSongUnlock(sid);

                newSong.SetInfo("" + data.data["index"].AsInt, data.data["song_name"],
                                         data.data["singer_name"], numberStarNewSong,
                                                      sid, numberNeedToUnlock, favouriteThisSong, hasUnlock,
                                                      data.data["num_ads_unlock"].AsInt);
                newSong.setSongState("new_song");
                return newSong;
            case "dancing_line":
                return null;
            case "other_game":
                OtherGamesAds otherGames = scroller.GetCellView(otherGamePrefab) as OtherGamesAds;
                otherGames.setInfo(data.data);
                return otherGames;
        }

        return null;
    }

    public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
    {
        return listComponents.Count;
    }
    public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
    {
        var data = (CellData)listComponents[dataIndex];
        return data.height;
    }

    /// <summary>
    /// Fills the picked-song list with up to ten songs, drawing locked songs at random first and
    /// then topping up from unlocked ones. Each pick is removed from its source list, so no song
    /// repeats. With 4 locked and 20 unlocked songs, the result is those 4 plus 6 random unlocked
    /// ones.
    /// </summary>
    private void loadListSongNormal() {
        List<Song> listSong = GameStatic.ins.getListSongLocked();
        listSongNormal.Clear();
        while (listSongNormal.Count < NUMBER_NORMAL_SONG && listSong.Count > 0) {
            int randomIndex = UnityEngine.Random.Range(0, listSong.Count);
            listSongNormal.Add(listSong[randomIndex]);
            listSong.RemoveAt(randomIndex);
        }

        if (listSongNormal.Count < NUMBER_NORMAL_SONG) {
            List<Song> listSongUnlocked = GameStatic.ins.getListSongUnLocked();
            while (listSongNormal.Count < NUMBER_NORMAL_SONG && listSongUnlocked.Count > 0) {
                int randomIndex = UnityEngine.Random.Range(0, listSongUnlocked.Count);
                listSongNormal.Add(listSongUnlocked[randomIndex]);
                listSongUnlocked.RemoveAt(randomIndex);
            }
        }
    }

    public void hideButtonRemoveAds() {
        foreach (CellData component in listComponents) {
            if (component.type.Equals("remove_ads")) {
                listComponents.Remove(component);
                // Stopping right after Remove matters, because continuing a foreach over an
                // ArrayList after changing it throws InvalidOperationException.
                scroller.ReloadDataWithoutChangeScrollPosition();
                break;
            }
        }
    }
}
