using System;
using System.Globalization;
using NControl.Mvvm;
using SmartHeater.Models.WeekPrograms;

namespace SmartHeater
{
	/// <summary>
	/// One switch point of a day program while it is edited: Time as a TimeSpan for a time picker,
	/// Temperature in degrees. ToModel writes the time back as "HH:mm".
	/// </summary>
	public class DayEntryModel : BaseModel
	{
		public DayEntryModel(DayProgramEntry entry)
		{
			Time = TimeSpan.Parse(entry.Time, CultureInfo.InvariantCulture);
			Temperature = entry.Temperature;
		}

		public DayProgramEntry ToModel()
		{
			return new DayProgramEntry(Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture), Temperature);
		}

		public TimeSpan Time
		{
			get { return GetValue<TimeSpan>(); }
			set { SetValue(value); }
		}

		public double Temperature
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}
	}
}
