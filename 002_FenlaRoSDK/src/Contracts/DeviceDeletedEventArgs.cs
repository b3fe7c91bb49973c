/*
 * Event arguments holding the DeviceModel that was deleted; it is set once, in the constructor.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class DeviceDeletedEventArgs : EventArgs
	{
		public DeviceModel Device { get; private set; }

		public DeviceDeletedEventArgs(DeviceModel model)
		{
			Device = model;
		}
	}
}
