/*
 * Contract for pushed device-data updates: callers start or stop updates for a set of device ids
 * and receive data, subscription and connection-state events.
 */
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
	public interface IDeviceDataClient
    {
        event EventHandler<DeviceDataUpdatedEventArgs> DeviceDataUpdated;
        event EventHandler<DeviceDataSubscribedEventArgs> DeviceDataSubscribed;

        event EventHandler Connected;
        event EventHandler Disconnected;
        event EventHandler Reconnected;

        event EventHandler ConnectionSlow;
        /// <summary>
        /// The event data is the exception itself.
        /// </summary>
        event EventHandler<Exception> ConnectionError;

        Task StartDeviceNotificationUpdatesAsync(IEnumerable<int> devicesIds);
        Task StopDeviceNotificationUpdatesAsync(IEnumerable<int> devicesIds);
    }
}
