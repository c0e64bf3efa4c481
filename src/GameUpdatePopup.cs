/*
 * Compares the app version in server config with GameConfig.GAME_VERSION_NUM and shows an update
 * popup when they differ. It scans app_version_info for this app's entry and takes that entry's
 * url and message. When these are missing it falls back to GameConfig.GAME_URL and a default text,
 * and the button opens the stored url.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public class GameUpdatePopup : MonoBehaviour
{
    public static GameUpdatePopup ins;

    public GameObject container;
    public Text messageTxt;
    public string url;

    private void Awake()
    {
        ins = this;
    }

    public void checkAndShowUpdatePopup(GSRequestData CONFIG)
    {
        if (CONFIG != null && CONFIG.ContainsKey("app_version_info"))
        {
            var versionList = CONFIG.GetGSDataList("app_version_info");

            // Only the first entry with this app's id is used; break ends the scan whether or not
            // the popup opened.
            foreach (var version in versionList)
            {
                var appId = version.GetString("app_id");

                if (appId.Equals("com.example.pianotiles.app"))
                {

                    // GetInt returns a nullable int here, so .Value throws if the entry holds no
                    // app_version.
                    var appVersionInt = version.GetInt("app_version").Value;

                    // Any mismatch triggers the popup, including a server number lower than the
                    // build's.
                    if (appVersionInt != GameConfig.GAME_VERSION_NUM)
                    {
                        url = version.ContainsKey("url") ? version.GetString("url") : GameConfig.GAME_URL;
                        messageTxt.text = version.ContainsKey("message")
                            ? version.GetString("message")
                            : "New version is available in store, please update to continue play now!";
                        
                        showPopup();
                    }
                    
                    break;
                }
            }
        }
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
