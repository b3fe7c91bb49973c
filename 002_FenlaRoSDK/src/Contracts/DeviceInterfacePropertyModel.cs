/*
 * Repository record for one property of a device interface, linked to its interface by the Indexed
 * InterfaceId.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class DeviceInterfacePropertyModel : RepositoryModel
	{
		public DeviceInterfacePropertyModel ()
		{
		}

		[Indexed]
		public string InterfaceId {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}

		/// <summary>
		/// Access type and type code are stored as raw ints; this file defines no meaning for their
		/// values.
		/// </summary>
		public int AccessType {
			get;
			set;
		}

		public int TypeCode {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[DeviceInterfacePropertyModel: InterfaceId={0}, Name={1}, AccessType={2}, TypeCode={3}]", InterfaceId, Name, AccessType, TypeCode);
		}
	}
}
