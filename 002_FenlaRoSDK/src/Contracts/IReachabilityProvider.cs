namespace FenlaRo.SDK.Contracts
{
	/// <summary>
	/// INetworkService declares these same two checks, plus network-list and current Wi-Fi queries.
	/// </summary>
	public interface IReachabilityProvider
    {
        /// <summary>
        /// Determines if Internet is available without the need for Ping.
        /// </summary>
        /// <returns><c>true</c>, if internet available was gotten, <c>false</c> otherwise.</returns>
        bool GetIsInternetAvailable();

        /// <summary>
        /// Gets a value indicating if its on cellular network.
        /// </summary>
        /// <returns><c>true</c>, if cellular network was gotten, <c>false</c> otherwise.</returns>
        bool GetIsOnCellularNetwork();
    }
}
