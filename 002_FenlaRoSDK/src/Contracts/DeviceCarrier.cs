/*
 * Data contract for a device record, where each DataMember Name fixes the serialized key; renaming
 * a C# property keeps the wire format, but editing a Name string changes it.
 */
using System;
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Contracts
{
	[DataContract]
	public class DeviceCarrier
	{
		[DataMember (Name = "userDeviceId")] public int UserDeviceId { get; set; }

		[DataMember (Name = "deviceUID")] public string DeviceUID { get; set; }

		[DataMember (Name = "productKey")] public string ProductKey { get; set; }

		[DataMember (Name = "userId")] public string UserId { get; set; }

		[DataMember (Name = "name")] public string Name { get; set; }

		[DataMember (Name = "token")] public string Token { get; set; }

		/// <summary>
		/// Nullable, so a missing or null lastUpdate becomes null rather than DateTime.MinValue.
		/// </summary>
		[DataMember (Name = "lastUpdate")] public DateTime? LastUpdate { get; set; }

		[DataMember (Name = "state")] public DeviceState State { get; set; }
	}
}
