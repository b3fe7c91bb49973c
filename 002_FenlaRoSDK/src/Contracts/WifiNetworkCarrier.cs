/*
 * Plain mutable holder for a Wi-Fi network's SSID and BSSID and a host address.
 */
namespace FenlaRo.SDK.Contracts
{
	public class WifiNetworkCarrier
	{
		public string NetworkSSID { get; set; }
		public string NetworkBSSID { get; set; }
		public string HostAddress { get; set; }
	}
}
