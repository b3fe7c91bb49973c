/*
 * Data contract that bundles a device record, an untyped data payload and an interface
 * description, under the keys user_device, data and introspect.
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Contracts
{
	[DataContract]
	public class DeviceDataCarrier
	{
		[DataMember (Name = "user_device")] public DeviceCarrier Device { get; set; }

		[DataMember (Name = "data")] public object Data { get; set; }

		[DataMember (Name = "introspect")] public DeviceInterfaceCarrier Introspect { get; set; }
	}
}
