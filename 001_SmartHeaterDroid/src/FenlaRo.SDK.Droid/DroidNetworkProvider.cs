/*
 * Reports reachability from the active network that Android's ConnectivityManager gives. It
 * describes the joined Wi-Fi from WifiManager's connection info. Both managers are looked up from
 * the application context on every call, so nothing is kept between calls.
 */
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Droid
{
    /// <summary>Reachability and the current Wi-Fi network, from Android's connectivity and Wi-Fi managers.</summary>
    public class DroidNetworkProvider : INetworkProvider, IReachabilityProvider
    {
        static Context Context => Android.App.Application.Context;

        static NetworkInfo ActiveNetwork => ((ConnectivityManager)Context.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;

        /// <summary>
        /// With no active network the comparison with true gives false instead of throwing.
        /// </summary>
        public bool GetIsInternetAvailable() => ActiveNetwork?.IsConnected == true;

        public bool GetIsOnCellularNetwork() => ActiveNetwork is NetworkInfo network && network.IsConnected && network.Type == ConnectivityType.Mobile;

        public bool SupportsReadingNetworkList() => false;

        public Task<WifiNetworkCarrier> GetCurrentWifiNetwork()
        {
            var info = ((WifiManager)Context.GetSystemService(Context.WifiService)).ConnectionInfo;
            // SSID loses its surrounding quotes, so "Home" becomes Home. The integer address is
            // split into bytes in machine order: on a little-endian device, 0x0101A8C0 gives bytes
            // C0 A8 01 01, which is 192.168.1.1.
            return Task.FromResult(new WifiNetworkCarrier
            {
                NetworkSSID = info.SSID.Trim('"'),
                NetworkBSSID = info.BSSID,
                HostAddress = new IPAddress(System.BitConverter.GetBytes(info.IpAddress)).ToString()
            });
        }
    }
}
