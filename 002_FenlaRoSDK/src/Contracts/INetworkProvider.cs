using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Network provider.
    /// </summary>
    public interface INetworkProvider
    {
        /// <summary>
        /// Gets if it supports reading network list.
        /// </summary>
        /// <returns>True if it supports reading</returns>
        bool SupportsReadingNetworkList();

        /// <summary>
        /// Gets the current wifi network.
        /// </summary>
        /// <returns>The current wifi network.</returns>
        Task<WifiNetworkCarrier> GetCurrentWifiNetwork();
    }

    /// <summary>
    /// Network service.
    /// </summary>
    public interface INetworkService
    {
        /// <summary>
        /// Gets if it supports reading network list.
        /// </summary>
        /// <returns>True if it supports reading</returns>
        bool SupportsReadingNetworkList();

        /// <summary>
        /// Determines if is internet available.
        /// </summary>
        /// <returns><c>true</c>, if is internet available was gotten, <c>false</c> otherwise.</returns>
        bool GetIsInternetAvailable();

        /// <summary>
        /// Determines if is on cellular network.
        /// </summary>
        /// <returns><c>true</c>, if is on cellular network was gotten, <c>false</c> otherwise.</returns>
        bool GetIsOnCellularNetwork();

        /// <summary>
        /// Gets the current wifi network.
        /// </summary>
        /// <returns>The current wifi network.</returns>
        Task<WifiNetworkCarrier> GetCurrentWifiNetwork();
    }
}
