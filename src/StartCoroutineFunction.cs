/*
 * A coroutine that waits the given seconds of scaled time and then runs the action; the caller
 * must start it with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class StartCoroutineFunction
{
    public static IEnumerator playFunctionAfterTime(float time, System.Action f)
    {
        yield return new WaitForSeconds(time);
        f();
    }
}
