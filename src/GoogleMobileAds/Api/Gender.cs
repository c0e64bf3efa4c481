namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Gender of the user.
	/// 
	/// A gender value can be specified and passed on the AdRequest, and ad networks may use it for
	/// targeting. If unspecified, the Unknown gender is used.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// The user's gender is unknown.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// A male user.
		/// </summary>
		Male = 1,

		/// <summary>
		/// A female user.
		/// </summary>
		Female = 2
	}
}
