/*
 * Two ad client contracts: a loader that takes an AdRequest and raises a custom-native-template
 * loaded event or a failed event, and a loaded template whose assets are read by key.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{

	public interface IAdLoaderClient
	{
		event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		void LoadAd(AdRequest request);
	}

	public interface ICustomNativeTemplateClient
	{
		string GetTemplateId();

		byte[] GetImageByteArray(string key);

		List<string> GetAvailableAssetNames();

		string GetText(string key);

		void PerformClick(string assetName);

		void RecordImpression();
	}
}
