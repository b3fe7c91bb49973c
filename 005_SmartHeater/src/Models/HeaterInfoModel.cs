using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	/// <summary>
	/// A heater as the views show it. Made without a stored heater (null), it carries only what the
	/// caller sets, such as the GroupId a heater about to be linked up goes to.
	/// </summary>
	public class HeaterInfoModel : BaseInfoModel
	{
		HeaterModel _heater;

		public HeaterInfoModel(HeaterModel heater)
		{
			if (heater != null)
			{
				UpdateFromModel(heater);
			}
		}

		public void UpdateFromModel(HeaterModel heater)
		{
			_heater = heater;

			Id = heater.Id;
			UserDeviceId = heater.UserDeviceId;
			Name = heater.Name;
			GroupId = heater.ParentId;
			HeaterMode = heater.Mode;
			CurrentTemperature = heater.CurrentTemperature;
			TargetTemperature = heater.TargetTemperature;
			ChildLock = heater.ChildLock;
			CurrentWeekProgramId = heater.CurrentWeekProgramId;
			CurrentWeekProgramName = heater.CurrentWeekProgramName;
		}

		/// <summary>
		/// The cloud device of this heater, with the Name and GroupId shown here.
		/// </summary>
		public DeviceModel ToModel()
		{
			var device = _heater != null ? _heater.ToDeviceModel() : new DeviceModel();
			device.Id = Id;
			device.UserDeviceId = UserDeviceId;
			device.Name = Name;
			device.GroupId = GroupId;
			return device;
		}

		public int UserDeviceId
		{
			get { return GetValue<int>(); }
			set { SetValue(value); }
		}

		public HeaterMode HeaterMode
		{
			get { return GetValue<HeaterMode>(); }
			set { SetValue(value); }
		}

		public double? CurrentTemperature
		{
			get { return GetValue<double?>(); }
			set { SetValue(value); }
		}

		public double TargetTemperature
		{
			get { return GetValue<double>(); }
			set { SetValue(value); }
		}

		public bool ChildLock
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}
	}
}
