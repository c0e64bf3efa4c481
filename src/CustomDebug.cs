/*
 * Writes a message to the Unity console only when GameConfig.DEBUG is true.
 */
using UnityEngine;

public class CustomDebug
{
    public static void Log(object msg)
    {
        if (GameConfig.DEBUG)
            Debug.Log(msg);
    }
}
