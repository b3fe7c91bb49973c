using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	/// <summary>
	/// A room (a group inside a place) as the views show it. PlaceId is the group's parent.
	/// </summary>
	public class RoomInfoModel : BaseInfoModel
	{
		public RoomInfoModel(BrasaviaGroupModel room)
		{
			if (room != null)
			{
				UpdateFromModel(room);
			}
		}

		/// <summary>
		/// A missing program name becomes empty, so the name can be compared without a null check.
		/// </summary>
		public void UpdateFromModel(BrasaviaGroupModel room)
		{
			Id = room.Id;
			GroupId = room.GroupId;
			PlaceId = room.ParentId;
			Name = room.Name;
			AverageTemperature = room.AverageTemperature;
			TargetTemperature = room.TargetTemperature;
			CurrentWeekProgramId = room.SelectedWeekProgramId;
			CurrentWeekProgramName = room.SelectedWeekProgramName ?? string.Empty;
			NumberOfHeaters = room.NumberOfHeaters;
			AgreedMode = AgreeOn(room.Modes);
		}

		public GroupModel ToModel()
		{
			return new GroupModel
			{
				Id = GroupId.ToString(),
				GroupId = GroupId.GetValueOrDefault(),
				GroupName = Name,
				ParentId = PlaceId
			};
		}

		public int? PlaceId
		{
			get { return GetValue<int?>(); }
			set { SetValue(value); }
		}

		public double? AverageTemperature
		{
			get { return GetValue<double?>(); }
			set { SetValue(value); }
		}

		public double TargetTemperature
		{
			get { return GetValue<double>(); }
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
