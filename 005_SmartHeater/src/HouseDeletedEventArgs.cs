/*
 * Event arguments that expose one BrasaviaGroupModel as House, which only the constructor assigns.
 */
using System;

namespace SmartHeater
{
	public class HouseDeletedEventArgs : EventArgs
	{
		public BrasaviaGroupModel House { get; private set; }

		public HouseDeletedEventArgs(BrasaviaGroupModel house)
		{
			this.House = house;
		}
	}
}
