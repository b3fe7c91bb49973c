/*
 * SSL choice for linking; the provider's LinkUpDeviceAsync defaults to Enabled.
 */
namespace LinkUp.SDK.Xamarin
{
	public enum LinkUpSSLType
	{
		Disabled,
		Enabled
	}
}
