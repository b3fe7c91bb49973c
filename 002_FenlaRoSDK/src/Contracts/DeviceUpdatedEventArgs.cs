/*
 * Event arguments for a changed device: the device model, one property singled out as the default,
 * and a sequence of its properties.
 */
using System;
using System.Collections.Generic;

namespace FenlaRo.SDK.Contracts
{
	public class DeviceUpdatedEventArgs : EventArgs
	{
		public DeviceModel Device { get; private set; }

		public DevicePropertyModel DefaultProperty { get; private set; }

		public IEnumerable<DevicePropertyModel> Properties { get; private set; }

		public DeviceUpdatedEventArgs(DeviceModel model, DevicePropertyModel defaultProperty, IEnumerable<DevicePropertyModel> properties)
		{
			Device = model;
			DefaultProperty = defaultProperty;
			// The sequence is kept by reference and not enumerated, so readers see whatever the
			// source yields when they read it.
			Properties = properties;
		}
	}
}
