/*
 * Keeps a count of game plays in PlayerPrefs, reading 0 when the key is unset. Each increase reads
 * the count, adds one and writes it back.
 */
using UnityEngine;

public class UserLocalData
{
    private const string NUMBER_TIME_PLAY_GAME = "number_time_play_game";

    public static int getNumberTimePlayGame()
    {
        return PlayerPrefs.GetInt(NUMBER_TIME_PLAY_GAME, 0);
    }

    public static void increaseNumberTimePlayGame()
    {
        PlayerPrefs.SetInt(NUMBER_TIME_PLAY_GAME, getNumberTimePlayGame() + 1);
    }
}
