using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using SmartHeater.Models.WeekPrograms;

namespace SmartHeater.Services
{
	/// <summary>
	/// Sends settings to a heater by writing its com.beha.heater properties through the cloud.
	/// </summary>
	public interface IHeaterService
	{
		Task SetTargetTemperatureAsync(DeviceModel heater, double targetTemperature);
		Task TurnOffHeaterAsync(DeviceModel heater, bool powerOn);
		Task SetFrostModeAsync(DeviceModel heater, bool frostModeOn);
		Task SetChildLockAsync(DeviceModel heater, bool childLockOn);
		Task SetWeekProgramAsync(DeviceModel heater, WeekProgram program);
	}
}
