using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	/// <summary>
	/// A place (a group without parent) as the views show it.
	/// </summary>
	public class PlaceInfoModel : BaseInfoModel
	{
		public PlaceInfoModel(BrasaviaGroupModel place)
		{
			if (place != null)
			{
				UpdateFromModel(place);
			}
		}

		/// <summary>
		/// A missing program name becomes empty, so the name can be compared without a null check.
		/// </summary>
		public void UpdateFromModel(BrasaviaGroupModel place)
		{
			Id = place.Id;
			GroupId = place.GroupId;
			Name = place.Name;
			AverageTemperature = place.AverageTemperature;
			CurrentWeekProgramId = place.SelectedWeekProgramId;
			CurrentWeekProgramName = place.SelectedWeekProgramName ?? string.Empty;
			NumberOfRooms = place.NumberOfRooms;
			NumberOfHeaters = place.NumberOfHeaters;
			AgreedMode = AgreeOn(place.Modes);
		}

		public GroupModel ToModel()
		{
			return new GroupModel
			{
				Id = GroupId.ToString(),
				GroupId = GroupId.GetValueOrDefault(),
				GroupName = Name,
				ParentId = null
			};
		}

		public double? AverageTemperature
		{
			get { return GetValue<double?>(); }
			set { SetValue(value); }
		}

		public int NumberOfRooms
		{
			get { return GetValue<int>(); }
			set { SetValue(value); }
		}

		public int NumberOfHeaters
		{
			get { return GetValue<int>(); }
			set { SetValue(value); }
		}

		public HeaterMode AgreedMode
		{
			get { return GetValue<HeaterMode>(); }
			set { SetValue(value); }
		}
	}
}
