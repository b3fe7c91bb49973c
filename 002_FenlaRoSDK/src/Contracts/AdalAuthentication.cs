namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// The ADAL authentication information needed to authenticate with the FenlaRo BFF API.
    /// </summary>
    public static class AdalAuthentication 
    {
        /// <summary>
        /// Gets the authority.
        /// </summary>
        /// <value>The authority.</value>
        public const string Authority = "https://login.microsoftonline.com/fenlaro.onmicrosoft.com/";

        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        /// <value>The client identifier.</value>
        public const string ClientId = "00000000-0000-0000-0000-000000000000";
    }
}
