/*
 * Wraps a platform provider, forwarding device linking, discovery and cancellation to it and
 * re-raising its state changes through this class's own event. The only logic added is choosing
 * the SSL mode from an SSID before linking.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace LinkUp.SDK.Xamarin
{
	public class LinkUpService : ILinkUpService
	{
		private const string UnsecureFenlaRoSSIDPrefix = "_s";

		private readonly ILinkUpProvider _linkUpProvider;

		public event EventHandler<LinkUpState> StateChanged;

		public LinkUpService(ILinkUpProvider linkUpProvider)
		{
			_linkUpProvider = linkUpProvider;
			_linkUpProvider.StateChanged += LinkUpStateChanged;
		}

		public LinkUpSSLType GetSSLTypeFromCurrentWifiNetworkSSID(string deviceSSID)
		{
			// Matches "_s" anywhere in the lowercased name, not only at the start, so "Dev_S12"
			// gives Disabled.
			return deviceSSID.ToLowerInvariant().Contains(UnsecureFenlaRoSSIDPrefix)
				? LinkUpSSLType.Disabled
				: LinkUpSSLType.Enabled;
		}

		public Task<string>
		LinkUpDeviceAsync(string deviceToken, string wifiSSID, string wifiSSIDPassword, string deviceSSID = null, bool isNew = true)
		{
			// A null or empty deviceSSID falls back to the phone's current network, yet the
			// original value is still passed on.
			var linkUpSSLType = GetSSLTypeFromCurrentWifiNetworkSSID(string.IsNullOrEmpty(deviceSSID) ? _linkUpProvider.GetCurrentWifiNetworkSSID() : deviceSSID);
			return _linkUpProvider.LinkUpDeviceAsync(deviceToken, wifiSSID, wifiSSIDPassword, linkUpSSLType, deviceSSID, isNew);
		}

		public Task<IEnumerable<string>>
		GetAvailableDevicesAsync(string prefix)
		{
			return _linkUpProvider.GetAvailableDevicesAsync(prefix);
		}

		public Task CancelLinkUpAsync()
		{
			return _linkUpProvider.CancelLinkUpAsync();
		}

		private void LinkUpStateChanged(object sender, LinkUpState state)
		{
			// Keeps the provider's sender rather than substituting this service.
			StateChanged?.Invoke(sender, state);
		}
	}
}
