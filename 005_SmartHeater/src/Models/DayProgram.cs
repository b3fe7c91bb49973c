using System.Collections.Generic;

namespace SmartHeater.Models.WeekPrograms
{
	/// <summary>
	/// A named day of switch points, in time order. Stored as JSON in ZoneDayProgram and sent to the
	/// heater inside a WeekProgram; the constructor's parameter names match the properties so that
	/// JSON reads back through it.
	/// </summary>
	public class DayProgram
	{
		public DayProgram(string name, List<DayProgramEntry> entries)
		{
			Name = name;
			Entries = entries ?? new List<DayProgramEntry>();
		}

		public string Name { get; set; }

		public List<DayProgramEntry> Entries { get; set; }
	}
}
