/*
 * Event arguments that expose a BrasaviaGroupModel as Zone, the same model type that House uses.
 */
using System;

namespace SmartHeater
{
	public class ZoneDeletedEventArgs : EventArgs
	{
		public BrasaviaGroupModel Zone { get; private set; }

		public ZoneDeletedEventArgs(BrasaviaGroupModel zone)
		{
			this.Zone = zone;
		}
	}
}
