/*
 * Holds a SmartLinkUpResult with an optional device MAC and address; only Result can change after
 * construction.
 */
namespace FenlaRo.SDK.Contracts
{
	public class SmartLinkUpResultCarrier
	{
		/// <summary>
		/// An omitted mac or address defaults to an empty string, not null.
		/// </summary>
		public SmartLinkUpResultCarrier(SmartLinkUpResult result, string mac = "", string address = "")
		{
			Result = result;
			DeviceMac = mac;
			DeviceAddress = address;
		}

		public SmartLinkUpResult Result { get; set; }

		public string DeviceMac { get; private set; }

		public string DeviceAddress { get; private set; }
	}
}
