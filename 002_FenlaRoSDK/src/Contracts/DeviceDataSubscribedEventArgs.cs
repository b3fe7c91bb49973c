/*
 * Event arguments naming the device id whose data subscription is reported; the id is read-only
 * after construction.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class DeviceDataSubscribedEventArgs : EventArgs
	{
		public DeviceDataSubscribedEventArgs (string deviceId)
		{
			DeviceId = deviceId;
		}

		public string DeviceId { get; private set; }
	}
}
