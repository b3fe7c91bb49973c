using System.Collections.Generic;
using System.Linq;

namespace SmartHeater.Models.WeekPrograms
{
	/// <summary>
	/// The week program as the heater takes it (its WeekProgram property holds this as JSON): one day
	/// program per weekday, Monday first.
	/// </summary>
	public class WeekProgram
	{
		public WeekProgram(string id, string name, IEnumerable<DayProgram> days)
		{
			Id = id;
			Name = name;
			Days = days?.ToList() ?? new List<DayProgram>();
		}

		public string Id { get; set; }

		public string Name { get; set; }

		public List<DayProgram> Days { get; set; }
	}
}
