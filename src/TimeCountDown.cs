/*
 * Counts down each frame from StartRun's seconds, showing whole seconds rounded up, and calls
 * done(true) once when it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCountDown : MonoBehaviour
{
    public Text text;
    private float timeLeft;
    private bool running;
    private System.Action<bool> done;

    public void StartRun(float seconds, System.Action<bool> done)
    {
        timeLeft = seconds;
        this.done = done;
        running = true;
        text.text = Mathf.CeilToInt(timeLeft) + "";
    }

    void Update()
    {
        if (!running)
            return;
        timeLeft = Mathf.Max(0, timeLeft - Time.deltaTime);
        // Rounding up means 2.3 seconds left shows "3", and "0" appears only at the end.
        text.text = Mathf.CeilToInt(timeLeft) + "";
        if (timeLeft <= 0)
        {
            running = false;
            done(true);
        }
    }
}
