/*
 * Drives the end-of-run flow: a revival dialog with a draining timer bar and a star preview, then
 * a result screen with score, best score, stars, speed and an animated rank. showRevivalDialog
 * stores the run's values in fields that the parameterless showGameResult reads later. That read
 * happens either when the TimeCountDown finishes or when a rewarded ad fails; a successful ad
 * revives the game instead. One second after either result screen opens, the main UI checks
 * whether to show a song-unlock notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResult : MonoBehaviour
{
    private const float TIME_SHOW_STAR = 0.2f;
    private const float TIME_DELAY_STAR = 0.5f;

    public GameObject resultScreen;
    public Text songNameText;
    public Text currentScoreText;
    public Text highScoreText;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject newBestScore;
    public GameObject[] effectStar;

    public GameObject revivalDialog;
    public Image timeImage;
    public GameObject dialogStar1;
    public GameObject dialogStar2;
    public GameObject dialogStar3;
    public Text dialogCurrentScoreText;
    public Text dialogHighScoreText;
    public Text speedText;

    public NumberRunning rankTextRunning;
    public TimeCountDown timeRemainCountDown;
    private string songName;
    private int currentScore;
    private int highScore;
    private int numStar;
    private float timeRemain;
    private int lastRank;
    private int currentRank;
    private int totalRank;
    private float speed;
    private bool rateDrawn;
    /// <summary>
    /// Length of the revival countdown in seconds; it feeds both the fill bar in Update and the
    /// TimeCountDown, so both run over the same span.
    /// </summary>
    public int totalTimeRemain = 5;

    private string rankStr = string.Empty;

    void Update()
    {
        // The bar drains only while time remains, and hideRevivalDialog zeroes timeRemain to stop
        // it. With totalTimeRemain 5, after 2 seconds timeRemain is 3 and fillAmount is 3 / 5 =
        // 0.6.
        if (timeRemain > 0)
        {
            timeRemain -= Time.deltaTime;
            timeImage.fillAmount = timeRemain / totalTimeRemain;
        }
    }

    public void
        showRevivalDialog(string songName, int currentScore, int highScore, int numStar, float speed)
    {
        this.songName = songName;
        this.currentScore = currentScore;
        this.highScore = highScore;
        this.numStar = numStar;
        this.speed = speed;
        revivalDialog.SetActive(true);
        timeRemain = totalTimeRemain;
        timeImage.fillAmount = 1;

        dialogCurrentScoreText.text = string.Empty + currentScore;
        dialogHighScoreText.text = "Best score: " + highScore;
        dialogStar1.SetActive(numStar >= 1);
        dialogStar2.SetActive(numStar >= 2);
        dialogStar3.SetActive(numStar >= 3);

        // When the countdown ends, the dialog closes and the result screen opens from the stored
        // values.
        timeRemainCountDown.StartRun(totalTimeRemain, done => { hideRevivalDialog(); showGameResult(); });
    }

    public void hideRevivalDialog()
    {
        timeRemain = 0;
        revivalDialog.SetActive(false);
    }

    /// <summary>
    /// Uses the values stored by showRevivalDialog and the rank set by updateRankText; a rank
    /// set later restarts the count.
    /// </summary>
    public void showGameResult()
    {
        // The new-best badge compares against the highScore passed in, so it shows only when that
        // value is the best from before this run.
        newBestScore.SetActive(currentScore > highScore);
        songNameText.text = songName;
        currentScoreText.text = string.Empty + currentScore;
        highScoreText.text = "Best score: " + highScore;
        
        // The multiplier shown is a tenth of what CommonFunction.getFloat returns for speed with
        // argument 0.
        speedText.text = "x" + CommonFunction.getFloat(speed,0)/10f;
        // Clearing rateDrawn lets the rate prompt be considered again for this result.
        rateDrawn = false;
        runRank();

        showStar();
        resultScreen.SetActive(true);

        StartCoroutine(StartCoroutineFunction.playFunctionAfterTime(1f, () =>
        {
            GameStatic.ins.mainUI.checkAndShowUnlockSong();
        }));
    }

    /// <summary>
    /// Takes the values directly instead of through the revival dialog. Only numStar is stored,
    /// because showStar and the star check after the rank count need it; the other fields keep
    /// whatever earlier calls set. Stars and the screen appear here before the rank starts
    /// counting.
    /// </summary>
    public void showGameResult(string songName, int currentScore, int highScore, int numStar, float speed)
    {
        this.numStar = numStar;
        
        newBestScore.SetActive(currentScore > highScore);
        songNameText.text = songName;
        currentScoreText.text = string.Empty + currentScore;
        highScoreText.text = "Best score: " + highScore;
		showStar();
		resultScreen.SetActive(true);
        
        speedText.text = "x" + CommonFunction.getFloat(speed, 0) / 10f;
        rateDrawn = false;
        runRank();
        
        StartCoroutine(StartCoroutineFunction.playFunctionAfterTime(1f, () =>
        {
            GameStatic.ins.mainUI.checkAndShowUnlockSong();
         }));
    }

    public void hideGameResult()
    {
        resultScreen.SetActive(false);
    }

    public bool isShowRevivalDialog()
    {
        return revivalDialog.activeInHierarchy;
    }

    public bool isShowGameResult()
    {
        return resultScreen.activeInHierarchy;
    }

    public void showAdsRewardToRevival()
    {
        // A completed ad revives the run. If the ad can't play, the results open instead, but only
        // while the game is still over and the result screen isn't already up, so it doesn't open
        // twice.
        AdsManager.ins.ShowRewardedAd(() =>
        {
            GameStatic.ins.gameController.revival();
        }, () =>
        {
            if (GameStatic.ins.gameController.gameState == GameController.GAME_STATE.GAME_OVER &&
                !GameStatic.ins.mainUI.gameResult.isShowGameResult())
            {
                GameStatic.ins.mainUI.gameResult.hideRevivalDialog();
                GameStatic.ins.mainUI.gameResult.showGameResult();
            }
        });
    }

    public void updateRankText(int currentRank, int lastRank, int totalRank)
    {
        this.currentRank = currentRank;
        this.lastRank = lastRank;
        this.totalRank = totalRank;
        // A rank that arrives while the results show counts up again, to this run's rank.
        if (isShowGameResult())
            runRank();
    }

    /// <summary>
    /// The rank counts up from the last rank to the current one over 0.5 s; the rate prompt may
    /// follow, once per result, only for 2 stars or more.
    /// </summary>
    private void runRank()
    {
        rankTextRunning.setSuffix("/" + CommonFunction.getNumberDot(totalRank));
        rankTextRunning.startRun(lastRank, currentRank, 0.5f, () =>
        {
            if (numStar >= 2 && !rateDrawn)
            {
                GameStatic.ins.ratePopup.RandomShow();
            }
            rateDrawn = true;
        });
    }

    private void showStar()
    {
        // All stars are cleared first, so a lower count than last time leaves no old stars on.
        // With numStar 2, star1, star2 and the first two effects turn on. effectStar needs at
        // least three entries.
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);
        effectStar[0].SetActive(numStar >= 1);
        effectStar[1].SetActive(numStar >= 2);
        effectStar[2].SetActive(numStar >= 3);
        if (numStar >= 1)
            star1.SetActive(true);
        if (numStar >= 2)
            star2.SetActive(true);
        if (numStar >= 3)
            star3.SetActive(true);
    }
}
