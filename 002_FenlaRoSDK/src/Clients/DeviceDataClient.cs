/*
 * Keeps a SignalR hub connection that pushes data for chosen devices and turns its callbacks into
 * the public events, most of them raised through the task provider's main-thread dispatch.
 * StartDeviceNotificationUpdatesAsync checks authentication, builds a connection to the test or
 * production URL with a bearer token, stores the device ids as pending and starts it. When the
 * state turns Connected, the pending ids are subscribed on the hub and a Notify handler forwards
 * updates. StopDeviceNotificationUpdatesAsync unsubscribes ids and stops the connection, and the
 * Closed handler detaches everything and nulls _connection and _proxy. That null is the shared
 * flag that IsNotificationsEnabled reads, so Start must precede Stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json;

namespace FenlaRo.SDK.Clients
{
    /// <summary>
    /// Implements IDeviceDataClient.
    /// </summary>
    public class DeviceDataClient : IDeviceDataClient
    {
        /// <summary>
        /// Hub method names passed to Invoke and On; they must match the names the server hub
        /// exposes.
        /// </summary>
        private const string SubscribeDeviceMethodName = "SubscribeDevice";
        private const string UnsubscribeDeviceMethodName = "UnsubscribeDevice";
        private const string NotifyMethodName = "Notify";

        /// <summary>
        /// Set only by Start and reset to null only in the Closed handler; null means notifications
        /// are off.
        /// </summary>
        private HubConnection _connection;
        private IHubProxy _proxy;
        
        private readonly IPreferenceService _preferenceService;
        private readonly ILoggingService _logger;
        private readonly IAuthenticationService _authenticationService;
        private readonly ITaskProvider _taskProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="FenlaRo.SDK.Clients.DeviceDataClient"/> class.
        /// </summary>
        /// <param name="authenticationService">Authentication service.</param>
        /// <param name="preferenceService">Preference service.</param>
        /// <param name="logger">Logger.</param>
        /// <param name="taskProvider">Task provider.</param>
        public DeviceDataClient(IAuthenticationService authenticationService, IPreferenceService preferenceService, ILoggingService logger, ITaskProvider taskProvider)
        {
            _authenticationService = authenticationService;
            _preferenceService = preferenceService;
            _logger = logger;
            _taskProvider = taskProvider;
        }

        /// <summary>
        /// Device ids waiting to be subscribed, stored as strings, so SubscribeDevice receives
        /// string ids. Start fills it and the post-subscribe step empties it, both under a lock on
        /// this list.
        /// </summary>
        private readonly List<string> _notificationDevices = new List<string>();

        /// <summary>
        /// Occurs when device data updated. Callback method should have the following signature: (object sender, <see cref="DeviceDataUpdatedEventArgs"/>)
        /// </summary>
        public event EventHandler<DeviceDataUpdatedEventArgs> DeviceDataUpdated;

        /// <summary>
        /// Occurs when device date subscribed. Callback method should have the following signature: (object sender, <see cref="DeviceDataSubscribedEventArgs"/>)
        /// </summary>
        public event EventHandler<DeviceDataSubscribedEventArgs> DeviceDataSubscribed;

        /// <summary>
        /// Occurs when connected.
        /// </summary>
        public event EventHandler Connected;

        /// <summary>
        /// Occurs when disconnected.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Occurs when reconnected.
        /// </summary>
        public event EventHandler Reconnected;

        /// <summary>
        /// Occurs when connection slow.
        /// </summary>
        public event EventHandler ConnectionSlow;

        /// <summary>
        /// Occurs when connection error.
        /// </summary>
        public event EventHandler<Exception> ConnectionError;


        /// <summary>
        /// Starts receiving device data notification updates for the specified devices
        /// </summary>
        /// <returns>The task.</returns>
        /// <param name='devicesIds'>Devices identifiers.</param>
        public async Task StartDeviceNotificationUpdatesAsync(IEnumerable<int> devicesIds)
        {
            _logger.Log(LogLevel.Information, this, () => "StartDeviceNotificationUpdatesAsync called");

            // Throws NotAuthorizedException before any connection is built, so a failed check
            // leaves the client state unchanged.
            await EnsureAuthenticationAsync();

            // If connection is either open or connecting, do nothing.
            if (IsNotificationsEnabled)
            {
                // The ids passed to this call are ignored, not merged into the pending list, while
                // an earlier connection has not yet closed.
                _logger.Log(LogLevel.Warning, this, () => "StartDeviceNotificationUpdatesAsync called when alreadysubscribing to notifications.");
                return;
            }

            // Both environments append the same SignalR postfix and differ only in base URL.
            if(_preferenceService.TestEnvironmentActivated)
            {
                _connection = new HubConnection(Constants.BaseTestServiceUrl + Constants.ServiceSignalRUrlPostfix);
            }
            else
            {
                _connection = new HubConnection(Constants.BaseProdServiceUrl + Constants.ServiceSignalRUrlPostfix);
            }
            
            // The token is read once here; a later change to the stored token reaches the server
            // only with the next Start.
            _connection.Headers.Add("Authorization", "Bearer " + _preferenceService.AuthenticationToken);
            _proxy = _connection.CreateHubProxy(Constants.SignalRHubName);

            // Handlers are attached before Start so the first state change is not missed;
            // _connection_Closed removes the same set.
            _connection.ConnectionSlow += _connection_ConnectionSlow;
            _connection.Received += _connection_Received;
            _connection.Reconnected += _connection_Reconnected;
            _connection.Reconnecting += _connection_Reconnecting;
            _connection.StateChanged += _connection_StateChanged;
            _connection.Closed += _connection_Closed;
            _connection.Error += _connection_Error;

            // Replaces rather than extends the pending list; for example ids 3 and 7 become "3"
            // and "7".
            lock (_notificationDevices)
            {
                _notificationDevices.Clear();
                _notificationDevices.AddRange(devicesIds.Select(d=>d.ToString()));
            }

            // Subscription runs from the StateChanged handler on a separate task, so it may still
            // be running when this task completes.
            await _connection.Start();
        }

        /// <summary>
        /// Stops receiving device data notification updates for the specified devices
        /// </summary>
        /// <returns>The task.</returns>
        /// <param name='devicesIds'>Devices identifiers.</param>
        public async Task StopDeviceNotificationUpdatesAsync(IEnumerable<int> devicesIds)
        {
            _logger.Log(LogLevel.Information, this, () => "StopDeviceNotificationUpdatesAsync called");

            await EnsureAuthenticationAsync();

            if (!IsNotificationsEnabled)
            {
                _logger.Log(LogLevel.Warning, this, () => "StopDeviceNotificationUpdatesAsync called when not subscribing to notifications.");
                return;
            }

            // Invokes run one at a time; if one throws, the rest are skipped and the connection is
            // not stopped.
            foreach (var deviceId in devicesIds)
            {
                await _proxy.Invoke(UnsubscribeDeviceMethodName, deviceId);
            }

            // This method does not null the fields; the Closed event, handled by
            // _connection_Closed, does that afterwards.
            _connection.Stop();
        }

        void _connection_ConnectionSlow()
        {
            _logger.Log(LogLevel.Information, this, () => "SignalR Connection slow.");
            // The dispatch is not awaited; copying the delegate to a local keeps a concurrent
            // unsubscribe from nulling it between the check and the call.
            _taskProvider.ExecuteOnMainThreadAsync(() =>
                {
                    var handler = ConnectionSlow;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                    return Task.FromResult(true);
                });
        }

        /// <summary>
        /// Raw messages are only logged; Notify payloads reach callers through the proxy handler
        /// set up on connect.
        /// </summary>
        private void _connection_Received(string obj)
        {
            _logger.Log(LogLevel.Information, this, () => "SignalR Data received: " + obj);
        }

        void _connection_Reconnected()
        {
            _logger.Log(LogLevel.Information, this, () => "SignalR Reconnected.");
        }

        void _connection_Reconnecting()
        {
            _logger.Log(LogLevel.Information, this, () => "SignalR Reconnecting...");
        }

        void _connection_StateChanged(StateChange st)
        {
            _logger.Log(LogLevel.Information, this, () => "SignalR State changed to " + st.NewState + " with "+ _notificationDevices.Count +" device(s).");

            // Runs only while ids are pending. After a successful subscribe the list is empty, so
            // a Reconnecting to Connected change raises only Reconnected and does not resubscribe.
            if (st.NewState == ConnectionState.Connected && _notificationDevices.Any ()) {
                // Captured so the later clear can tell whether a newer Start has replaced the
                // connection meanwhile.
                var connection = _connection;
                _taskProvider.ExecuteOnMainThreadAsync(() => 
                {
                    Connected?.Invoke (this, EventArgs.Empty);
                    return Task.FromResult(true);
                });

                // Not awaited, so the hub calls below do not block the state-change callback.
                Task.Run (async () => 
                {
                    // Each Notify message carries two strings, passed on as the uid and data of
                    // DeviceDataUpdated. The enabled check drops messages that arrive after Closed
                    // has nulled the connection.
                    _proxy.On<string,string>(NotifyMethodName, (uid, data) =>
                        {
                          if (IsNotificationsEnabled) 
                          {
                            _taskProvider.ExecuteOnMainThreadAsync(() => 
                            {
                                DeviceDataUpdated?.Invoke(this, new DeviceDataUpdatedEventArgs(uid, data));
                                return Task.FromResult(true);                            
                            });
                          }
                        });

                    foreach (var deviceId in _notificationDevices) 
                    {
                        _logger.Log(LogLevel.Verbose, this, () => "Subscribing to device " + deviceId);

                        await _proxy.Invoke(SubscribeDeviceMethodName, deviceId);

                        // Raised on the worker thread right after each subscribe call returns, not
                        // through the main-thread dispatch.
                        DeviceDataSubscribed?.Invoke(this, new DeviceDataSubscribedEventArgs(deviceId));
                    }

                    // Cleared only after every subscribe call has returned, and only while this is still
                    // the current connection, so a later Start's ids stay. If a call throws, the
                    // remaining ids stay pending.
                    lock (_notificationDevices)
                    {
                        if (_connection == connection) _notificationDevices.Clear();
                    }
                });
            }

            // Fires for every transition into Disconnected, including one caused by Stop.
            if (st.NewState == ConnectionState.Disconnected) {
              _taskProvider.ExecuteOnMainThreadAsync(() => 
                  {
                      Disconnected?.Invoke (this, EventArgs.Empty);
                      return Task.FromResult(true);
                  });
            }

            // Reconnected is raised once a reconnecting connection is connected again.
            if (st.OldState == ConnectionState.Reconnecting && st.NewState == ConnectionState.Connected) {
              _taskProvider.ExecuteOnMainThreadAsync(() => 
                  {
                      Reconnected?.Invoke (this, EventArgs.Empty);
                      return Task.FromResult(true);
                  });
            }
            
        }

        void _connection_Closed()
        {
            _logger.Log(LogLevel.Information, this, () => "SignalR Closed.");
            // Guards against Closed arriving after the fields were already reset.
            if (_connection != null)
            {
                _connection.ConnectionSlow -= _connection_ConnectionSlow;
                _connection.Received -= _connection_Received;
                _connection.Reconnected -= _connection_Reconnected;
                _connection.Reconnecting -= _connection_Reconnecting;
                _connection.StateChanged -= _connection_StateChanged;
                _connection.Closed -= _connection_Closed;
                _connection.Error -= _connection_Error;
                
                // Nulling makes IsNotificationsEnabled false, so the next Start builds a fresh
                // connection and proxy.
                _connection = null;
                _proxy = null;
            }
        }

        void _connection_Error(Exception ex)
        {
            // Only the message is logged; the full exception goes to ConnectionError subscribers.
            _logger.Log(LogLevel.Error, this, () => "SignalR Exception: " + ex.Message);
            _taskProvider.ExecuteOnMainThreadAsync(() =>
                {
                    var handler = ConnectionError;
                    if (handler != null)
                    {
                        handler(this, ex);
                    }
                    return Task.FromResult(true);
                });
        }

        /// <summary>
        /// True from the moment Start creates a connection, even before it finishes connecting,
        /// until the Closed handler runs.
        /// </summary>
        private bool IsNotificationsEnabled
        {
            get
            {
                return _connection != null;
            }
        }

        private async Task EnsureAuthenticationAsync()
        {
            var result = await _authenticationService.TryGetIsAuthenticatedAsync();
            // Any positive error code counts as failure; zero or a negative code lets the call
            // proceed.
            if(result.ErrorCode > 0)
            {
                throw new NotAuthorizedException(result.ErrorCode, result.ErrorMessage);
            }
        }
    }
}
