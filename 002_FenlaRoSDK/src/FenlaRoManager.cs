/*
 * Keeps one process-wide SDK instance that wires a platform's providers and the SDK's services
 * into a SimpleInjector container. It then exposes device, group, time series and SmartLinkUp
 * operations as thin calls into those services. InitializeAsync must run first: until then the
 * service fields are null and the pass-through calls throw. Service events are re-raised with this
 * object as sender, and the manager raises GroupUpdated itself after its own group edits. SetState
 * raises StateChanged only on a real change. _notifiedDeviceIds decides whether push updates need
 * a restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Services;
using SimpleInjector;

namespace FenlaRo.SDK
{
    /// <summary>
    /// The SDK's entry point. InitializeAsync lets the platform register its providers in Container
    /// (IAuthenticationProvider, INetworkProvider, IReachabilityProvider, IRepositoryDictionaryProvider,
    /// ITaskProvider and optionally ILoggingProvider), registers the SDK's repositories, clients and
    /// services, and starts loading the signed-in user's devices, groups and push updates.
    /// </summary>
    public class FenlaRoManager
    {
        /// <summary>
        /// Resolved once from Container during InitializeAsync; null before that.
        /// </summary>
        private IDeviceService _deviceService;
        private IDeviceDataService _deviceDataService;
        private IGroupService _groupService;
        private ITimeSeriesService _timeSeriesService;
        private INetworkService _networkService;
        private ISmartLinkUpService _smartLinkUpService;
        private ITaskProvider _taskProvider;
        /// <summary>
        /// Holds the sorted user device ids that push updates were last started for. Null means
        /// none is known, so the next restart always runs.
        /// </summary>
        private List<int> _notifiedDeviceIds;

        /// <summary>
        /// Created eagerly, and a platform reaches the container through this instance.
        /// </summary>
        public static FenlaRoManager Current { get; } = new FenlaRoManager();

        /// <summary>
        /// InitializeAsync replaces this with a fresh container, so anything registered in the
        /// initial one before then is discarded.
        /// </summary>
        public Container Container { get; private set; } = new Container();

        public bool IsInitialized { get; private set; }

        public SDKState State { get; private set; } = SDKState.Starting;

        public IPreferenceService Preferences { get; private set; }

        public IApplicationInfoProvider AppInfoProvider { get; private set; }

        public IAuthenticationService Authentication { get; private set; }

        public ILoggingService Logging { get; private set; }

        /// <summary>
        /// Reads through _networkService, so it throws NullReferenceException before
        /// initialization.
        /// </summary>
        public bool IsInternetAvailable => _networkService.GetIsInternetAvailable();

        public bool IsCellularNetwork => _networkService.GetIsOnCellularNetwork();

        /// <summary>
        /// StateChanged and the forwarded events fire on whatever thread raised them. Only the
        /// DeviceUpdated calls made by GetDevicesAsync are moved to the main thread.
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<AuthenticationChangedEventArgs> AuthenticatedChanged;
        public event EventHandler<DeviceUpdatedEventArgs> DeviceUpdated;
        public event EventHandler<DeviceDeletedEventArgs> DeviceDeleted;
        public event EventHandler<DeviceDataSubscribedEventArgs> DeviceDataSubscribed;
        public event EventHandler<GroupUpdatedEventArgs> GroupUpdated;
        public event EventHandler<GroupsUpdatedEventArgs> GroupsUpdated;
        public event EventHandler<GroupDeletedEventArgs> GroupDeleted;
        public event EventHandler<NotificationStatusChangedEventArgs> NotificationStatusChanged;
        public event EventHandler<SmartLinkUpStateChangedEventArgs> SmartLinkUpStateChanged;

        public async Task InitializeAsync(string appId, string appSecret, IFenlaRoPlatform platform)
        {
            // A second call returns at once and ignores its arguments, including a different
            // platform.
            if (IsInitialized)
                return;

            AppInfoProvider = new ApplicationInfoProvider { ApplicationId = appId, ApplicationSecret = appSecret };

            Container = new Container();
            // A later registration of the same service replaces the earlier one instead of
            // throwing. This lets a platform re-register a service that was registered before it,
            // such as IWrfHttpProvider.
            Container.Options.AllowOverridingRegistrations = true;
            Container.RegisterSingleton<IWrfHttpProvider, WrfHttpProvider>();
            // The platform registers its providers into the new Container here. Every registration
            // must come before the first GetInstance, because SimpleInjector locks the container
            // once it resolves anything.
            await platform.InitializeAsync();
            RegisterServices();

            _taskProvider = Container.GetInstance<ITaskProvider>();
            Logging = Container.GetInstance<ILoggingService>();
            // ILoggingProvider is optional and GetInstance throws for an unregistered service, so
            // the registrations are checked first.
            if (Container.GetCurrentRegistrations().Any(r => r.ServiceType == typeof(ILoggingProvider)))
                await Logging.AddProviderAsync(Container.GetInstance<ILoggingProvider>());
            Preferences = Container.GetInstance<IPreferenceService>();
            Authentication = Container.GetInstance<IAuthenticationService>();
            _networkService = Container.GetInstance<INetworkService>();
            _deviceService = Container.GetInstance<IDeviceService>();
            _deviceDataService = Container.GetInstance<IDeviceDataService>();
            _groupService = Container.GetInstance<IGroupService>();
            _timeSeriesService = Container.GetInstance<ITimeSeriesService>();
            _smartLinkUpService = Container.GetInstance<ISmartLinkUpService>();

            // Each handler re-raises with this manager as sender, so subscribers never see the
            // service itself.
            Authentication.AuthenticatedChanged += (s, e) => AuthenticatedChanged?.Invoke(this, e);
            _deviceDataService.DeviceDataUpdated += (s, e) => DeviceUpdated?.Invoke(this, e);
            _deviceDataService.DeviceDataSubscribed += (s, e) => DeviceDataSubscribed?.Invoke(this, e);
            _deviceDataService.NotificationsConnected += (s, e) => OnNotificationStatus(NotificationStatus.Connected);
            _deviceDataService.NotificationsDisconnected += (s, e) => OnNotificationStatus(NotificationStatus.Disconnected);
            _deviceDataService.NotificationsReconnected += (s, e) => OnNotificationStatus(NotificationStatus.Reconnected);
            _deviceDataService.NotificationConnectionSlow += (s, e) => OnNotificationStatus(NotificationStatus.ConnectionSlow);
            _deviceDataService.NotificationConnectionError += (s, e) => OnNotificationStatus(NotificationStatus.Error);
            _deviceService.DeviceDeleted += (s, e) => DeviceDeleted?.Invoke(this, e);
            _groupService.GroupsUpdated += (s, e) => GroupsUpdated?.Invoke(this, e);
            _groupService.GroupDeleted += (s, e) => GroupDeleted?.Invoke(this, e);
            _smartLinkUpService.StateChanged += (s, e) => SmartLinkUpStateChanged?.Invoke(this, e);

            // Marked initialized before loading starts, so callers can use the manager while
            // devices are still coming in.
            IsInitialized = true;
            SetState(SDKState.Initialized);
            Logging.Log(LogLevel.Information, this, () => "FenlaRoManager initialized");

            // Not awaited, so InitializeAsync returns before any device loads. LoadAsync catches
            // and logs its own exceptions.
            _ = LoadAsync();
        }

        private void RegisterServices()
        {
            // Open generic registration: for a model type M, IRepository<M> resolves to a single
            // Repository<M>.
            Container.RegisterSingleton(typeof(IRepository<>), typeof(Repository<>));
            Container.RegisterSingleton(typeof(IAsyncRepository<>), typeof(AsyncRepository<>));
            Container.RegisterSingleton<ILoggingService, LoggingService>();
            Container.RegisterSingleton<IPreferenceService, PreferenceService>();
            // Each client sets the base address of its own provider before every request, so every
            // client gets a provider of its own; verification would call that a lifestyle mismatch.
            Container.Options.SuppressLifestyleMismatchVerification = true;
            // SimpleInjector would otherwise verify the whole container on first resolve. With
            // this off, a broken registration surfaces only when that service is resolved.
            Container.Options.EnableAutoVerification = false;
            // Transient, so each consumer gets its own APIClientProvider, though all of them share
            // one static HttpClient.
            Container.Register<IAPIClientProvider, APIClientProvider>();
            Container.RegisterSingleton<INetworkService, NetworkService>();
            Container.RegisterSingleton<IAccountClient, AccountClient>();
            Container.RegisterSingleton<IAuthenticationService, AuthenticationService>();
            Container.RegisterSingleton<IDeviceClient, DeviceClient>();
            Container.RegisterSingleton<IDeviceDataClient, DeviceDataClient>();
            Container.RegisterSingleton<IGroupClient, GroupClient>();
            Container.RegisterSingleton<ITimeSeriesClient, TimeSeriesClient>();
            Container.RegisterSingleton<IDeviceService, DeviceService>();
            Container.RegisterSingleton<IDeviceDataService, DeviceDataService>();
            Container.RegisterSingleton<IGroupService, GroupService>();
            Container.RegisterSingleton<ITimeSeriesService, TimeSeriesService>();
            Container.RegisterSingleton<ITermsService, TermsService>();
            Container.RegisterSingleton<ISmartLinkUpService, SmartLinkUpService>();
        }

        /// <summary>
        /// For a signed-in user: cached devices first, then groups, devices and their data from
        /// the service, then push updates for the devices.
        /// </summary>
        private async Task LoadAsync()
        {
            try
            {
                // Only an ErrorCode of 0 continues. A null result gives a null ErrorCode, which
                // differs from 0, so that returns too.
                if ((await Authentication.TryGetIsAuthenticatedAsync())?.ErrorCode != 0)
                    return;

                // The state path is LoadingDevices, then UpdatingDevicesFromCloud and
                // UpdatingDataFromCloud inside GetDevicesAsync, then Initialized. The second
                // Initialized set in the finally block raises no event because nothing changed.
                SetState(SDKState.LoadingDevices);
                await _deviceService.GetCachedDevicesAsync();
                await GetGroupsAsync();
                await GetDevicesAsync();
            }
            catch (Exception ex)
            {
                Logging.Log(LogLevel.Error, this, () => "Loading failed: " + ex.Message);
            }
            finally
            {
                // Also runs after the early return and after a failure, so State never stays at
                // LoadingDevices.
                SetState(SDKState.Initialized);
            }
        }

        /// <summary>
        /// The old state is captured before the assignment so handlers receive both states.
        /// </summary>
        private void SetState(SDKState state)
        {
            var oldState = State;
            State = state;
            if (oldState != state)
                StateChanged?.Invoke(this, new StateChangedEventArgs(oldState, state));
        }

        private void OnNotificationStatus(NotificationStatus status)
        {
            NotificationStatusChanged?.Invoke(this, new NotificationStatusChangedEventArgs(status));
        }

        #region Network

        public Task<WifiNetworkCarrier> GetCurrentWifiNetworkAsync()
        {
            return _networkService.GetCurrentWifiNetwork();
        }

        #endregion

        #region Devices

        public Task<IEnumerable<DeviceModel>> GetCachedDevicesAsync()
        {
            return _deviceService.GetCachedDevicesAsync();
        }

        /// <summary>
        /// Refreshes the devices from the service and, where needed, their data, raising
        /// DeviceUpdated for each, and (re)starts push updates for them.
        /// </summary>
        public async Task<IEnumerable<DeviceModel>> GetDevicesAsync()
        {
            SetState(SDKState.UpdatingDevicesFromCloud);
            try
            {
                // Materialized once, so the same list drives the events, the push restart and the
                // return value.
                var devices = (await _deviceService.GetDevicesAsync()).ToList();

                SetState(SDKState.UpdatingDataFromCloud);
                foreach (var device in devices)
                {
                    // Data are read when none are cached; from then on push updates keep them, and
                    // reading them again would rebuild the cache under a push.
                    var properties = await _deviceDataService.GetPropertiesAsync(device);
                    // If a device still has no properties after the update, the empty list is
                    // passed on to GetDefaultPropertyAsync and to the event.
                    if (!properties.Any())
                    {
                        await _deviceDataService.UpdateDataValuesAsync(device);
                        properties = await _deviceDataService.GetPropertiesAsync(device);
                    }
                    var defaultProperty = await _deviceDataService.GetDefaultPropertyAsync(device, properties);
                    // Raised on the main thread one device at a time; awaiting it keeps the events
                    // in list order.
                    await _taskProvider.ExecuteOnMainThreadAsync(() =>
                        DeviceUpdated?.Invoke(this, new DeviceUpdatedEventArgs(device, defaultProperty, properties)));
                }

                // A failure for any device ends the loop and skips this restart. The exception
                // propagates after the finally block resets State.
                await RestartDeviceNotificationUpdatesAsync(devices);
                return devices;
            }
            finally
            {
                SetState(SDKState.Initialized);
            }
        }

        /// <summary>
        /// Creates the device in the service; it carries the token SmartLinkUp hands the heater.
        /// </summary>
        public Task<DeviceModel> CreateNewDevice(string name)
        {
            // Returns the model from GetTokenForNewDevice, with the name passed straight through.
            return _deviceService.GetTokenForNewDevice(name);
        }

        public Task DeleteDeviceAsync(DeviceModel device)
        {
            return _deviceService.DeleteDeviceAsync(device);
        }

        public Task UpdateDeviceNameAsync(DeviceModel device)
        {
            return _deviceService.UpdateDeviceNameAsync(device);
        }

        public Task<IEnumerable<DevicePropertyModel>> GetDevicePropertiesAsync(DeviceModel device)
        {
            return _deviceDataService.GetPropertiesAsync(device);
        }

        public Task<DevicePropertyModel> GetDefaultPropertyAsync(DeviceModel device)
        {
            return _deviceDataService.GetDefaultPropertyAsync(device);
        }

        public Task<bool> UpdateDevicePropertyValueAsync(DeviceModel device, string propertyName, string value)
        {
            return _deviceDataService.UpdateDevicePropertyValue(device, propertyName, value);
        }

        public Task CallDeviceMethodAsync(DeviceModel device, string interfaceName, string methodName, params object[] args)
        {
            return _deviceDataService.CallDeviceMethod(device, interfaceName, methodName, args);
        }

        public Task<IEnumerable<DevicePropertyModel>> GetTimeSeriesAsync(DeviceModel device, string interfaceName,
            string propertyName, DateTimePeriod period)
        {
            // Now is read once, so the start and end of the period come from the same local
            // instant.
            var now = DateTime.Now;
            return _timeSeriesService.GetTimeSeriesAsync(device, interfaceName, propertyName,
                DateTimeHelper.GetStartDateForPeriod(now, period), DateTimeHelper.GetEndDateForPeriod(now, period));
        }

        #endregion

        #region Groups

        public Task<IEnumerable<GroupModel>> GetCachedGroupsAsync()
        {
            return _groupService.GetCachedGroupsAsync();
        }

        public Task<GroupModel> GetCachedGroupAsync(int groupId)
        {
            return _groupService.GetCachedGroupAsync(groupId);
        }

        /// <summary>
        /// Returns the cached groups; the service's groups follow through GroupsUpdated.
        /// </summary>
        public Task<IEnumerable<GroupModel>> GetGroupsAsync()
        {
            return _groupService.GetGroupsAsync();
        }

        public async Task<GroupModel> AddNewGroup(string name, GroupModel parentGroup)
        {
            var group = await _groupService.CreateNewGroup(name, parentGroup);
            // Raised on the calling thread, and only after the create succeeds; a failure raises
            // no event.
            GroupUpdated?.Invoke(this, new GroupUpdatedEventArgs(group));
            return group;
        }

        public async Task UpdateGroupNameAsync(GroupModel group)
        {
            await _groupService.UpdateGroupNameAsync(group);
            GroupUpdated?.Invoke(this, new GroupUpdatedEventArgs(group));
        }

        public Task DeleteGroupAsync(GroupModel group)
        {
            return _groupService.DeleteGroupAsync(group);
        }

        public async Task AddDeviceToGroupAsync(GroupModel group, DeviceModel device)
        {
            await _groupService.AddDeviceToGroupAsync(group, device);
            // The event carries the group re-read from cache by GroupId, not the object that was
            // passed in.
            GroupUpdated?.Invoke(this, new GroupUpdatedEventArgs(await _groupService.GetCachedGroupAsync(group.GroupId)));
        }

        #endregion

        #region SmartLinkUp

        public Task<SmartLinkUpResultCarrier> SmartLinkUpDeviceAsync(string deviceToken, string ssid, string bssid,
            string password, string hostAddress, int timeoutSeconds, int timeZone, DayLightSavingTimeZone dstZone)
        {
            // Seconds become milliseconds, so 30 gives 30000. Values above 2147483 wrap around in
            // int arithmetic. The fixed false argument is not exposed to callers.
            return _smartLinkUpService.StartSmartLinkUpAsync(deviceToken, ssid, bssid, password, hostAddress, false,
                timeZone, dstZone, timeoutSeconds * 1000);
        }

        public Task<bool> CancelSmartLinkupAsync()
        {
            return _smartLinkUpService.StopSmartLinkUpAsync();
        }

        #endregion

        #region Push updates

        public async Task OnPausedAsync()
        {
            // Forgets the started ids so that OnResumedAsync cannot skip its restart as unchanged.
            _notifiedDeviceIds = null;
            await _deviceDataService.StopDeviceNotificationUpdatesAsync();
        }

        public async Task OnResumedAsync()
        {
            // Resuming uses the cached device list and sends no request for the service's list.
            await RestartDeviceNotificationUpdatesAsync(await _deviceService.GetCachedDevicesAsync());
        }

        /// <summary>
        /// Push updates are restarted only when the set of devices changed, so updates are not
        /// lost while the connection is rebuilt for nothing.
        /// </summary>
        private async Task RestartDeviceNotificationUpdatesAsync(IEnumerable<DeviceModel> devices)
        {
            // Sorting makes order irrelevant: ids 5,2 and 2,5 both give [2,5] and match.
            // Duplicates are kept, so 2,2,5 does not match 2,5.
            var ids = devices.Select(d => d.UserDeviceId).OrderBy(id => id).ToList();
            if (_notifiedDeviceIds != null && ids.SequenceEqual(_notifiedDeviceIds))
                return;

            _notifiedDeviceIds = ids;
            // The previous subscription is stopped before the new device set is subscribed.
            await _deviceDataService.StopDeviceNotificationUpdatesAsync();
            await _deviceDataService.StartDeviceNotificationUpdatesAsync(devices);
        }

        #endregion
    }
}
