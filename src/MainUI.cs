/*
 * Drives the main menu and the in-game interface. It switches between the home, song-list and
 * chart tabs, starts new, preview or resumed games, and updates the score, coin and settings text.
 * At the end of a run, showGameOver saves the result, shows either the revival dialog or the
 * result dialog, posts the score to get a rank, and may unlock songs, leaving their ids in
 * unlockSongID and unlockSongList. checkAndShowUnlockSong and hideUnlockSongScreen then present
 * those unlocks one at a time, with each close showing the next. The chosen tab is stored through
 * GameStatic, and Start reads it back.
 */
using GameSparks.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainUI : MonoBehaviour
{
    public const int HOME_VIEW = 0;
    public const int ALL_SONG_VIEW = 1;
    public const int FAVOURITE_VIEW = 2;
    public const int CHART_VIEW = 3;

    /// <summary>
    /// The value -1 matches no tab, so the first selectView call from Start always applies its
    /// view.
    /// </summary>
    private int currentView = -1;

    public NumberRunning scoreResultNum;
    public NumberRunning highScoreResultNum;

    public Animator scoreAnim;
    public Animator playerCoinAnim;
    public Animator numberBallAnim;
    public Animator numberDiamondAnim;

    public GameObject mainMenu;
    public GameObject starMenu;
    public GameObject mainMenuBack;
    public GameObject btnPause;
    public GameObject bottomInfo;
    public GameObject unlockSongScreen;
    public GameObject discountPopup;
    public GameObject gameUIContainer;
    public GameObject warningPopup;
    public GameObject previewSettingSpeed;
    public GameObject playerCoinUI;

    public GameObject homeView;
    public GameObject allSongView;
    public GameObject favouriteView;
    public GameObject chartView;

    public Text scoreText;
    public Text highScoreText;
    public Text numberBallText;
    public Text numberDiamondText;
    public Text musicSettingText;
    public Text soundSettingText;
    public Text nameSongBottom;
    public Text highScoreBottom;
    public Text currentSpeedText;
    public Text playerCoinText;

    public TabHeader tabAllSongs;
    public TabHeader tabFavoriteSongs;
    public TabHeader tabHome;
    public TabHeader tabChart;

    public GameResult gameResult;
    public SongUI unlockSongUI;
    public ListSongController listSongController;
    public HomeUI homeUI;

    /// <summary>
    /// Pending unlock announcements. unlockSongID holds the one being shown or shown next,
    /// unlockSongList holds those queued after it, and an empty string means there is none.
    /// </summary>
    public string unlockSongID = string.Empty;
    public List<string> unlockSongList = new List<string>();

    void Start()
    {
        updatePlayerCoin(GameStatic.ins.getPlayerCoin(), false);
        selectView(GameStatic.ins.getCurrentTabView());
        musicSettingText.text = GameStatic.isMusicEnable() ? "Music: On" : "Music: Off";
        soundSettingText.text = GameStatic.isSoundEnable() ? "Sound: On" : "Sound: Off";

        // The chart tab stays hidden until the game has been played more than once.
        if (UserLocalData.getNumberTimePlayGame() <= 1) {
            tabChart.gameObject.SetActive(false);
        } else {
            tabChart.gameObject.SetActive(true);
        }
    }        

    /// <summary>
    /// The pulse plays only for a positive score with animation on, so resetting the score to 0
    /// never animates.
    /// </summary>
    public void updateScore(int score, bool hasAnim = true) {
        scoreText.text = score + "";
        if (score > 0 && hasAnim)
            scoreAnim.Play("ScoreAnimation");
    }    

    public void updateHighScore(int number, bool hasAnim = true) {
        highScoreText.text = number +"";
    }

    public void updatePlayerCoin(int number, bool hasAnim = true) {
        playerCoinText.text = number +"";
        if (number > 0 && hasAnim)
        {
            playerCoinAnim.Play("ScoreAnimation");
        }
    }

    public void updateNumberBall(int numberBall, bool hasAnim = false)
    {
        numberBallText.text = "x" + numberBall;
        if (hasAnim)
        {
            numberBallAnim.Play("ScoreAnimation");
        }
    }

    public void updateNumberDiamond(int numberDiamond, bool hasAnim = false)
    {
        numberDiamondText.text = "x" + numberDiamond;
        if (hasAnim)
        {
            numberDiamondAnim.Play("ScoreAnimation");
        }
    }

    public void updateSpeedInfo(float speed) {
        currentSpeedText.text = "Speed x" + CommonFunction.getFloat(speed, 0)/10;
    }

    public void showGameOver(string song, int score, int star, string songId, float speed) {

        // The star count needed depends on how many songs are already unlocked. The old best is
        // read before saveHighScoreStar overwrites it, so the unlock fires only on the run that
        // first crosses the threshold. With a threshold of 2, a best of 1 and a 3-star run, it
        // fires; a later 3-star run does not.
        int numberStarNeedUnlock = GameStatic.ins.getNumberStarNeedToUnLock(GameStatic.ins.getTotalNumberSongUnlock());
        bool hasJustUnlockSong = GameStatic.getHighScoreStar(songId) < numberStarNeedUnlock && star >= numberStarNeedUnlock;
        GameStatic.saveHighScore(songId, score);
        GameStatic.saveHighScoreStar(songId, star);

        // While the revivals used in this game are still below the config limit, the revival
        // dialog is offered instead of the final result.
        if (GameStatic.ins.numberRevival < GameConfig.NUMBER_REVIVAL_TIME) {
            gameResult.showRevivalDialog(song, score, GameStatic.getHighScore(songId), star, speed);
        } else {
            gameResult.showGameResult(song, score, GameStatic.getHighScore(songId), star, speed);
        }

        // The server reply arrives later through the callback. The rank fields sit two levels down
        // under data, and a null reply leaves the rank text unchanged.
        GSM.sendHighScore(songId, score, star, (data) => {
            if (data != null) {

                GSData rankData = data.GetGSData("data").GetGSData("data");
                var rank = rankData.GetInt("rank").Value;
                var lastRank = rankData.GetInt("last_rank").Value;
                var totalRank = rankData.GetInt("total_rank").Value;

                gameResult.updateRankText(rank, lastRank, totalRank);
            }
        });

        if (hasJustUnlockSong) {
            // Three stars ask for two songs and fewer stars ask for one. The code below handles
            // zero, one or more returned ids.
            int numberSongCanUnlock = star == 3 ? 2 : 1;
            List<string> songIDs = GameStatic.ins.getListSongIDToUnlock(songId, numberSongCanUnlock);

            // Every returned song is marked unlocked, recorded as recently unlocked and counted at
            // once; only the announcement waits. The first id becomes the current announcement and
            // the rest are queued.
            if (songIDs.Count == 1) {
                unlockSongID = songIDs[0];
                GameStatic.ins.setSongStatus(unlockSongID, 1);
                GameStatic.ins.setLastSongsUnlock(unlockSongID);
                GameStatic.ins.countTotalNumberSongUnlock();
            } else if(songIDs.Count > 1) {
                unlockSongID = songIDs[0];
                GameStatic.ins.setSongStatus(unlockSongID, 1);
                GameStatic.ins.setLastSongsUnlock(unlockSongID);
                GameStatic.ins.countTotalNumberSongUnlock();

                songIDs.RemoveAt(0);
                // The returned list itself becomes the queue once its first entry is removed.
                unlockSongList = songIDs;
                for (int i = 0; i < unlockSongList.Count; i++) {
                    GameStatic.ins.setSongStatus(unlockSongList[i], 1);
                    GameStatic.ins.setLastSongsUnlock(unlockSongList[i]);
                    GameStatic.ins.countTotalNumberSongUnlock();
                }
            }
        }
    }

    public void updateBottomInfo(string songName, string songID) {
        nameSongBottom.text = "Song: " + songName;
        highScoreBottom.text = "HighScore: " + GameStatic.getHighScore(songID);
    }

    public void showMainMenu() {
        GameSounds.ins.playMenuMusic();
        mainMenu.SetActive(true);
        starMenu.SetActive(true);
        mainMenuBack.SetActive(true);
        previewSettingSpeed.SetActive(false);

        GameStatic.ins.gameController.gameState = GameController.GAME_STATE.NONE;
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.MAIN_MENU_SCREEN;
        playerCoinUI.SetActive(true);
        gameUIContainer.SetActive(false);

        if (currentView == ALL_SONG_VIEW || currentView == FAVOURITE_VIEW)
        {
            listSongController.reloadData();
        }
    }

    public void hideMainMenu() {
        mainMenu.SetActive(false);
        mainMenuBack.SetActive(false);
    }

    public void checkAndShowUnlockSong() {
        // Shows the current pending unlock if there is one; otherwise it takes the next queued id.
        // The screen scales up from zero over half a second. A queued id is dropped even when no
        // song matches it, and nothing is shown on that call.
        if (!unlockSongID.Equals(string.Empty)) {
            Song song = GameStatic.ins.getSongByID(unlockSongID);
            if (song != null) {
                unlockSongUI.updateInfo(song);
                unlockSongScreen.SetActive(true);
                unlockSongScreen.transform.localScale = Vector3.zero;
                unlockSongScreen.transform.DOScale(Vector3.one, 0.5f);
                GameSounds.ins.playNewSong();
            }
        } else if(unlockSongList.Count > 0) {
            Song song = GameStatic.ins.getSongByID(unlockSongList[0]);
            if (song != null) {
                unlockSongID = unlockSongList[0];
                unlockSongUI.updateInfo(song);
                unlockSongScreen.SetActive(true);
                unlockSongScreen.transform.localScale = Vector3.zero;
                unlockSongScreen.transform.DOScale(Vector3.one, 0.5f);

                GameSounds.ins.playNewSong();
            }
            unlockSongList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Clearing the current id makes the next call move on to the queue, so announcements chain,
    /// one for each close.
    /// </summary>
    public void hideUnlockSongScreen() {
        unlockSongScreen.SetActive(false);
        unlockSongID = string.Empty;
        checkAndShowUnlockSong();
    }

    /// <summary>
    /// Playing the announced song drops any announcements still queued. Those songs are already
    /// unlocked.
    /// </summary>
    public void playUnlockSong() {
        loadNewGame(unlockSongID, true);
        unlockSongScreen.SetActive(false);
        unlockSongID = string.Empty;
        unlockSongList.Clear();
    }

    /// <summary>
    /// Revivals reset to 0 so the revival dialog can be offered again in the new run. initGame must
    /// run before updateBottomInfo, which reads the song name and id from the level data that
    /// initGame loads.
    /// </summary>
    public void loadNewGame(string songID, bool isSaveLastSong = true) {
        GameSounds.ins.playGameMusic();

        GameStatic.ins.numberRevival = 0;
        hideMainMenu();
        updateScore(0, false);
        gameResult.hideGameResult();
        GameStatic.ins.gameController.initGame(songID);
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.GAME_SCREEN;
        GameStatic.ins.isFirstTime = false;
        updateBottomInfo(GameStatic.ins.gameController.musicController.levelData.songName,
                                                        GameStatic.ins.gameController.musicController.levelData.songID);
        bottomInfo.SetActive(true);
        if (isSaveLastSong) {
            GameStatic.ins.setLastSongID(songID);
        }
        gameUIContainer.SetActive(true);
        playerCoinUI.SetActive(false);
    }

    /// <summary>
    /// Reuses the normal start, then starts play at once, shows the speed-setting panel and
    /// replaces the 0 score text with Preview.
    /// </summary>
    public void loadNewGameForPreviewMode(string songID) {
        loadNewGame(songID, true);
        GameStatic.ins.gameController.startGame(99, true);
        gameUIContainer.SetActive(true);
        previewSettingSpeed.SetActive(true);
        scoreText.text = "Preview";
        playerCoinUI.SetActive(false);
    }

    /// <summary>
    /// Continues a stored game through the game controller. Unlike loadNewGame, it leaves the
    /// revival count, the score and the bottom info as they are.
    /// </summary>
    public void loadOldGame()
    {
        GameSounds.ins.playGameMusic();
        hideMainMenu();
        GameStatic.ins.gameController.loadOldGame();
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.GAME_SCREEN;
        GameStatic.ins.isFirstTime = false;
        gameUIContainer.SetActive(true);
        playerCoinUI.SetActive(false);
    }

    public static void openStore()
    {
        Application.OpenURL("google.com");
    }

    public void quitGame()
    {
        Application.Quit();
    }

    public void showTutorial() {
        GameStatic.setTutorial(1);
        GameStatic.ins.tutorial.show();
    }

    public void showLeaderBoard() {
        // Without a connection the leaderboard is not shown. A connection attempt starts instead,
        // and the leaderboard appears only on a later tap.
        if (GameStatic.IsConnectedGooglePlayService) {
            Debug.Log("Show LeaderBoard");
            Social.ShowLeaderboardUI();
        } else {
            Debug.Log("Unable connect to google play service, will connect again");
            GameStatic.ConnectToGooglePlayService();
        }
    }    

    /// <summary>
    /// Flips the saved setting, then makes the label and the playing audio match it. The sound
    /// toggle below works the same way.
    /// </summary>
    public void toggleMusicSetting() {
        bool en = !GameStatic.isMusicEnable();
        GameStatic.saveMusicSetting(en);
        musicSettingText.text = en ? "Music: On" : "Music: Off";
        GameSounds.ins.setMusic(en);
    }

    public void toggleSoundSetting() {
        bool en = !GameStatic.isSoundEnable();
        GameStatic.saveSoundSetting(en);
        soundSettingText.text = en ? "Sound: On" : "Sound: Off";
        GameSounds.ins.setSound(en);
    }

    public void increaseSpeed() {
        // Doubles Unity's time scale, which speeds up everything driven by scaled time.
        Time.timeScale = 2;
    }

    public void RemoveAdsFail() {
        GameStatic.ins.isRemoveAdsFromPopup = false;
    }

    /// <summary>
    /// Sets the remove-ads flag, notifies the ads manager and records the purchase through
    /// logBuyCoin. Only when the purchase started from the discount popup does it also unlock all
    /// songs and close the popup. The home list's remove-ads row is removed in every case.
    /// </summary>
    public void RemoveAdsSuccess(string transID) {
        AdsManager.ins.setRemoveAdsFlag(1);
        if (AdsManager.ins != null)
        {
            AdsManager.ins.RemoveAdsSuccess();
        }

        GameStatic.logBuyCoin("com.zensavik.pianotiles.michaeljackson.remove_ads", 0, 0, transID, false);

        if (GameStatic.ins.isRemoveAdsFromPopup) {
            listSongController.unlockAllSong();
            hideRemoveAdsPopup();
        }
        homeUI.hideButtonRemoveAds();
    }

    /// <summary>
    /// Selecting the tab already shown returns early, so nothing reloads. Favourites and chart
    /// reuse the song-list view with different content, and the favouriteView object is not toggled
    /// here.
    /// </summary>
    public void selectView(int view) {
        if (currentView == view)
            return;

        if (view == HOME_VIEW) {
            homeView.SetActive(true);
            allSongView.SetActive(false);
            chartView.SetActive(false);
            tabHome.setActive(true);
            tabAllSongs.setActive(false);
            tabFavoriteSongs.setActive(false);
            tabChart.setActive(false);
            homeUI.reload();

        }else if (view == ALL_SONG_VIEW) {
            homeView.SetActive(false);
            allSongView.SetActive(true);
            chartView.SetActive(false);
            tabHome.setActive(false);
            tabAllSongs.setActive(true);
            tabFavoriteSongs.setActive(false);
            tabChart.setActive(false);
            listSongController.loadListSong(ListSongController.ALL_SONGS, true);

        } else if (view == FAVOURITE_VIEW) {
            homeView.SetActive(false);
            allSongView.SetActive(true);
            chartView.SetActive(false);
            tabHome.setActive(false);
            tabAllSongs.setActive(false);
            tabFavoriteSongs.setActive(true);
            tabChart.setActive(false);
            listSongController.loadListSong(ListSongController.FAVOURITE_SONGS, true);

        } else if (view == CHART_VIEW) {
            homeView.SetActive(false);
            allSongView.SetActive(true);
            chartView.SetActive(false);
            tabHome.setActive(false);
            tabAllSongs.setActive(false);
            tabFavoriteSongs.setActive(false);
            tabChart.setActive(true);
            // The chart first shows a loading status, then uses the cached weekly data if present
            // or fetches it through a coroutine.
            listSongController.listSongStatus.gameObject.SetActive(true);
            listSongController.listSongStatus.text = "Loading...";
            if (listSongController.chartWeeklyData == null) {
                StartCoroutine(RQGetListSongsChart());
            } else {
                listSongController.loadListSongChart(listSongController.chartWeeklyData);
            }
        }

        // The tab is stored only after a real change, and Start reads it back through
        // getCurrentTabView.
        currentView = view;
        GameStatic.ins.setCurrentTabView(view);
    }

    /// <summary>
    /// Refreshes the list that is showing: the home list, or the song list for every other tab.
    /// </summary>
    public void reloadMainMenu() {

        if (isHomeView()) {
            homeUI.reload();
        } else {
            listSongController.reload();
        }
    }

    /// <summary>
    /// Waits one physics step, then keeps waiting one physics step at a time until the session is
    /// logged in, and only then requests the chart. A null reply shows an error toast.
    /// </summary>
    IEnumerator RQGetListSongsChart() {
        yield return new WaitForFixedUpdate();
        while (!GSM.isLogin)
            yield return new WaitForFixedUpdate();
        GSM.RQGetListSongChart((data) => {
            if (data == null) {
                ToastManager.showToast("Error while get the chart, please try again!", false);
            } else {
                listSongController.loadListSongChart(data);
            }
        });
    }

    public void OpenDevSite() {
        Application.OpenURL(GameConfig.DEV_URL);
    }

    public void contactSupport()
    {
        Application.OpenURL("google.com");
    }

    /// <summary>
    /// Hiding the popup also clears the popup-origin flag, so a later purchase made elsewhere does
    /// not unlock all songs.
    /// </summary>
    public void hideRemoveAdsPopup()
    {
        discountPopup.SetActive(false);
        GameStatic.ins.isRemoveAdsFromPopup = false;
    }

    public bool isHomeView()
    {
        return currentView == HOME_VIEW;
    }

    public bool isChartView()
    {
        return currentView == CHART_VIEW;
    }
}
