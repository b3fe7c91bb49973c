/*
 * Repository record for one method of a device interface, linked to its interface by the Indexed
 * InterfaceId; ToString leaves InterfaceName out.
 */
namespace FenlaRo.SDK.Contracts
{
	public class DeviceInterfaceMethodModel : RepositoryModel
	{
		[Indexed]
		public string InterfaceId {
			get;
			set;
		}

		public string InterfaceName {
			get;
			set;
		}

		public string MethodName {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[DeviceInterfaceMethodModel: InterfaceId={0}, MethodName={1}]", InterfaceId, MethodName);
		}
	}
}
