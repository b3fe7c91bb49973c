namespace FenlaRo.SDK.Contracts
{
	/// <summary>
	/// WaitingForDevice is 0, so a default or unset value reads as waiting rather than OK.
	/// </summary>
	public enum DeviceState
    {
        /// <summary>
        /// The wifi device was added and it's waiting for first handshake.
        /// </summary>
        WaitingForDevice,
        /// <summary>
        /// This the normal state of a wifi device units for their data to be updated.
        /// </summary>
        OK,
        /// <summary>
        /// The physichal unit already have a token.
        /// </summary>
        DeviceAlreadyInUse,
        /// <summary>
        /// The product is not recognized or accesible to this user.
        /// </summary>
        InvalidProduct
    }
}
