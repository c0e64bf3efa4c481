/*
 * Scroller cell for one song: SetInfo or updateInfo bind a song id and its texts, and
 * updateSongStatus switches the row between a locked look with ad and coin unlock buttons and an
 * open look with a play button and best score. Play and Preview start the song at once when its
 * data is present; otherwise they download it through GSM first and start on success. Unlocking
 * goes through persisted ad counts or a coin charge in GameStatic, after which the main UI is told
 * the unlocked id and reloads the menu.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class SongUI : EnhancedScrollerCellView
{
    public Text indexTxt;
    public Text indexTxtLock;
    public Text songNameTxt;
    public Text singerTxt;
    public Text guildText;
    public GameObject[] Stars;
    public TabHeader favoriteStar;

    public GameObject playButton;

    public GameObject unlockButton;
    public GameObject unlockByCoinButton;

    public GameObject objLock;
    public GameObject objLockOverlay;
    public GameObject objOpen;
    public GameObject objState;
    public Text numAdsRemainText;
    public Text coinNeedToUnlockText;
    public Text stateText;

    public Image mainBackground;
    public Color[] backgroundColor;
    public Color[] headerColor;


    public string songID;
    public int totalNumAdsToUnlock;

    public Image avatar;

    /// <summary>
    /// Each time the cell is enabled, the stars are redrawn from the stored high-score stars for
    /// songID, overriding the star argument of an earlier SetInfo.
    /// </summary>
    private void OnEnable()
    {
        for (var i = 0; i < Stars.Length; i++)
        {
            Stars[i].SetActive(i < GameStatic.getHighScoreStar(songID));
        }
    }

    /// <summary>
    /// Rebinds a reused cell. The state badge is cleared at the end, so callers must set any badge
    /// after this call.
    /// </summary>
    public void SetInfo(string index, string songName, string singer, int star, string song_id, int numAdsRemain,
        bool isFavorite, bool isUnlock, int totalNumAdsToUnlock)
    {
        songID = song_id;
        indexTxt.text = index;
        indexTxtLock.text = index;
        songNameTxt.text = songName;
        singerTxt.text = singer;

        for (var i = 0; i < Stars.Length; i++)
        {
            Stars[i].SetActive(i < star);
        }

        favoriteStar.setActive(isFavorite);
        // Picks the locked or open layout; numAdsRemain only feeds the ad counter label in the
        // locked case.
        updateSongStatus(isUnlock, numAdsRemain);


        // Scales are reset to one so a reused cell shows its buttons at normal size whatever scale
        // earlier code left on them.
        playButton.transform.localScale = Vector3.one;
        unlockButton.transform.localScale = Vector3.one;
        unlockByCoinButton.transform.localScale = Vector3.one;

        this.totalNumAdsToUnlock = totalNumAdsToUnlock;

        setSongState(string.Empty);
    }

    /// <summary>
    /// Only the three known keys show a badge; any other value hides it.
    /// </summary>
    public void setSongState(string state)
    {
        switch (state)
        {
            case "new_song":
                objState.SetActive(true);
                stateText.text = "New";
                break;

            case "just_unlock":
                objState.SetActive(true);
                stateText.text = "Just\nUnlock";
                break;

            case "most_play":
                objState.SetActive(true);
                stateText.text = "Most\nPlay";
                break;

            default:
                objState.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Unlike SetInfo, this touches only the id, name, singer and avatar. The singer text and
    /// avatar are optional references and are skipped when not assigned.
    /// </summary>
    public void updateInfo(Song song)
    {
        songID = song.id;

        songNameTxt.text = song.songName;
        if (singerTxt != null)
        {
            singerTxt.text = song.singer;
        }

        if (avatar != null)
        {
            avatar.sprite = SongDiscAvatar.ins.getAvatar(songID);
        }
    }

    public void Play()
    {
        if (GameStatic.ins.hasSongData(songID))
        {
            GameStatic.ins.mainUI.loadNewGame(songID,true);
            GameSounds.ins.playButtonClick();
        }
        else
        {
            GameSounds.ins.playButtonClick();
            Debug.Log("Downloading song...");
            // The row may show another song by the time the download ends.
            string id = songID;
            GSM.RQGetNewSongData(id, result =>
            {
                if (result)
                {
                    GameStatic.ins.mainUI.loadNewGame(id,true);
                }
                else
                {
                    ToastManager.showToast("Download fail, please check your network and try again!", false);
                }
            });
        }
    }

    public void Preview()
    {
        if (GameStatic.ins.hasSongData(songID))
        {
            GameStatic.ins.mainUI.loadNewGameForPreviewMode(songID);
            GameSounds.ins.playButtonClick();
        }
        else
        {
            GameSounds.ins.playButtonClick();
            Debug.Log("Downloading song...");
            // The row may show another song by the time the download ends.
            string id = songID;
            GSM.RQGetNewSongData(id, result =>
            {
                if (result)
                {
                    GameStatic.ins.mainUI.loadNewGameForPreviewMode(id);
                }
                else
                {
                    ToastManager.showToast("Download fail, please check your network and try again!", false);
                }
            });
        }
    }

    /// <summary>
    /// Downloads the data without starting the game and reports the outcome in a toast.
    /// </summary>
    public void DownloadSong()
    {
        GSM.RQGetNewSongData(songID, result =>
        {
            if (result)
            {
                ToastManager.showToast("Download Success", false);
            }
            else
            {
                ToastManager.showToast("Download Fail, try again!", false);
            }
        });
    }

    /// <summary>
    /// The new state is the opposite of what GameStatic stores, not of the icon, and is saved as 1
    /// for favorite and 0 otherwise.
    /// </summary>
    public void toggleLikeSong()
    {
        var oldState = GameStatic.ins.isFavoriteSong(songID);
        favoriteStar.setActive(!oldState);
        GameStatic.ins.setFavoriteSong(songID, oldState ? 0 : 1);
        GameSounds.ins.playButtonClick();

        if (!oldState)
        {
            ToastManager.showToast("Add to favorite success!", false);
        }
        else
        {
            ToastManager.showToast("Remove from favorite!", false);
        }
    }

    public void viewAdsToUnlock()
    {
        // With AUTO_PLAY set, an ad view is counted without showing an ad; the steps match the
        // rewarded-ad callback below.
        if (GameConfig.AUTO_PLAY)
        {
            // The stored count rises by one and the remainder is checked. With totalNumAdsToUnlock
            // 3 and 2 already stored, numOldAds is 3 and numAdsRemain is 0, so the song unlocks.
            // With 1 stored, 1 ad remains and the song is loaded with false as the second
            // argument.
            var numOldAds = GameStatic.ins.getNumberAdsOfSong(songID) + 1;
            GameStatic.ins.setNumberAdsOfSong(songID, numOldAds);
            var numAdsRemain = totalNumAdsToUnlock - numOldAds;
            if (numAdsRemain <= 0)
            {
                // Unlocking saves the status, records the song as last unlocked and recounts. The
                // main UI then gets the id before it checks for the unlock notice and reloads the
                // menu.
                GameStatic.ins.setSongStatus(songID, 1);
                GameStatic.ins.setLastSongsUnlock(songID);
                GameStatic.ins.countTotalNumberSongUnlock();
                updateSongStatus(true, numAdsRemain);

                GameStatic.ins.mainUI.unlockSongID = songID;
                GameStatic.ins.mainUI.checkAndShowUnlockSong();
                GameStatic.ins.mainUI.reloadMainMenu();
            }
            else
            {
                updateSongStatus(false, numAdsRemain);
                if (GameStatic.ins.hasSongData(songID))
                {
                    GameStatic.ins.mainUI.loadNewGame(songID,false);
                }
                else
                {
                    string id = songID;
                    GSM.RQGetNewSongData(id, result =>
                    {
                        if (result)
                        {
                            GameStatic.ins.mainUI.loadNewGame(id,false);
                        }
                        else
                        {
                            ToastManager.showToast("Download fail, please check your network and try again!", false);
                        }
                    });
                }
            }
        }
        else
        {
            AdsManager.ins.ShowRewardedAd(() =>
            {
                var numOldAds = GameStatic.ins.getNumberAdsOfSong(songID) + 1;
                GameStatic.ins.setNumberAdsOfSong(songID, numOldAds);
                var numAdsRemain = totalNumAdsToUnlock - numOldAds;
                if (numAdsRemain <= 0)
                {
                    GameStatic.ins.setSongStatus(songID, 1);
                    GameStatic.ins.setLastSongsUnlock(songID);
                    GameStatic.ins.countTotalNumberSongUnlock();
                    updateSongStatus(true, numAdsRemain);

                    GameStatic.ins.mainUI.unlockSongID = songID;
                    GameStatic.ins.mainUI.checkAndShowUnlockSong();
                    GameStatic.ins.mainUI.reloadMainMenu();
                }
                else
                {
                    updateSongStatus(false, numAdsRemain);
                    if (GameStatic.ins.hasSongData(songID))
                    {
                        GameStatic.ins.mainUI.loadNewGame(songID,false);
                    }
                    else
                    {
                        string id = songID;
                        GSM.RQGetNewSongData(id, result =>
                        {
                            if (result)
                            {
                                GameStatic.ins.mainUI.loadNewGame(id,false);
                            }
                            else
                            {
                                ToastManager.showToast("Download fail, please check your network and try again!",
                                    false);
                            }
                        });
                    }
                }
            }, () =>
            {
                // The failure callback counts nothing; only the toast appears.
                ToastManager.showToast("No ads or internet avaiable now! Please try later!", false);
            });
        }
    }

    public void unlockByCoin()
    {
        // The price is GameConfig.NUMBER_COIN_UNLOCK_PER_SONG; with fewer coins, nothing changes
        // but the toast.
        if (GameStatic.ins.getPlayerCoin() < GameConfig.NUMBER_COIN_UNLOCK_PER_SONG)
        {
            ToastManager.showToast("Not enough coin to unlock this song!", false);
        }
        else
        {
            var newCoin = GameStatic.ins.getPlayerCoin() - GameConfig.NUMBER_COIN_UNLOCK_PER_SONG;
            // The displayed coin total is updated before the stored one.
            GameStatic.ins.mainUI.updatePlayerCoin(newCoin);
            GameStatic.ins.setPlayerCoin(newCoin);

            GameStatic.ins.setSongStatus(songID, 1);
            GameStatic.ins.setLastSongsUnlock(songID);
            GameStatic.ins.countTotalNumberSongUnlock();
            // Passing 0 ads is harmless here because the unlocked layout ignores the count.
            updateSongStatus(true, 0);

            GameStatic.ins.mainUI.unlockSongID = songID;
            GameStatic.ins.mainUI.checkAndShowUnlockSong();
            GameStatic.ins.mainUI.reloadMainMenu();
        }
    }


    /// <summary>
    /// In the locked layout exactly one unlock button shows: the ad button when coins are below the
    /// unlock price, the coin button otherwise. backgroundColor needs at least two entries, index 0
    /// for locked and index 1 for open.
    /// </summary>
    private void updateSongStatus(bool isUnlock, int numAds)
    {
        if (!isUnlock)
        {
            //lock status
            playButton.SetActive(false);
            if (GameStatic.ins.getPlayerCoin() < GameConfig.NUMBER_COIN_UNLOCK_PER_SONG)
            {
                unlockButton.SetActive(true);
                unlockByCoinButton.SetActive(false);
            }
            else
            {
                unlockButton.SetActive(false);
                unlockByCoinButton.SetActive(true);
            }

            objLock.SetActive(true);
            objLockOverlay.SetActive(true);
            objOpen.SetActive(false);
            numAdsRemainText.text = "x" + numAds;
            coinNeedToUnlockText.text = string.Empty + GameConfig.NUMBER_COIN_UNLOCK_PER_SONG;

            mainBackground.color = backgroundColor[0];
            guildText.text = string.Empty;
        }
        else
        {
            //unlock
            playButton.SetActive(true);
            unlockButton.SetActive(false);
            unlockByCoinButton.SetActive(false);
            objLock.SetActive(false);
            objLockOverlay.SetActive(false);
            objOpen.SetActive(true);

            mainBackground.color = backgroundColor[1];
            guildText.text = "Best score: " + GameStatic.getHighScore(songID);
        }
    }
}
