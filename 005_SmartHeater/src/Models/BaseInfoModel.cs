using System.Collections.Generic;
using System.Linq;
using NControl.Mvvm;

namespace SmartHeater
{
	/// <summary>
	/// What the views show of a place, a room or a heater. GroupId is the group's own id for a place
	/// or room and the heater's group for a heater.
	/// </summary>
	public abstract class BaseInfoModel : BaseModel
	{
		public string Id
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string Name
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public int? GroupId
		{
			get { return GetValue<int?>(); }
			set { SetValue(value); }
		}

		public string CurrentWeekProgramId
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		public string CurrentWeekProgramName
		{
			get { return GetValue<string>(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// The one mode a group's heaters agree on: none gives Unknown, any Waiting gives Waiting,
		/// a single mode gives that mode and differing modes give Overridden.
		/// </summary>
		protected static HeaterMode AgreeOn(IEnumerable<HeaterMode> modes)
		{
			var distinct = (modes ?? Enumerable.Empty<HeaterMode>()).Distinct().ToList();

			if (distinct.Count == 0)
				return HeaterMode.Unknown;
			if (distinct.Contains(HeaterMode.Waiting))
				return HeaterMode.Waiting;
			if (distinct.Count == 1)
				return distinct[0];
			return HeaterMode.Overridden;
		}
	}
}
