/*
 * Data contract wrapping an untyped object array serialized under the key interfaces.
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Contracts
{
	[DataContract]
	public class DeviceInterfaceCarrier
	{
	    [DataMember(Name = "interfaces")] 
		public object[] Interfaces { get; set; }
	}
}
