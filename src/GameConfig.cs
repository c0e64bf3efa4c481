/*
 * Holds game-wide settings as static fields and constants: debug flags, store and share text,
 * coin, revival and unlock amounts, star thresholds, UI colors and key lists. The static fields
 * are set once, in text order, when the class is first used. So fields built from others
 * (MAIN_GAME_ID, SHARE_TEXT and the derived colors) take the values present at that moment.
 */
using UnityEngine;

public class GameConfig
{
    #region Development
    public static bool DEBUG = false;
    public static bool AUTO_PLAY = false;
    #endregion

    public static string GAME_NAME = "Piano Tiles";
    /// <summary>
    /// Read during type initialization, so ListSongController.listSongIds must already hold at
    /// least one entry by then.
    /// </summary>
    public static string MAIN_GAME_ID = ListSongController.listSongIds[0];
    public static string MAIN_GAME_NAME = "Perfect";
    public const string CS_URL = "https://www.facebook.com/examplestudio/?ref=bookmarks";

    public static string GAME_URL = "https://play.google.com/store/apps/details?id=com.example.pianotiles";
    public const string APP_ID = "com.example.pianotiles";
    public static string DEV_URL = "https://play.google.com/store/apps/developer?id=Example+Studio";
    /// <summary>
    /// Built once from MAIN_GAME_NAME, so assigning MAIN_GAME_NAME later leaves this text
    /// unchanged.
    /// </summary>
    public static string SHARE_TEXT = "Come play this piano game : " + MAIN_GAME_NAME;
    public static string GAME_VERSION = "4.5";
    public static int GAME_VERSION_NUM = 25;
    public const int SONG_DATA_VERSION = 11;


    #region Mellaro custom setting
    public const int NUMBER_COIN_DEFAULT = 300;
    public const int NUMBER_COIN_PER_NOTE_BONUS = 1;

    public const int NUMBER_COIN_UNLOCK_PER_SONG = 100;
    public const int NUMBER_SONG_OFFLINE = 40;
    public const int NUMBER_SONG_LAST_UNLOCK = 3;

    public const int NUMBER_REVIVAL_TIME = 2;

    public const int NUMBER_TIME_PLAY_GAME_TO_LOGIN_GS = 1;//play bao nhieu bai thi login

    //SCORE RANGE FOR STAR
    public const int SCORE_STAR_1 = 10;
    public const int SCORE_STAR_2 = 20;
    public const int SCORE_STAR_3 = 1000;

    public const int request_time_out = 20000;

    public const int NUMBER_ADS_TO_UNLOCK_SONG = 3;
    //Number of ads to unlock a song for each time

    public static int[,] NUMBER_ADS_TO_UNLOCK_SONG_BY_SEGMENT =
    {
        {10,1},     //10 first
        {20,2},     //10 - 20
        {99999,3}     //20 - finish
    };

    public const int NUMBER_STAR_TO_UNLOCK_SONG = 2;

    /// <summary>
    /// Rows pair an upper bound with a count, in ascending order of bound, and the 99999 in the
    /// last row catches everything past the earlier bounds.
    /// </summary>
    public static int[,] NUMBER_STAR_TO_UNLOCK_SONG_BY_SEGMENT =
    {
        {10,1},     //10 first
        {99999,2},     //10 - finish
    };

    /// <summary>
    /// Each ratio scales a note count: for 80 notes the three thresholds come to 20, 40 and 80.
    /// </summary>
    public const float NUMBER_NOTE_STAR_1_RATIO = .25f;// (1/4) * NUMBER_NOTE
    public const float NUMBER_NOTE_STAR_2_RATIO = .5f;// (1/2) * NUMBER_NOTE
    public const float NUMBER_NOTE_STAR_3_RATIO = 1f;// * NUMBER_NOTE
    #endregion

    public static Color mainColor = new Color(58f / 255, 134f / 255, 238f / 255);
    public static Color disableColor = new Color(107f / 255, 107f / 255, 107f / 255);
    public static Vector3 brighterOffset = new Vector3(0f, 1f, 1f);
    public static Color buttonColor = Color.black;
    /// <summary>
    /// Computed once from mainColor by adding brighterOffset to each channel, so later changes to
    /// mainColor or brighterOffset do not reach this field or darkerColor.
    /// </summary>
    public static Color brighterColor = new Color(mainColor.r + brighterOffset.x, mainColor.g + brighterOffset.y, mainColor.b + brighterOffset.z);
    public static Color darkerColor = new Color(mainColor.r - brighterOffset.x, mainColor.g - brighterOffset.y, mainColor.b - brighterOffset.z);

    public static string[] LIST_KEYS = { "YOUR_API_KEY_1", "YOUR_API_KEY_2", "YOUR_API_KEY_3" };
    public static string[] LIST_SECRETS = { "YOUR_API_SECRET_1", "YOUR_API_SECRET_2", "YOUR_API_SECRET_3" };
}
