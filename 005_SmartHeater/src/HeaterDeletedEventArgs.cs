/*
 * Event arguments that carry one HeaterModel, which only the constructor sets.
 */
using System;

namespace SmartHeater
{
	public class HeaterDeletedEventArgs : EventArgs
	{
		public HeaterModel Heater { get; private set; }

		public HeaterDeletedEventArgs(HeaterModel heater)
		{
			this.Heater = heater;
		}
	}
}
