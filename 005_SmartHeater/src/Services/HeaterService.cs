using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json;
using SmartHeater.Models.WeekPrograms;

namespace SmartHeater.Services
{
	/// <summary>
	/// Each call writes one property of the heater: TargetTemperature as invariant text,
	/// OperatingMode as the int of <see cref="OperatingMode"/>, ChildLock as "true"/"false" and
	/// WeekProgram as the program's JSON. The write goes to the SDK's cached device with the heater's
	/// UserDeviceId (the SDK stores the device it is given after sending), or to the given device
	/// when none is cached. Errors of the SDK call reach the caller.
	/// </summary>
	public class HeaterService : IHeaterService
	{
		public Task SetTargetTemperatureAsync(DeviceModel heater, double targetTemperature)
		{
			return SendAsync(heater, "TargetTemperature", targetTemperature.ToString(CultureInfo.InvariantCulture));
		}

		public Task TurnOffHeaterAsync(DeviceModel heater, bool powerOn)
		{
			return SendOperatingModeAsync(heater, powerOn ? OperatingMode.On : OperatingMode.Off);
		}

		/// <summary>
		/// Switching frost mode off leaves the heater on.
		/// </summary>
		public Task SetFrostModeAsync(DeviceModel heater, bool frostModeOn)
		{
			return SendOperatingModeAsync(heater, frostModeOn ? OperatingMode.Frost : OperatingMode.On);
		}

		public Task SetChildLockAsync(DeviceModel heater, bool childLockOn)
		{
			return SendAsync(heater, "ChildLock", childLockOn ? "true" : "false");
		}

		public Task SetWeekProgramAsync(DeviceModel heater, WeekProgram program)
		{
			return SendAsync(heater, "WeekProgram", JsonConvert.SerializeObject(program));
		}

		Task SendOperatingModeAsync(DeviceModel heater, OperatingMode mode)
		{
			return SendAsync(heater, "OperatingMode", ((int)mode).ToString(CultureInfo.InvariantCulture));
		}

		async Task SendAsync(DeviceModel heater, string propertyName, string value)
		{
			var cached = await FenlaRoManager.Current.GetCachedDevicesAsync();
			var device = cached.FirstOrDefault(d => d.UserDeviceId == heater.UserDeviceId) ?? heater;

			await FenlaRoManager.Current.UpdateDevicePropertyValueAsync(device, propertyName, value);
		}
	}
}
