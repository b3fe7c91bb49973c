/*
 * Event arguments that carry a BrasaviaGroupModel as House; the constructor stores it without
 * checks.
 */
using System;

namespace SmartHeater
{
	public class HouseUpdatedEventArgs : EventArgs
	{
		public BrasaviaGroupModel House { get; private set; }

		public HouseUpdatedEventArgs(BrasaviaGroupModel house)
		{
			this.House = house;
		}
	}
}
