/*
 * Event arguments carrying the updated device models as a sequence that is stored by reference,
 * not copied.
 */
using System;
using System.Collections.Generic;

namespace FenlaRo.SDK.Contracts
{
	public class DevicesUpdatedEventArgs : EventArgs
	{
		public IEnumerable<DeviceModel> UpdatedDevices { get; private set; }

		public DevicesUpdatedEventArgs(IEnumerable<DeviceModel> updatedDevices)
		{
			UpdatedDevices = updatedDevices;
		}
	}
}
