using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	/// <summary>
	/// The app's stored record of one heater: the cloud device it is, the values its com.beha.heater
	/// interface reports, and the app's own state for it (mode, week program, notifications). Id is
	/// the device's UserDeviceId as text, as for DeviceModel; ParentId is the device's group.
	/// </summary>
	public class HeaterModel : RepositoryModel
	{
		public HeaterModel()
		{
		}

		public HeaterModel(DeviceModel device, IEnumerable<DevicePropertyModel> properties)
		{
			UpdateFromModel(device, properties);
		}

		#region Device

		public int UserDeviceId { get; set; }
		public string DeviceUID { get; set; }
		public string ProductKey { get; set; }
		public string UserId { get; set; }
		public string Token { get; set; }
		public string DefaultPropertyName { get; set; }
		public string Name { get; set; }
		public DeviceState State { get; set; }
		public DateTime LastUpdate { get; set; }
		public int? ParentId { get; set; }

		#endregion

		#region Heater values

		/// <summary>
		/// The heater's RoomTemperature; null until reported.
		/// </summary>
		public double? CurrentTemperature { get; set; }
		public double TargetTemperature { get; set; }
		public bool Heating { get; set; }
		public OperatingMode OperatingMode { get; set; }
		public bool ChildLock { get; set; }
		public bool WindowOpen { get; set; }
		public bool DefectiveSensor { get; set; }
		public int ReceptionStrength { get; set; }
		public int Battery { get; set; }
		public bool Reachable { get; set; }

		#endregion

		#region App state

		public HeaterMode Mode { get; set; }
		public string CurrentWeekProgramId { get; set; } = string.Empty;
		public string CurrentWeekProgramName { get; set; }
		public DateTimeOffset NotificationsEnabledUntil { get; set; }

		#endregion

		/// <summary>
		/// Takes the device's fields and every known heater property; a value that does not parse, or
		/// a property not in the list, keeps its previous value. Mode is then worked out again, except
		/// that an empty property list leaves it as it is unless the device is not OK. The week
		/// program and notification fields are the app's and stay untouched.
		/// </summary>
		public void UpdateFromModel(DeviceModel device, IEnumerable<DevicePropertyModel> properties)
		{
			Id = device.UserDeviceId.ToString();
			UserDeviceId = device.UserDeviceId;
			DeviceUID = device.DeviceUID;
			ProductKey = device.ProductKey;
			UserId = device.UserId;
			Token = device.Token;
			DefaultPropertyName = device.DefaultPropertyName;
			Name = device.Name;
			State = device.State;
			LastUpdate = device.LastUpdate ?? DateTime.MinValue;
			ParentId = device.GroupId;

			var values = properties?.Where(p => p != null).ToList() ?? new List<DevicePropertyModel>();
			foreach (var property in values)
			{
				switch (property.Name)
				{
					case "RoomTemperature":
						CurrentTemperature = ParseDouble(property.Value) ?? CurrentTemperature;
						break;
					case "TargetTemperature":
						TargetTemperature = ParseDouble(property.Value) ?? TargetTemperature;
						break;
					case "Heating":
						Heating = ParseBool(property.Value) ?? Heating;
						break;
					case "OperatingMode":
						OperatingMode = (OperatingMode)(ParseInt(property.Value) ?? (int)OperatingMode);
						break;
					case "ChildLock":
						ChildLock = ParseBool(property.Value) ?? ChildLock;
						break;
					case "WindowOpen":
						WindowOpen = ParseBool(property.Value) ?? WindowOpen;
						break;
					case "DefectiveSensor":
						DefectiveSensor = ParseBool(property.Value) ?? DefectiveSensor;
						break;
					case "ReceptionStrength":
						ReceptionStrength = ParseInt(property.Value) ?? ReceptionStrength;
						break;
					case "Battery":
						Battery = ParseInt(property.Value) ?? Battery;
						break;
					case "Reachable":
						Reachable = ParseBool(property.Value) ?? Reachable;
						break;
				}
			}

			if (State != DeviceState.OK)
				Mode = HeaterMode.Inactive;
			else if (values.Count > 0)
				Mode = values.Any(p => p.IsWaitingForResponse) ? HeaterMode.Waiting : ModeFromValues();
		}

		public DeviceModel ToDeviceModel()
		{
			return new DeviceModel
			{
				Id = Id,
				UserDeviceId = UserDeviceId,
				DeviceUID = DeviceUID,
				ProductKey = ProductKey,
				UserId = UserId,
				Token = Token,
				DefaultPropertyName = DefaultPropertyName,
				Name = Name,
				State = State,
				LastUpdate = LastUpdate == DateTime.MinValue ? (DateTime?)null : LastUpdate,
				GroupId = ParentId
			};
		}

		HeaterMode ModeFromValues()
		{
			if (!Reachable)
				return HeaterMode.Inactive;

			if (DefectiveSensor)
				return HeaterMode.Inapliable;

			switch (OperatingMode)
			{
				case OperatingMode.Off:
					return HeaterMode.Off;
				case OperatingMode.Frost:
					return HeaterMode.Frost;
				case OperatingMode.On:
					return HeaterMode.Active;
				default:
					return HeaterMode.Unknown;
			}
		}

		static double? ParseDouble(string value)
		{
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : (double?)null;
		}

		static int? ParseInt(string value)
		{
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : (int?)null;
		}

		/// <summary>
		/// Takes "true"/"false" in any casing and "1"/"0".
		/// </summary>
		static bool? ParseBool(string value)
		{
			if (bool.TryParse(value, out var result))
				return result;
			if (value == "1")
				return true;
			if (value == "0")
				return false;
			return null;
		}
	}
}
