/// <summary>
/// Three notification permission states, with NotDetermined as the zero default.
/// </summary>
public enum OSNotificationPermission
{
	NotDetermined = 0,
	Denied = 1,
	Authorized = 2
}
