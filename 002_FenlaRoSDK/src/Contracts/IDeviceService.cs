/*
 * Device management over DeviceModel: cached and fresh device lists, getting a token for a new
 * device by name, deletion, renaming and group reference updates, with events for list changes and
 * deletions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	public interface IDeviceService : IService
    {
        event EventHandler<DevicesUpdatedEventArgs> DevicesUpdated;
        event EventHandler<DeviceDeletedEventArgs> DeviceDeleted;
       
        Task<IEnumerable<DeviceModel>> GetCachedDevicesAsync();
        Task<DeviceModel> GetCachedDeviceAsync(int userDeviceId);

        Task<IEnumerable<DeviceModel>> GetDevicesAsync();

        /// <summary>
        /// Comparison helpers for device lists and string lists, exposed on the service.
        /// </summary>
        bool GetDevicesDiffer(IEnumerable<DeviceModel> source, IEnumerable<DeviceModel> target);
        bool GetStringsDiffer(IEnumerable<string> source, IEnumerable<string> target);

        Task<DeviceModel> GetTokenForNewDevice(string deviceName);

        Task DeleteDeviceAsync(DeviceModel device);
        Task UpdateDeviceNameAsync(DeviceModel device);

        Task UpdateDeviceGroupReferenceAsync(DeviceModel device);
    }
}
