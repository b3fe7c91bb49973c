/*
 * Event arguments that hold a HeaterModel; the constructor stores it without any null check.
 */
using System;

namespace SmartHeater
{
	public class HeaterUpdatedEventArgs : EventArgs
	{
		public HeaterModel Heater { get; private set; }

		public HeaterUpdatedEventArgs(HeaterModel heater)
		{
			this.Heater = heater;
		}
	}
}
