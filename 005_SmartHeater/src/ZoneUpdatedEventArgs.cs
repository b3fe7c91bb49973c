/*
 * Event arguments that carry a BrasaviaGroupModel as Zone, assigned once in the constructor
 * without checks.
 */
using System;

namespace SmartHeater
{
	public class ZoneUpdatedEventArgs : EventArgs
	{
		public BrasaviaGroupModel Zone { get; private set; }

		public ZoneUpdatedEventArgs(BrasaviaGroupModel zone)
		{
			this.Zone = zone;
		}
	}
}
