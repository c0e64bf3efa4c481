namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Native ad type.
	/// </summary>
	public enum NativeAdType
	{
		/// <summary>
		/// A custom ad template.
		/// </summary>
		CustomTemplate
	}
}
