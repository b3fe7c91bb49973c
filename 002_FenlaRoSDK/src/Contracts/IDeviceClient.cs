/*
 * Device operations keyed by numeric device id: listing, creating by name, deleting, reading with
 * data, renaming and sending a message string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Device client.
    /// </summary>
    public interface IDeviceClient
    {
        Task<IEnumerable<DeviceCarrier>> GetDevices();
        Task<DeviceCarrier> NewDevice(string name);
        Task DeleteDevice(int deviceId);
        Task<DeviceDataCarrier> GetDeviceWithDataAsync(int deviceId);
        Task UpdateDeviceAsync(int deviceId, string deviceName);
        Task SendMessage(int deviceId, string message);
    }
}
