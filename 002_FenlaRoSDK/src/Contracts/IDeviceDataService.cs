/*
 * Device-level data contract working on DeviceModel objects. It reads properties and interface
 * methods, manages a default property, refreshes values, writes a property value and invokes
 * device methods. It raises update, subscription and connection events similar to those of the
 * device data client.
 */
using FenlaRo.SDK.Contracts;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	/// <summary>
    /// Device data service.
    /// </summary>
    public interface IDeviceDataService
    {
        event EventHandler<DeviceUpdatedEventArgs> DeviceDataUpdated;
        event EventHandler<DeviceDataSubscribedEventArgs> DeviceDataSubscribed;

        event EventHandler NotificationsConnected;
        event EventHandler NotificationsDisconnected;
        event EventHandler NotificationsReconnected;

        event EventHandler NotificationConnectionSlow;
        event EventHandler<Exception> NotificationConnectionError;

        Task<IEnumerable<DevicePropertyModel>> GetPropertiesAsync(DeviceModel device);
        Task<IEnumerable<DeviceInterfaceMethodModel>> GetDeviceMethodsAsync(DeviceModel device);

        Task<DevicePropertyModel> GetDefaultPropertyAsync(DeviceModel device);
        /// <summary>
        /// Overload that takes a property list the caller already holds.
        /// </summary>
        Task<DevicePropertyModel> GetDefaultPropertyAsync(DeviceModel device, IEnumerable<DevicePropertyModel> properties);
        Task SetDefaultPropertyAsync(DeviceModel device, DevicePropertyModel property);

        Task<DeviceModel> UpdateDataValuesAsync(DeviceModel device);

        Task StartDeviceNotificationUpdatesAsync(IEnumerable<DeviceModel> devices);
        /// <summary>
        /// Unlike starting, stopping takes no device list, and it returns a collection of
        /// DeviceModel.
        /// </summary>
        Task<IEnumerable<DeviceModel>> StopDeviceNotificationUpdatesAsync();

        Task<bool> UpdateDevicePropertyValue(DeviceModel device, string propertyName, string value);
        /// <summary>
        /// Any number of arguments, including none, can follow the method name as a params array.
        /// </summary>
        Task CallDeviceMethod(DeviceModel device, string interfaceName, string methodName, params object[] args);
    }
}
