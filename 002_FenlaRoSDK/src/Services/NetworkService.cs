/*
 * Exposes network state by forwarding each query to one of two injected providers. Wi-Fi details
 * and network-list support come from the network provider, while internet and cellular
 * reachability come from the reachability provider. The service keeps no state beyond those two
 * references, so every result is whatever the providers report at the time of the call.
 */
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace FenlaRo.SDK.Services
{
    public class NetworkService : INetworkService
    {
        #region variables

        private readonly INetworkProvider _networkProvider;
        private readonly IReachabilityProvider _reachabilityProvider;

        #endregion

        #region constructor

        public NetworkService(INetworkProvider networkProvider, IReachabilityProvider reachabilityProvider)
        {
            _networkProvider = networkProvider;
            _reachabilityProvider = reachabilityProvider;
        }

        #endregion

        #region INetworkService implementation

        public Task<WifiNetworkCarrier> GetCurrentWifiNetwork()
        {
            return _networkProvider.GetCurrentWifiNetwork();
        }

        public bool GetIsInternetAvailable()
        {
            return _reachabilityProvider.GetIsInternetAvailable();
        }

        public bool GetIsOnCellularNetwork()
        {
            return _reachabilityProvider.GetIsOnCellularNetwork();
        }

        public bool SupportsReadingNetworkList()
        {
            return _networkProvider.SupportsReadingNetworkList();
        }

        #endregion
    }
}
