/*
 * Event arguments that pair a device uid with its updated data as a raw JSON string; both are
 * fixed at construction.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class DeviceDataUpdatedEventArgs : EventArgs
	{
		public DeviceDataUpdatedEventArgs(string uid, string jsonData)
		{
			Uid = uid;
			JsonData = jsonData;
		}

		public string Uid { get; private set; }

		public string JsonData { get; private set; }
	}
}
