using System.Collections.Generic;
using System.Linq;
using NControl.Mvvm;

namespace SmartHeater
{
	/// <summary>
	/// A week program as the lists show it. For a place, Id and PlaceWeekId are both the place
	/// program's id; for a room or heater, Id is its zone program's id and PlaceWeekId the place
	/// program that zone program follows. ZoneId is the group (or heater) the day programs belong
	/// to. DayEntries holds the seven day programs once loaded, and SelectedIndex the weekday being
	/// edited.
	/// </summary>
	public class WeekProgramInfoModel : BaseModel
	{
		public WeekProgramInfoModel(string placeWeekId, string name, bool canEdit, string id, string zoneId,
			IEnumerable<ZoneDayProgram> dayEntries = null)
		{
			PlaceWeekId = placeWeekId;
			Name = name;
			CanEdit = canEdit;
			Id = id;
			ZoneId = zoneId;
			DayEntries = dayEntries;
		}

		/// <summary>
		/// The zone program to store: this program's id, zone and place program, and the ids of its
		/// day programs in weekday order.
		/// </summary>
		public ZoneWeekProgram ToZoneWeekProgram()
		{
			return new ZoneWeekProgram
			{
				Id = Id,
				ZoneId = ZoneId,
				PlaceWeekProgramId = PlaceWeekId,
				DayPrograms = (DayEntries ?? Enumerable.Empty<ZoneDayProgram>()).Select(d => d?.Id).ToArray()
			};
		}

		public string Id
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string PlaceWeekId
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string ZoneId
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string Name
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public bool CanEdit
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool CanDelete
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public bool IsSelected
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		public IEnumerable<ZoneDayProgram> DayEntries
		{
			get { return GetValue<IEnumerable<ZoneDayProgram>>(); }
			set { SetValue(value); }
		}

		public int SelectedIndex
		{
			get { return GetValue<int>(); }
			set { SetValue(value); }
		}
	}
}
