/*
 * Progress values raised through StateChanged; Unknown is the zero value.
 */
namespace LinkUp.SDK.Xamarin
{
	public enum LinkUpState
	{
		Unknown,		
		StartingClearDevice,
		SendingWifiCredentials,
		DeviceConnectedToAP,
		DeviceTurnedOffAP,
		DeviceSentConfiguration
	}
}
