/*
 * Plain holder pairing a sequence of groups with a sequence of devices; both start as null.
 */
using System.Collections.Generic;

namespace FenlaRo.SDK.Contracts
{
	public class NestDeviceGroup
	{
		public NestDeviceGroup()
		{
		}

		public IEnumerable<GroupModel> Groups { get; set; }

		public IEnumerable<DeviceModel> Devices { get; set; }
	}
}
