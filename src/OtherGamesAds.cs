/*
 * Scroller cell for a cross-promotion entry. setInfo fills name, description, url and id from a
 * JSON object. onClickDownload plays a note, logs and records the click for that id, then opens
 * the url.
 */
using SimpleJSON;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class OtherGamesAds : EnhancedScrollerCellView
{
    public Text nameAds;
    public Text desAds;
    public string url;
    public int ads_id;

    void Start()
    {
    
    }

    void Update()
    {
    }

    public void onClickDownload()
    {
        GameStatic.ins.bgMusicController.playNextNote();
        GSM.logAds(ads_id, "click");
        GameStatic.setClickAdsID(ads_id, 1);

        Application.OpenURL(url);
    }

    public void setInfo(JSONClass ads)
    {
        ads_id = ads["id"].AsInt;
        // A missing name or description shows as empty text.
        nameAds.text = ads["name"] == null ? string.Empty : (string) ads["name"];
        desAds.text = ads["description"] == null ? string.Empty : (string) ads["description"];

        url = ads["url"] == null ? string.Empty : (string) ads["url"];
    }
}
