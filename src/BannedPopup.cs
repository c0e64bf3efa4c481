/*
 * Shows a banned-account popup whose message and support link come from the server config keys
 * banned_message and cs_url. Each value falls back to a built-in default when the config is null
 * or lacks the key. Awake publishes the instance through ins, and the button opens whatever link
 * was stored.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public class BannedPopup : MonoBehaviour
{
    public static BannedPopup ins;

    public GameObject container;
    public Text messageTxt;
    public string url;

    private void Awake()
    {
        ins = this;
    }

    public void showBannedAccountPopup(GSRequestData CONFIG)
    {
        messageTxt.text = CONFIG != null && CONFIG.ContainsKey("banned_message")
            ? CONFIG.GetString("banned_message")
            : "Your account is banned because some actions violate our policy. If you have questions, please contact our!";
        url = CONFIG != null && CONFIG.ContainsKey("cs_url")
            ? CONFIG.GetString("cs_url")
            : "https://support.example/help";

        showPopup();
    }

    public void onClick()
    {
        Application.OpenURL(url);
    }

    public void onClickClose()
    {
    }

    public void showPopup()
    {
        container.SetActive(true);
    }

    public void hidePopup()
    {
        container.SetActive(false);
    }
}
