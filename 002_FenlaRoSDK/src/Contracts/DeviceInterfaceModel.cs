/*
 * Repository record describing a device interface by name and a secure flag, linked to its device
 * through the Indexed UserDeviceId.
 */
namespace FenlaRo.SDK.Contracts
{
	public class DeviceInterfaceModel : RepositoryModel
	{
		public DeviceInterfaceModel()
		{
		}

		public string Name {
			get;
			set;
		}

		public bool IsSecure {
			get;
			set;
		}

		[Indexed]
		public int UserDeviceId {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[DeviceInterfaceModel: Name={0}, IsSecure={1}, UserDeviceId={2}]", Name, IsSecure, UserDeviceId);
		}
	}
}
