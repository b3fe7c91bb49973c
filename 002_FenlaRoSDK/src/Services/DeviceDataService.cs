/*
 * Keeps a local cache of each device's introspection (interfaces, their declared properties and
 * methods) and its current property values in step with a remote device service, and sends
 * property writes and method calls back to it. A pull goes from UpdateDataValuesAsync through
 * GetAJDataAsync, UpdateIntrospectCacheAsync, UpdateDataCacheAsync and UpdatePropertyCache. A push
 * goes from the data client's DeviceDataUpdated event into DeviceDataClient_DeviceDataUpdated,
 * which replaces the value rows in the same way and then raises DeviceDataUpdated on the main
 * thread. Every read or write of the property-value repository runs under propertyRepoSemaphore,
 * which is not reentrant, so none of that code may call another method that takes it. Each network
 * call is retried on WebException three times, after waits of 2, 4 and 8 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using FenlaRo.Introspection;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json.Linq;
using Polly;

namespace FenlaRo.SDK.Services
{
    /// <summary>
    /// Device data service that does calls to the service and writes/reads from 
    /// the local repositories for android, ios and uwp 
    /// </summary>
    public class DeviceDataService : IDeviceDataService
    {
        #region Member variables

        /// <summary>
        /// Devices given to the latest StartDeviceNotificationUpdatesAsync;
        /// StopDeviceNotificationUpdatesAsync unsubscribes these same IDs and returns a snapshot of
        /// them, and nothing here clears the list on stop.
        /// </summary>
        private readonly List<DeviceModel> _devicesToNotify = new List<DeviceModel>();
        private readonly IAsyncRepository<DeviceModel> _deviceRepository;
        private readonly IAsyncRepository<DevicePropertyModel> _propertyRepository;
        private readonly IAsyncRepository<DeviceInterfaceModel> _interfaceRepository;
        private readonly IAsyncRepository<DeviceInterfacePropertyModel> _interfacePropertyRepository;
        private readonly IAsyncRepository<DeviceInterfaceMethodModel> _interfaceMethodRepository;
        private readonly IDeviceClient _deviceClient;
        private readonly IDeviceDataClient _deviceDataClient;
        private readonly ILoggingService _logger;
        private readonly ITaskProvider _taskProvider;
        private readonly INetworkService _networkService;

        /// <summary>
        /// The latest background refresh started by UpdateDataValuesAsync; the next call waits for
        /// it to finish before it starts another.
        /// </summary>
        private Task _updatePropertiesFromServiceTask;

        private object m_lock = new object();
        /// <summary>
        /// Lets only one UpdateDataValuesAsync run at a time; later callers queue in WaitAsync.
        /// </summary>
        private SemaphoreSlim updateDataValuesAsyncSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Guards every read and write of _propertyRepository, so a push that deletes and
        /// re-inserts value rows cannot interleave with a read or a single-row save.
        /// </summary>
        private SemaphoreSlim propertyRepoSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Handles one push at a time, so two pushes for the same device cannot rebuild its value
        /// rows at the same time.
        /// </summary>
        private SemaphoreSlim deviceDataUpdatedSemaphore = new SemaphoreSlim(1, 1);

        #endregion

        #region Ctor

        /// <summary>
        /// All collaborators are injected; the constructor's only other work is to hook the data
        /// client's push events, so pushes reach this instance from construction on.
        /// </summary>
        public DeviceDataService(IAsyncRepository<DeviceModel> deviceRepository,
            IAsyncRepository<DevicePropertyModel> propertyRepository,
            IAsyncRepository<DeviceInterfaceModel> interfaceRepository,
            IAsyncRepository<DeviceInterfacePropertyModel> interfacePropertyRepository,
            IAsyncRepository<DeviceInterfaceMethodModel> interfaceMethodRepository,
            IDeviceClient deviceClient, IDeviceDataClient deviceDataClient,
            ITaskProvider taskProvider,
            ILoggingService logger, INetworkService networkService)
        {
            _deviceRepository = deviceRepository;
            _deviceClient = deviceClient;
            _propertyRepository = propertyRepository;
            _interfaceRepository = interfaceRepository;
            _interfacePropertyRepository = interfacePropertyRepository;
            _interfaceMethodRepository = interfaceMethodRepository;
            _deviceDataClient = deviceDataClient;
            _logger = logger;
            _taskProvider = taskProvider;
            _networkService = networkService;

            // Each push is handled by an async void method that catches and logs its own errors.
            _deviceDataClient.DeviceDataUpdated += DeviceDataClient_DeviceDataUpdated;
            _deviceDataClient.DeviceDataSubscribed += DeviceDataClient_DeviceDataSubscribed;
        }

        #endregion

        #region IDeviceDataService implementation

        /// <summary>
        /// Occurs when device data updated.
        /// </summary>
        public event EventHandler<DeviceUpdatedEventArgs> DeviceDataUpdated;
        public event EventHandler<DeviceDataSubscribedEventArgs> DeviceDataSubscribed;
        /// <summary>
        /// The notification connection events are passed straight through to the data client, so a
        /// handler added here is registered on the client itself and receives whatever sender the
        /// client passes.
        /// </summary>
        public event EventHandler NotificationsConnected
        {
            add { _deviceDataClient.Connected += value; }
            remove { _deviceDataClient.Connected -= value; }
        }
        public event EventHandler NotificationsDisconnected
        {
            add { _deviceDataClient.Disconnected += value; }
            remove { _deviceDataClient.Disconnected -= value; }
        }
        public event EventHandler NotificationsReconnected
        {
            add { _deviceDataClient.Reconnected += value; }
            remove { _deviceDataClient.Reconnected -= value; }
        }
        public event EventHandler NotificationConnectionSlow
        {
            add { _deviceDataClient.ConnectionSlow += value; }
            remove { _deviceDataClient.ConnectionSlow -= value; }
        }
        public event EventHandler<Exception> NotificationConnectionError
        {
            add { _deviceDataClient.ConnectionError += value; }
            remove { _deviceDataClient.ConnectionError -= value; }
        }

        /// <summary>
        /// Updates the device's data values
        /// </summary>
        public async Task<DeviceModel> UpdateDataValuesAsync(DeviceModel device)
        {
            // Held for the whole refresh and released in finally, even when the refresh throws.
            await updateDataValuesAsyncSemaphore.WaitAsync();
            try
            {
                // Offline, the method returns the caller's own object untouched and starts no
                // refresh.
                if (!_networkService.GetIsInternetAvailable())
                    return device;

                // Converted to a string because the repository's id lookup takes a string key.
                var deviceId = device.UserDeviceId.ToString();

                // Read before the refresh runs, so the value returned is what the repository held
                // at that point rather than the refreshed copy in device.
                var result = await _deviceRepository.GetItemByIdAsync(deviceId);

                // A refresh that failed has already given its error to its own caller.
                if (_updatePropertiesFromServiceTask != null)
                    await Task.WhenAny(_updatePropertiesFromServiceTask);

                // GetAJDataAsync returns null on any failure; then the introspect and data steps
                // are skipped, but UpdatePropertyCache still runs and saves the device.
                _updatePropertiesFromServiceTask = Task.Run(async () =>
                {
                    var updateInfo = await GetAJDataAsync(device);
                    if (updateInfo != null)
                    {
                        // A missing local timestamp counts as the oldest and a missing service
                        // timestamp as the newest, so either gap forces the caches to be rebuilt.
                        var lastUpdate = device.LastUpdate ?? DateTime.MinValue;
                        var lastAJUpdate = updateInfo.LastUpdate ?? DateTime.MaxValue;

                        var deviceInterfaces = await GetDeviceInterfacesAsync(device);

                        // Example: local 10:00 and service 10:05 rebuild the caches; local 10:05
                        // and service 10:00 skip them if interfaces are already cached, but
                        // rebuild them if none are. Both sides are converted to UTC before
                        // comparing.
                        if (!deviceInterfaces.Any() || lastUpdate.ToUniversalTime() <= lastAJUpdate.ToUniversalTime())
                        {
                            // The introspect goes first, because UpdateDataCacheAsync keeps only
                            // the values of properties declared by the cached interfaces.
                            await UpdateIntrospectCacheAsync(device, updateInfo.Introspect);
                            await UpdateDataCacheAsync(device, updateInfo.Data);
                            // A missing service timestamp stores DateTime.MinValue, which passes
                            // the check above again on the next call.
                            device.LastUpdate = updateInfo.LastUpdate ?? DateTime.MinValue;
                        }
                    }

                    // Chooses the default property and saves the device; it can reset LastUpdate
                    // to DateTime.MinValue so the next call refreshes again.
                    await UpdatePropertyCache(device);
                });

                // Awaiting here passes any exception from the background refresh on to this
                // caller.
                await _updatePropertiesFromServiceTask;

                return result;
            }
            finally
            {
                updateDataValuesAsyncSemaphore.Release();
            }
        }

        /// <summary>
        /// Wraps one method call with its arguments in a one-interface message and sends it to the
        /// device; the message is built once and the same text is sent on each retry.
        /// </summary>
        public Task CallDeviceMethod(DeviceModel device, string interfaceName, string methodName, params object[] args)
        {
            // The arguments become a JSON array in the order given.
            var jArgsArray = JArray.FromObject(args);

            string jsonMessage = new AJData
            {
                Interfaces = new[]
                {
                    new AJInterfaceData
                    {
                        InterfaceName = interfaceName,
                        Methods = new[]
                        {
                            new AJMethodData
                            {
                                Name = methodName,
                                Arguments = jArgsArray
                            }
                        }
                    }
                }
            }.AsJson();

            // Only WebException is retried; any other exception, or a fourth WebException, faults
            // the returned task, which the caller must await to see it.
            return Policy
           .Handle<WebException>() // Network Exception
           .WaitAndRetryAsync(retryCount: 3, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
           .ExecuteAsync(() => _deviceClient.SendMessage(device.UserDeviceId, jsonMessage));
        }

        /// <summary>
        /// Tries the update device property value.
        /// </summary>
        public async Task<bool> UpdateDevicePropertyValue(DeviceModel device, string propertyName, string value)
        {
            // Read from the cache only, so UpdateDataValuesAsync or a push must have filled the
            // introspect first; with nothing cached the method throws.
            var interfaces = await GetDeviceInterfacesAsync(device);
            if (!interfaces.Any())
                throw new ArgumentException("No introspect found");

            // Interfaces are tried in repository order and the first one that declares the name is
            // used; the rest are not searched.
            foreach (var ajInterface in interfaces)
            {
                var interfaceProperties = await GetDeviceInterfaceProperties(ajInterface);

                var property = interfaceProperties.FirstOrDefault(prop => prop.Name == propertyName);
                if (property != null)
                {
                    var cachedProperty = await GetCachedPropertyAsync(device, ajInterface.Name, property.Name);

                    // The equality check comes before the read-only check, so writing a read-only
                    // property's current value returns false instead of throwing.
                    if (cachedProperty != null && cachedProperty.Value == value)
                        return false;

                    if (property.AccessType == (int) AJPropertyAccessType.Readonly)
                        throw new InvalidOperationException("Can't send data to a read-only property.");

                    //Update the cached property first
                    var previousValue = cachedProperty?.Value;
                    // The old value and waiting flag are kept so a failed send can restore them.
                    var previousWaiting = cachedProperty?.IsWaitingForResponse ?? false;
                    if (cachedProperty != null)
                    {
                        // Set on the in-memory row only; it is saved further down, once the send
                        // has worked.
                        cachedProperty.IsWaitingForResponse = true;
                        cachedProperty.Value = value;
                    }

                    var json = new AJData
                    {
                        Interfaces = new[]
                        {
                            new AJInterfaceData
                            {
                                InterfaceName = ajInterface.Name,
                                Properties = new[]
                                {
                                    new AJPropertyData
                                    {
                                        Name = property.Name,
                                        Value = value
                                    }
                                }
                            }
                        }
                    }.AsJson();

                    _logger.Log(LogLevel.Verbose, this, () => "Sent data to device: " + json);

                    // Each step passes a faulted task on unchanged, so one failure skips every
                    // later step. The result is true only when the send, both saves and the event
                    // all complete without an exception.
                    var sent = await Policy
                        .Handle<WebException>() // Network Exception
                        .WaitAndRetryAsync(retryCount: 3, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                        .ExecuteAsync(() => _deviceClient.SendMessage(device.UserDeviceId, json))
                        .ContinueWith(_ =>
                        {
                            // A failed send puts the cached property back as it was, skips the saves
                            // and the event, and the method answers false.
                            if (_.IsFaulted && cachedProperty != null)
                            {
                                cachedProperty.Value = previousValue;
                                cachedProperty.IsWaitingForResponse = previousWaiting;
                            }
                            // After a good send the device row is saved before the property row.
                            return _.IsFaulted ? _ : _deviceRepository.UpdateAsync(device);
                        }).Unwrap()
                        .ContinueWith(_ =>
                        {
                            if (_.IsFaulted)
                                return _;
                            // Saved through UpdateCachedPropertyAsync, which skips the row if a
                            // push has replaced the device's values in the meantime.
                            if (cachedProperty != null)
                                return UpdateCachedPropertyAsync(cachedProperty);

                            // With no cached row there is no value to save, so this step just
                            // completes.
                            return Task.FromResult(false);
                        }).Unwrap()

                        .ContinueWith(_ => _.IsFaulted ? _ : _taskProvider.ExecuteOnMainThreadAsync(async () =>
                            {
                                // The handler list is read once, so a subscriber removed during
                                // the read cannot cause a null call.
                                var deviceDataUpdatedHandler = DeviceDataUpdated;
                                if (deviceDataUpdatedHandler != null)
                                {
                                    var props = await GetPropertiesAsync(device);
                                    // The event carries the in-memory cached row, still marked as
                                    // waiting for a response, or null when there was none.
                                    deviceDataUpdatedHandler(this, new DeviceUpdatedEventArgs(device, cachedProperty, props));
                                }
                            })
                        ).Unwrap().ContinueWith(_ => _.Exception == null); //Notify that data has been received
                    return sent;
                }
            }

            // Reached only when interfaces are cached but none of them declares propertyName.
            throw new ArgumentException("Property not found in introspect interfaces: " + propertyName);
        }

        /// <summary>
        /// Gets all the device's properties
        /// </summary>
        public async Task<IEnumerable<DevicePropertyModel>> GetPropertiesAsync(DeviceModel device)
        {
            // Callers must not already hold propertyRepoSemaphore, or this wait never ends.
            await propertyRepoSemaphore.WaitAsync();
            try
            {
                var deviceId = device.UserDeviceId;

                // Made into a list inside the lock, so the rows are read before the semaphore is
                // released.
                return (await _propertyRepository.GetItemsAsync(prop => prop.UserDeviceId == deviceId))
                    .ToList();
            }
            finally
            {
                propertyRepoSemaphore.Release();
            }
        }

        /// <summary>
        /// Gets the device's default property.
        /// </summary>
        public async Task<DevicePropertyModel> GetDefaultPropertyAsync(DeviceModel device)
        {
            // Takes propertyRepoSemaphore through GetPropertiesAsync, so the same rule about
            // already holding it applies here.
            var properties = await GetPropertiesAsync(device);
            return await GetDefaultPropertyAsync(device, properties);
        }

        /// <summary>
        /// Chooses by name from a list the caller already has, without touching any repository.
        /// Example: a list [Temp, Humidity] with DefaultPropertyName Humidity gives Humidity; with
        /// an unknown name it gives Temp; an empty list gives null.
        /// </summary>
        public Task<DevicePropertyModel> GetDefaultPropertyAsync(DeviceModel device, IEnumerable<DevicePropertyModel> properties)
        {
            var property = properties.FirstOrDefault(prop => prop.Name == device.DefaultPropertyName);
            if (property == null)
            {
                property = properties.FirstOrDefault();
            }

            return Task.FromResult(property);
        }

        /// <summary>
        /// Sets the device's default property.
        /// </summary>
        public async Task SetDefaultPropertyAsync(DeviceModel device, DevicePropertyModel property)
        {
            // Only the name is stored, so the choice holds as long as a value row with that name
            // exists; otherwise GetDefaultPropertyAsync falls back to the first row.
            device.DefaultPropertyName = property.Name;
            await _deviceRepository.UpdateAsync(device);
            var properties = await GetPropertiesAsync(device);
            // Raised on the calling thread, unlike the other DeviceDataUpdated raises, which go
            // through the main thread.
            DeviceDataUpdated?.Invoke(this, new DeviceUpdatedEventArgs(device, property, properties));
        }

        /// <summary>
        /// Starts the notification service updates for new data.
        /// </summary>
        public async Task StartDeviceNotificationUpdatesAsync(IEnumerable<DeviceModel> devices)
        {
            try
            {
                // The list is replaced before subscribing and stays replaced even if the
                // subscription fails.
                _devicesToNotify.Clear();
                _devicesToNotify.AddRange(devices);

                // The ID sequence is a deferred query over _devicesToNotify, so it reflects the
                // list's contents whenever the client enumerates it.
                await Policy
                    .Handle<WebException>() //Network error
                    .WaitAndRetryAsync(retryCount: 3, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(()=>_deviceDataClient
                        .StartDeviceNotificationUpdatesAsync(
                            _devicesToNotify.Select(arg => arg.UserDeviceId)
                            )
                        );
            }
            catch (Exception ex)
            {
                // Every failure, including exhausted retries, is logged and swallowed, so callers
                // cannot tell whether the subscription worked.
                _logger.Log(LogLevel.Error, this, ()=> "Error StartDeviceNofiticationUpdatesAsync: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops the client data notification updates.
        /// </summary>
        public async Task<IEnumerable<DeviceModel>> StopDeviceNotificationUpdatesAsync()
        {
            try
            {
                await Policy
                    .Handle<WebException>() //Network error
                    .WaitAndRetryAsync(retryCount: 3, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(()=>_deviceDataClient
                        .StopDeviceNotificationUpdatesAsync(
                            _devicesToNotify.Select(arg => arg.UserDeviceId)
                            )
                        );

                // Copied to an array so the caller gets a snapshot that later Start calls cannot
                // change.
                var devicesNotified = _devicesToNotify.ToArray();
                return devicesNotified;
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, this, () => "Error StopDeviceNotificationUpdatesAsync: " + ex.Message);
                // An empty list on failure looks the same to the caller as having had no devices
                // subscribed.
                return new List<DeviceModel>();
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// The Task.Run result is discarded, so the client's raise returns at once and the event
        /// reaches subscribers later on the main thread, carrying only the device ID.
        /// </summary>
        private void DeviceDataClient_DeviceDataSubscribed(object sender, DeviceDataSubscribedEventArgs e)
        {
            Task.Run(async () =>
                await _taskProvider.ExecuteOnMainThreadAsync(() =>
                    {
                        DeviceDataSubscribed?.Invoke(this, new DeviceDataSubscribedEventArgs(e.DeviceId));
                        return Task.FromResult(true);
                    }));
        }

        /// <summary>
        /// Nothing awaits this handler, so pushes are queued on its own semaphore, and the
        /// semaphore is released in finally on every path.
        /// </summary>
        private async void DeviceDataClient_DeviceDataUpdated(object sender, DeviceDataUpdatedEventArgs e)
        {
            await deviceDataUpdatedSemaphore.WaitAsync();
            try
            {
                // The push's Uid is used as the repository key, so a push for a device that was
                // never cached ends in the catch below.
                var device = await _deviceRepository.GetItemByIdAsync(e.Uid);
                if (device == null)
                    throw new InvalidOperationException($"Device with id {e.Uid} not found.");

                //Update the devices cache
                await UpdateDataCacheAsync(device, new AJData(e.JsonData));

                //Update the properties cache
                await UpdatePropertyCache(device);

                // Stamped after UpdatePropertyCache, so this local time is what the save below
                // stores, even where that method had reset it to DateTime.MinValue;
                // UpdateDataValuesAsync converts it to UTC before comparing.
                device.LastUpdate = DateTime.Now;

                await _deviceRepository.UpdateAsync(device);

                //If the device is not OK, fetch it again to give it another try
                if (device.State != DeviceState.OK)
                {
                    // The device is fetched again from the service, with the same retry as other
                    // calls.
                    var retVal = await Policy
                        .Handle<WebException>()
                        .WaitAndRetryAsync(retryCount: 3,
                            sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                        .ExecuteAsync(() => _deviceClient.GetDeviceWithDataAsync(device.UserDeviceId));

                    // Only the in-memory device takes the fetched fields; the save above has
                    // already run, so they reach subscribers through the event but are not written
                    // here.
                    if (retVal != null)
                        device.UpdateFromModel(retVal.Device);
                }

                //Get the device properties
                var props = await GetPropertiesAsync(device);
                // Uses the list already read, so the property rows are read only once per push.
                var prop = await GetDefaultPropertyAsync(device, props);

                await _taskProvider.ExecuteOnMainThreadAsync(() =>
                    {
                        DeviceDataUpdated?.Invoke(this, new DeviceUpdatedEventArgs(device, prop, props));
                        return Task.FromResult(true);
                    }
                ); //Notify that data has been updated
            }
            catch (Exception ex)
            {
                // Nothing awaits this handler, so a failure is logged here rather than thrown.
                _logger.Log(LogLevel.Error, this, () => "Error DeviceDataClient_DeviceDataUpdated: " + ex.Message);
            }
            finally
            {
                deviceDataUpdatedSemaphore.Release();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Holds one service fetch: the current values, the parsed introspect and the service's
        /// timestamp for the device.
        /// </summary>
        private class DataUpdateInfo
        {
            internal AJData Data { get; set; }
            internal IList<AJInterface> Introspect { get; set; }
            internal DateTime? LastUpdate { get; set; }
        }

        /// <summary>
        /// Finds the one value row for this device, interface and property name; if the repository
        /// holds duplicates, the first is used.
        /// </summary>
        private async Task<DevicePropertyModel> GetCachedPropertyAsync(DeviceModel device, string interfaceName, string propertyName)
        {
            await propertyRepoSemaphore.WaitAsync();
            try
            {
                var deviceId = device.UserDeviceId;
                return (await _propertyRepository.GetItemsAsync(prop => prop.Name == propertyName && prop.UserDeviceId == deviceId && prop.InterfaceName == interfaceName))
                    .FirstOrDefault();
            }
            finally
            {
                propertyRepoSemaphore.Release();
            }
        }

        /// <summary>
        /// Saves a property value row only while it is still cached. A push that came in meanwhile
        /// has replaced the device's rows, and the old row is not put back beside the new one.
        /// </summary>
        private async Task UpdateCachedPropertyAsync(DevicePropertyModel property)
        {
            await propertyRepoSemaphore.WaitAsync();
            try
            {
                // The existence check and the save run under the same lock as
                // UpdateDataCacheAsync's delete and re-insert, so the row cannot vanish between
                // them. Each re-insert uses new ids, so an earlier row's id is gone after a push.
                if (await _propertyRepository.GetItemByIdAsync(property.Id) != null)
                    await _propertyRepository.UpdateAsync(property);
            }
            finally
            {
                propertyRepoSemaphore.Release();
            }
        }

        /// <summary>
        /// Made into a list so callers can test Any and then loop without querying the repository
        /// twice.
        /// </summary>
        private async Task<IEnumerable<DeviceInterfaceModel>> GetDeviceInterfacesAsync(DeviceModel device)
        {
            var deviceId = device.UserDeviceId;
            return (await _interfaceRepository.GetItemsAsync(intfs => intfs.UserDeviceId == deviceId)).ToList();
        }

        /// <summary>
        /// Declared properties are linked by the interface row's generated Id, not by name.
        /// </summary>
        private async Task<IEnumerable<DeviceInterfacePropertyModel>> GetDeviceInterfaceProperties(DeviceInterfaceModel interfaceModel)
        {
            var id = interfaceModel.Id;
            return (await _interfacePropertyRepository.GetItemsAsync(p => p.InterfaceId == id)).ToList();
        }

        private async Task<IEnumerable<DeviceInterfaceMethodModel>> GetDeviceInterfaceMethods(DeviceInterfaceModel interfaceModel)
        {
            var id = interfaceModel.Id;
            return (await _interfaceMethodRepository.GetItemsAsync(p => p.InterfaceId == id)).ToList();
        }

        /// <summary>
        /// Joins the declared methods of every cached interface in interface order; a device with
        /// nothing cached gives an empty list.
        /// </summary>
        public async Task<IEnumerable<DeviceInterfaceMethodModel>> GetDeviceMethodsAsync(DeviceModel device)
        {
            var methods = new List<DeviceInterfaceMethodModel>();

            var interfaces = await GetDeviceInterfacesAsync(device);
            foreach (var deviceInterface in interfaces)
            {
                var methodsIter = await _interfaceMethodRepository.GetItemsAsync(p => p.InterfaceId == deviceInterface.Id);
                methods.AddRange(methodsIter);
            }

            return methods;
        }

        /// <summary>
        /// Rebuilds the introspect cache; a null introspect leaves the existing cache as it is.
        /// </summary>
        private async Task UpdateIntrospectCacheAsync(DeviceModel device, IList<AJInterface> introspect)
        {
            if (introspect == null)
                return;

            //First remove all the cached interfaces
            var intfs = await GetDeviceInterfacesAsync(device);
            // Each interface is deleted with its declared properties and methods, so the rebuilt
            // rows get new ids and any interface id read earlier no longer matches.
            foreach (var interfaceModel in intfs)
            {
                await DeleteCachedInterfaceAsync(interfaceModel);
            }

            //Add all the interfaces in the introspect
            foreach (var ajInterface in introspect)
            {
                var interfaceModel = await InsertInterfaceToCacheAsync(device, ajInterface);

                //Insert the properties
                foreach (var ajInterfaceProperty in ajInterface.Properties)
                {
                    await InsertInterfacePropertyToCacheAsync(interfaceModel, ajInterfaceProperty);
                }

                //Delete all the properties that are not in the introspect
                await DeleteCachedPropertyValuesNotInIntrospect(device, ajInterface);

                //Insert the methods
                foreach (var ajInterfaceMethod in ajInterface.Methods)
                {
                    await InsertInterfaceMethodToCacheAsync(interfaceModel, ajInterfaceMethod);
                }
            }
        }

        /// <summary>
        /// Deletes this device's value rows in one interface whose names the new introspect no
        /// longer declares. Example: cached values A, B, C and declared A, C leave A and C.
        /// </summary>
        private async Task DeleteCachedPropertyValuesNotInIntrospect(DeviceModel device,
            AJInterface ajInterface)
        {
            await propertyRepoSemaphore.WaitAsync();

            try
            {
                var deviceId = device.UserDeviceId;

                // Made into a list before deleting, so the query is not enumerated while rows are
                // being removed.
                var propertiesCached = (await _propertyRepository
                    .GetItemsAsync(prop => prop.UserDeviceId == deviceId
                                           && prop.InterfaceName == ajInterface.Name)).ToList();

                foreach (var propertyModelInInterface in propertiesCached)
                {
                    if (ajInterface.Properties.Any(prop => prop.Name == propertyModelInInterface.Name))
                        continue;

                    await _propertyRepository.DeleteAsync(propertyModelInInterface);
                }
            }
            finally
            {
                propertyRepoSemaphore.Release();
            }
        }

        /// <summary>
        /// The enum values for access and data type are stored as ints, which UpdateDataCacheAsync
        /// later compares against the same enums.
        /// </summary>
        private async Task InsertInterfacePropertyToCacheAsync(DeviceInterfaceModel interfaceModel, AJProperty ajInterfaceProperty)
        {
            var interfaceProp = new DeviceInterfacePropertyModel
            {
                Id = Guid.NewGuid().ToString(),
                InterfaceId = interfaceModel.Id,
                AccessType = (int)ajInterfaceProperty.Access,
                TypeCode = (int)ajInterfaceProperty.DataType.TypeCode,
                Name = ajInterfaceProperty.Name
            };

            await _interfacePropertyRepository.InsertAsync(interfaceProp);
        }

        /// <summary>
        /// The interface name is stored on the method row as well as the interface id.
        /// </summary>
        private async Task InsertInterfaceMethodToCacheAsync(DeviceInterfaceModel interfaceModel, AJMethod ajInterfaceMethod)
        {
            var interfaceMet = new DeviceInterfaceMethodModel
            {
                Id = Guid.NewGuid().ToString(),
                InterfaceId = interfaceModel.Id,
                InterfaceName = interfaceModel.Name,
                MethodName = ajInterfaceMethod.Name,
            };

            await _interfaceMethodRepository.InsertAsync(interfaceMet);
        }

        /// <summary>
        /// Returns the new row so the caller can use its generated Id as the link for the
        /// interface's declared properties and methods.
        /// </summary>
        private async Task<DeviceInterfaceModel> InsertInterfaceToCacheAsync(DeviceModel device, AJInterface ajInterface)
        {
            //Add the new interface
            var newInterface = new DeviceInterfaceModel
            {
                Id = Guid.NewGuid().ToString(),
                UserDeviceId = device.UserDeviceId,
                IsSecure = ajInterface.IsSecure,
                Name = ajInterface.Name
            };

            await _interfaceRepository.InsertAsync(newInterface);
            return newInterface;
        }

        /// <summary>
        /// Children are deleted before the interface row, so no property or method row is left
        /// pointing at a deleted interface id.
        /// </summary>
        private async Task DeleteCachedInterfaceAsync(DeviceInterfaceModel interfaceModel)
        {
            var interfaceProperties = await GetDeviceInterfaceProperties(interfaceModel);
            foreach (var interfaceProperty in interfaceProperties)
            {
                await _interfacePropertyRepository.DeleteAsync(interfaceProperty);
            }

            var interfaceMethods = await GetDeviceInterfaceMethods(interfaceModel);
            foreach (var interfaceMethod in interfaceMethods)
            {
                await _interfaceMethodRepository.DeleteAsync(interfaceMethod);
            }

            await _interfaceRepository.DeleteAsync(interfaceModel);
        }

        /// <summary>
        /// Replaces a device's value rows for each interface named in data; errors are logged as
        /// warnings and not thrown, so callers carry on with whatever was written.
        /// </summary>
        private async Task UpdateDataCacheAsync(DeviceModel device, AJData data)
        {
            try
            {
                if (data == null || data.Interfaces == null)
                    return;

                var devinterfaces = await GetDeviceInterfacesAsync(device);
                // With no introspect cached, the pushed values are dropped and the service's full
                // data and introspect are used instead.
                if (devinterfaces == null || !devinterfaces.Any())
                {
                    //No interfaces cached yet, fetch the introspect from the service
                    var updateInfo = await GetAJDataAsync(device);
                    // A null result from GetAJDataAsync makes this line throw, which ends in the
                    // catch below, so nothing is written.
                    await UpdateIntrospectCacheAsync(device, updateInfo.Introspect);
                    data = updateInfo.Data;

                    devinterfaces = await GetDeviceInterfacesAsync(device);
                    if (devinterfaces == null || !devinterfaces.Any())
                        return;
                }

                foreach (var ajInterface in devinterfaces)
                {
                    var interfaceData = data.Interfaces.FirstOrDefault(p => p.InterfaceName == ajInterface.Name);
                    // Interfaces that the payload does not name keep their existing value rows.
                    if (interfaceData == null)
                        continue;

                    var properties = await _interfacePropertyRepository.GetItemsAsync(p => p.InterfaceId == ajInterface.Id);
                    var props = properties.ToList();

                    // Held for the delete and the re-insert together, so readers see either the
                    // old rows or the complete new set.
                    await propertyRepoSemaphore.WaitAsync();
                    try
                    {
                        //Remove the cached values of this interface
                        var cachedProperties = (await _propertyRepository.GetItemsAsync(prop => prop.UserDeviceId == device.UserDeviceId && prop.InterfaceName == ajInterface.Name)).ToList();
                        if (cachedProperties != null && cachedProperties.Any())
                        {
                            foreach (var cachedProperty in cachedProperties)
                            {
                                await _propertyRepository.DeleteAsync(cachedProperty);
                            }
                        }

                        // Only declared properties that also appear in the payload get a row.
                        // Example: declared A and B with a payload holding only A leaves one row,
                        // A, and B's old value is gone.
                        foreach (var ajProperty in props)
                        {
                            var currentProp = interfaceData.Properties.FirstOrDefault(p => p.Name == ajProperty.Name);
                            if (currentProp == null)
                                continue;

                            // Each row gets a new Guid, which is why a row read before this point
                            // fails UpdateCachedPropertyAsync's existence check afterwards.
                            var propertyModel = new DevicePropertyModel
                            {
                                Id = Guid.NewGuid().ToString(),
                                InterfaceName = interfaceData.InterfaceName,
                                Name = ajProperty.Name,
                                Value = currentProp.Value,
                                UserDeviceId = device.UserDeviceId,
                                CanWrite = ajProperty.AccessType == (int)AJPropertyAccessType.ReadWrite || ajProperty.AccessType == (int)AJPropertyAccessType.Writeonly,
                                DataType = ajProperty.TypeCode
                            };

                            await _propertyRepository.InsertAsync(propertyModel);
                        }
                    }
                    finally
                    {
                        propertyRepoSemaphore.Release();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Warning, this, () => "UpdateDataCacheAsync: " + ex.Message);
            }
        }

        /// <summary>
        /// Records the chosen default property's name and saves the device. LastUpdate is reset to
        /// DateTime.MinValue when there is no property or its value is null, so the next
        /// UpdateDataValuesAsync passes its timestamp check and fetches again.
        /// </summary>
        private async Task UpdatePropertyCache(DeviceModel device)
        {
            // Takes propertyRepoSemaphore through GetPropertiesAsync, so callers must not hold it.
            var currentProp = await GetDefaultPropertyAsync(device);

            if (currentProp != null)
            {
                device.DefaultPropertyName = currentProp.Name;

                if (currentProp.Value == null) //Ensures the device is updated in next requests
                {
                    device.LastUpdate = DateTime.MinValue;
                }
            }
            else
            {
                device.LastUpdate = DateTime.MinValue;
            }

            await _deviceRepository.UpdateAsync(device);
        }
        /// <summary>
        /// Fetches the device with its values and introspect from the service, and turns them into
        /// a DataUpdateInfo. Any exception, including a WebException after three retries, is logged
        /// as a warning and gives null, which callers treat as "no update".
        /// </summary>
        private async Task<DataUpdateInfo> GetAJDataAsync(DeviceModel device)
        {
            try
            {
                var deviceCarrier = await Policy
                    .Handle<WebException>()
                    .WaitAndRetryAsync(retryCount: 3, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(() => _deviceClient.GetDeviceWithDataAsync(device.UserDeviceId));

                var retVal = new DataUpdateInfo
                {
                    LastUpdate = deviceCarrier.Device.LastUpdate,
                    Data = new AJData(deviceCarrier.Data.ToString()),
                    Introspect = new List<AJInterface>()
                };

                foreach (var ajInterface in deviceCarrier.Introspect.Interfaces)
                {
                    retVal.Introspect.Add(new AJInterface(ajInterface.ToString()));
                }

                // The message is built inside a lambda, so the string is only formed if the logger
                // uses it; just the first interface name is logged.
                _logger.Log(LogLevel.Verbose, this, () => "Introspect for " + deviceCarrier.Device.Name + ": " + retVal.Introspect?.FirstOrDefault()?.Name);

                return retVal;
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Warning, this, () => $"GetAJDataAsync({device.UserDeviceId}): {ex.Message}");
                return null;
            }
        }

        #endregion
    }
}
