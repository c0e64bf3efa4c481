/*
 * Shows a message in a text element and hides it after 2 seconds, or 3.5 for long messages, and
 * logs each message as well.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ToastManager : MonoBehaviour
{
    public static ToastManager ins;
    public Text toastText;
    private int shown;

    void Awake()
    {
        ins = this;
    }

    public static void showToast(string msg, bool isLong)
    {
        Debug.Log("Toast: " + msg);
        if (ins != null && ins.toastText != null)
        {
            ins.toastText.text = msg;
            ins.toastText.gameObject.SetActive(true);
            ins.StartCoroutine(ins.hideAfter(isLong ? 3.5f : 2f));
        }
    }

    private IEnumerator hideAfter(float time)
    {
        // Each toast takes a new number. When toasts overlap, the earlier timer finds a newer
        // number when it ends and leaves the text showing.
        int id = ++shown;
        yield return new WaitForSeconds(time);
        // Only the latest toast hides the text.
        if (id == shown)
            toastText.gameObject.SetActive(false);
    }
}
