/*
 * Repository record for one named property value of a device, tied to the device by the Indexed
 * UserDeviceId, with its interface name, writability, data type code and timestamp.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class DevicePropertyModel : RepositoryModel
	{
		public DevicePropertyModel ()
		{
		}

		[Indexed]
		public int UserDeviceId {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}

		public string Value {
			get;
			set;
		}

		public string InterfaceName {
			get;
			set;
		}

		public bool CanWrite {
			get;
			set;
		}

		public int DataType {
			get;
			set;
		}

		public DateTime Timestamp {
			get;
			set;
		}

		/// <summary>
		/// The flag is only stored here; nothing in this class sets or clears it.
		/// </summary>
		public bool IsWaitingForResponse {
			get;
			set;
		}
	}
}
