using SimpleJSON;
using UnityEngine;

// Keeps the server's cross-promo ads and hands out one not clicked yet.
public class AdsPopup : MonoBehaviour
{
    private const string CACHE_ADS = "cache_ads";

    public void cacheAds(JSONArray ads)
    {
        PlayerPrefs.SetString(CACHE_ADS, ads.ToString());
    }

    public JSONClass getAds()
    {
        foreach (JSONNode ad in JSON.Parse(PlayerPrefs.GetString(CACHE_ADS, "[]")).AsArray)
        {
            if (GameStatic.getClickAdsID(ad["id"].AsInt) == 0)
                return ad.AsObject;
        }
        return null;
    }
}
