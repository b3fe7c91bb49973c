/*
 * Keeps a local store of heaters and heater groups (top-level places, and rooms beneath them) in
 * step with FenlaRoManager, and works out each group's summary figures from the heaters and
 * subgroups it holds. InitializeAsync builds a SimpleInjector container, opens the repositories
 * and subscribes to FenlaRoManager's device, group and notification events; the handlers upsert or
 * delete local records, then call RequestUpdateCalculations. That method climbs from a group to
 * its parents. Changes are raised to the UI as Heater, Zone and House events on the main thread.
 * Week programs are assigned at place, room or heater level, and heater status notifications are
 * kept enabled on a timer.
 */
using System;
using Newtonsoft.Json;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Services;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using NControl.Mvvm;
using SmartHeater.Localization;
using SmartHeater.Models.WeekPrograms;
using SmartHeater.Services;
using SimpleInjector;
using Container = SimpleInjector.Container;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Humanizer;

namespace SmartHeater
{
    public sealed partial class PlaceManager
    {
        /// <summary>
        /// Lazily created singleton instance; volatile so the unlocked null check in Current sees a
        /// fully built object.
        /// </summary>
        static volatile PlaceManager _instance;
        static object _syncRoot = new object();

        /// <summary>
        /// Set inside InitializeAsync, so every member that reads a repository or service needs
        /// initialization to have finished first.
        /// </summary>
        private IAsyncRepository<HeaterModel> _heaterRepository;
        private IAsyncRepository<BrasaviaGroupModel> _groupRepository;
        private IWeekProgramService _weekProgramService;
        private IHeaterService _heaterService;

        /// <summary>
        /// Time of the last enable_notify request per device, keyed by the device id as a string;
        /// used by EnableStatusNotificationsAsync.
        /// </summary>
        private ConcurrentDictionary<string, DateTimeOffset?> _localEnableTimes;

        bool _isInitialized;
        public event EventHandler<HeaterUpdatedEventArgs> HeaterUpdated;
        public event EventHandler<HeaterDeletedEventArgs> HeaterDeleted;
        public event EventHandler<ZoneUpdatedEventArgs> ZoneUpdated;
        public event EventHandler<ZoneDeletedEventArgs> ZoneDeleted;
        public event EventHandler<HouseUpdatedEventArgs> HouseUpdated;
        public event EventHandler<HouseDeletedEventArgs> HouseDeleted;

        /// <summary>
        /// Lifetime of status notifications in minutes; callers pass it as seconds, so 5 becomes
        /// 300.
        /// </summary>
        readonly int RESUME_NOTIFICATION_MINUTES = 5;
        /// <summary>
        /// Heater modes that count toward a group's Modes and target temperatures in
        /// RequestUpdateCalculations.
        /// </summary>
        private readonly List<HeaterMode> EvaluatedStates;

        /// <summary>
        /// Milliseconds HardReload keeps CanRefresh false before its one-shot timer sets it back to
        /// true.
        /// </summary>
        private int refreshTimeDelay = 5000;
        private Dictionary<int, long> lastProgrammedDevices = new Dictionary<int, long>();

        private PlaceManager()
        {
            // Active, Overridden and Waiting count as evaluated states; Off and other modes are
            // handled separately in RequestUpdateCalculations.
            EvaluatedStates = new List<HeaterMode> { HeaterMode.Active, HeaterMode.Overridden, HeaterMode.Waiting };
        }

        public static PlaceManager Current
        {
            get
            {
                // Double-checked locking: the outer check avoids the lock once the instance
                // exists, and the inner check stops two threads that both saw null from each
                // creating one.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new PlaceManager();
                    }
                }
                return _instance;
            }
        }


        /// <summary>
        /// Runs its setup only once; later calls return at once, even while the first call is still
        /// running.
        /// </summary>
        public async Task InitializeAsync(IRepositoryPlatform repositoryPlatform)
        {
            // The flag is set before any await, so a second call made during setup returns without
            // registering everything again.
            if (!_isInitialized)
                _isInitialized = true;
            else
                return;
            // The flag is cleared again when FenlaRoManager is missing, so a call after it is
            // initialized does the work.
            if (!FenlaRoManager.Current.IsInitialized)
            {
                _isInitialized = false;
                throw new InvalidOperationException("Please initialize FenlaRoManager before initializing the HouseManager");
            }

            // A fresh container per initialization; unregistered concrete types can also be
            // resolved.
            Container = new Container();
            Container.Options.ResolveUnregisteredConcreteTypes = true;
            // Registration, storage set-up and event wiring run on a thread-pool thread, and the
            // caller awaits all of it.
            await Task.Run(async () =>
            {

                Container.RegisterSingleton<ILoggingService, LoggingService>();
                Container.RegisterSingleton<IHeaterService, HeaterService>();
                Container.RegisterSingleton<IRepository<HeaterModel>, Repository<HeaterModel>>();
                Container.RegisterSingleton<IAsyncRepository<HeaterModel>, AsyncRepository<HeaterModel>>();
                Container.RegisterSingleton<IRepository<BrasaviaGroupModel>, Repository<BrasaviaGroupModel>>();
                Container.RegisterSingleton<IAsyncRepository<BrasaviaGroupModel>, AsyncRepository<BrasaviaGroupModel>>();
                Container.RegisterSingleton<IRepository<PlaceWeekProgram>, Repository<PlaceWeekProgram>>();
                Container.RegisterSingleton<IAsyncRepository<PlaceWeekProgram>, AsyncRepository<PlaceWeekProgram>>();
                Container.RegisterSingleton<IRepository<ZoneWeekProgram>, Repository<ZoneWeekProgram>>();
                Container.RegisterSingleton<IAsyncRepository<ZoneWeekProgram>, AsyncRepository<ZoneWeekProgram>>();
                Container.RegisterSingleton<IRepository<ZoneDayProgram>, Repository<ZoneDayProgram>>();
                Container.RegisterSingleton<IAsyncRepository<ZoneDayProgram>, AsyncRepository<ZoneDayProgram>>();
                Container.RegisterSingleton<IWeekProgramService, WeekProgramService>();

                // The repository platform is initialized before any repository, since each
                // repository is opened after it.
                await repositoryPlatform.InitializeAsync();

                // Each async repository is resolved and cast to its concrete type so its own
                // InitializeAsync can run; as they are singletons, the instances stored below are
                // the same opened objects.
                await ((AsyncRepository<BrasaviaGroupModel>)Container.GetInstance<IAsyncRepository<BrasaviaGroupModel>>()).InitializeAsync();
                await ((AsyncRepository<HeaterModel>)Container.GetInstance<IAsyncRepository<HeaterModel>>()).InitializeAsync();
                await ((AsyncRepository<PlaceWeekProgram>)Container.GetInstance<IAsyncRepository<PlaceWeekProgram>>()).InitializeAsync();
                await ((AsyncRepository<ZoneWeekProgram>)Container.GetInstance<IAsyncRepository<ZoneWeekProgram>>()).InitializeAsync();
                await ((AsyncRepository<ZoneDayProgram>)Container.GetInstance<IAsyncRepository<ZoneDayProgram>>()).InitializeAsync();


                _groupRepository = Container.GetInstance<IAsyncRepository<BrasaviaGroupModel>>();
                _heaterRepository = Container.GetInstance<IAsyncRepository<HeaterModel>>();
                Logging = Container.GetInstance<ILoggingService>();
                // The platform's logging provider, when it registered one, receives the log.
                foreach (var provider in Container.GetCurrentRegistrations().Where(r => r.ServiceType == typeof(ILoggingProvider)))
                    await Logging.AddProviderAsync((ILoggingProvider)provider.GetInstance());
                _heaterService = Container.GetInstance<IHeaterService>();
                _weekProgramService = Container.GetInstance<IWeekProgramService>();

                // Created here rather than in the constructor, so it exists only after
                // initialization.
                _localEnableTimes = new ConcurrentDictionary<string, DateTimeOffset?>();

                // Hook up to event notifications from the FenlaRoManager
                FenlaRoManager.Current.GroupUpdated += GroupUpdated;
                // Handlers are wired only after repositories and services are ready, because each
                // handler reads them.
                FenlaRoManager.Current.GroupsUpdated += GroupsUpdated;
                FenlaRoManager.Current.GroupDeleted += GroupDeleted;
                FenlaRoManager.Current.DeviceUpdated += DeviceUpdated;
                FenlaRoManager.Current.DeviceDeleted += DeviceDeleted;
                FenlaRoManager.Current.DeviceDataSubscribed += DeviceSubscribed;
                FenlaRoManager.Current.NotificationStatusChanged += OnNotificationStatusChanged;

                // The message is a lambda, so the text is built only if the logger asks for it.
                Logging.Log(LogLevel.Information, this, () => "House Manager Initialized Successfully");
            });
        }

        /// <summary>
        /// The container built by InitializeAsync; null until then.
        /// </summary>
        public SimpleInjector.Container Container { get; set; }

        public ILoggingService Logging { get; private set; }

        public bool IsInitialized { get { return _isInitialized; } }
        /// <summary>
        /// Set false by HardReload and back to true by its timer after refreshTimeDelay.
        /// </summary>
        public bool CanRefresh { get; internal set; }

        /// <summary>
        /// Async void event handler; UpdateHeaterAsync catches and logs its own errors.
        /// </summary>
        private async void DeviceUpdated(object sender, DeviceUpdatedEventArgs e)
        {
            await UpdateHeaterAsync(e.Device, e.Properties);
        }

        private async void DeviceSubscribed(object sender, DeviceDataSubscribedEventArgs e)
        {
            try
            {
                var heaterModel = await _heaterRepository.GetItemByIdAsync(e.DeviceId);
                // A device without a heater record has nothing to enable yet.
                if (heaterModel == null)
                    return;
                var device = heaterModel.ToDeviceModel();

                // Passes false for ignoreTimestamps, so a request is sent only when the stored
                // NotificationsEnabledUntil has passed.
                await EnableStatusNotificationsAsync(device, RESUME_NOTIFICATION_MINUTES * 60, false);
            }
            catch (Exception ex)
            {
                Logging.Log(LogLevel.Error, this, () => ex.Message);
            }
        }

        private async void DeviceDeleted(object sender, DeviceDeletedEventArgs e)
        {
            try
            {
                // Recalculates the group while the heater is still stored; DeleteHeaterAsync then
                // recalculates the heater's parent again after removing it.
                await RequestUpdateCalculations(e.Device.GroupId);
                await DeleteHeaterAsync(e.Device);
            }
            catch (Exception ex)
            {
                // Logged, not rethrown, as in DeviceSubscribed.
                Logging.Log(LogLevel.Error, this, () => ex.Message);
            }
        }

        /// <summary>
        /// Async void handler without a catch; the group is recalculated from its stored record
        /// first, then the incoming group data is saved.
        /// </summary>
        private async void GroupUpdated(object sender, GroupUpdatedEventArgs e)
        {
            await RequestUpdateCalculations(e.UpdatedGroup.GroupId);
            await UpdateGroupAsync(e.UpdatedGroup);
        }

        /// <summary>
        /// Groups are saved one after another in the order received; no recalculation is requested
        /// here.
        /// </summary>
        private async void GroupsUpdated(object sender, GroupsUpdatedEventArgs e)
        {
            foreach (var group in e.UpdatedGroups)
            {
                await UpdateGroupAsync(group);
            }
        }

        private async void GroupDeleted(object sender, GroupDeletedEventArgs e)
        {
            try
            {
                await DeleteGroupAsync(e.Group);
            }
            catch (Exception ex)
            {
                // Logged, not rethrown, as in DeviceSubscribed.
                Logging.Log(LogLevel.Error, this, () => ex.Message);
            }
        }

        /// <summary>
        /// Logs every status change, but acts only on Connected and Reconnected.
        /// </summary>
        private async void OnNotificationStatusChanged(object sender, NotificationStatusChangedEventArgs e)
        {
            Logging.Log(LogLevel.Information, this, () => "Notification status: " + e.Status);
            // After the push connection comes back, status notifications that ran out are renewed.
            if (e.Status != NotificationStatus.Connected && e.Status != NotificationStatus.Reconnected)
                return;

            try
            {
                // Each stored heater goes through the same timestamp check as in DeviceSubscribed,
                // so heaters whose notifications are still enabled are skipped.
                foreach (var heater in await _heaterRepository.GetItemsAsync())
                    await EnableStatusNotificationsAsync(heater.ToDeviceModel(), RESUME_NOTIFICATION_MINUTES * 60, false);
            }
            catch (Exception ex)
            {
                Logging.Log(LogLevel.Error, this, () => ex.Message);
            }
        }

        public void AddToLastUpdated(int userDeviceId)
        {
        }

        #region Heaters

        /// <summary>
        /// Returns heaters whose ParentId equals the given group id.
        /// </summary>
        public Task<IEnumerable<HeaterModel>> GetHeatersAsync(int parentId)
        {
            return _heaterRepository.GetItemsAsync(h => h.ParentId == parentId);
        }

        /// <summary>
        /// Upserts a heater from device data keyed by UserDeviceId, recalculates its group, then
        /// raises HeaterUpdated with the stored model; a null device does nothing.
        /// </summary>
        public async Task UpdateHeaterAsync(DeviceModel device, IEnumerable<DevicePropertyModel> properties)
        {
            try
            {
                if (device != null)
                {
                    var heaterToUpdate = await _heaterRepository.GetItemByIdAsync(device.UserDeviceId.ToString());
                    if (heaterToUpdate != null)
                    {
                        // An existing record is updated in place so fields not carried by the
                        // device data stay as stored.
                        heaterToUpdate.UpdateFromModel(device, properties);
                        await _heaterRepository.UpdateAsync(heaterToUpdate);
                    }
                    else
                    {
                        heaterToUpdate = new HeaterModel(device, properties);
                        await _heaterRepository.InsertAsync(heaterToUpdate);
                    }

                    // The device's GroupId is the group recalculated; the recalculation also
                    // climbs to that group's parents.
                    await RequestUpdateCalculations(device.GroupId);
                    // HeaterUpdated is raised on the UI thread, so subscribers may touch views.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HeaterUpdated?.Invoke(this, new HeaterUpdatedEventArgs(heaterToUpdate));
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the full exception text and not rethrown, so callers
                // and event handlers carry on.
                Logging.Log(LogLevel.Error, this, () => "UpdateHeaterAsync - Could not Update Heater Async: " + ex.ToString());
            }
        }

        /// <summary>
        /// Has no catch, so repository or week-program failures reach the caller; unknown devices
        /// are ignored.
        /// </summary>
        public async Task DeleteHeaterAsync(DeviceModel device)
        {
            var heaterToDelete = await _heaterRepository.GetItemByIdAsync(device.UserDeviceId.ToString());
            if (heaterToDelete != null)
            {
                await _heaterRepository.DeleteAsync(heaterToDelete);
                // Removes the zone programs held under the heater's id, as a heater standing
                // directly in a place gets its own zone week programs.
                await _weekProgramService.DeleteCompleteZone(heaterToDelete.Id);
                
                // Recalculates the group the heater belonged to, now without it.
                await RequestUpdateCalculations(heaterToDelete.ParentId);
                Device.BeginInvokeOnMainThread(() =>
                {
                    HeaterDeleted?.Invoke(this, new HeaterDeletedEventArgs(heaterToDelete));
                });
            }
        }

        #endregion


        #region Groups

        /// <summary>
        /// Upserts a group keyed by GroupId and raises Zone or House updated, depending on whether
        /// it has a parent; null is ignored.
        /// </summary>
        public async Task UpdateGroupAsync(GroupModel group)
        {
            try
            {
                if (group != null)
                {
                    var groupToUpdate = await _groupRepository.GetItemByIdAsync(group.GroupId.ToString());
                    if (groupToUpdate != null)
                    {
                        groupToUpdate.UpdateFromModel(group);
                        await _groupRepository.UpdateAsync(groupToUpdate);
                    }
                    else
                    {
                        groupToUpdate = new BrasaviaGroupModel(group);
                        await _groupRepository.InsertAsync(groupToUpdate);
                    }
                    
                    // No recalculation here; the GroupUpdated handler requests it before calling
                    // this method.
                    SendGroupUpdate(groupToUpdate);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(LogLevel.Error, this, () => "UpdateGroupAsync - Could not Update Group Async: " + ex.ToString());
            }
        }

        /// <summary>
        /// Deletes the local group record and its week programs, then raises ZoneDeleted for a room
        /// or HouseDeleted for a place.
        /// </summary>
        public async Task DeleteGroupAsync(GroupModel group)
        {
            var groupToDelete = await _groupRepository.GetItemByIdAsync(group.GroupId.ToString());
            if (groupToDelete != null)
            {
                await _groupRepository.DeleteAsync(groupToDelete);
                // A place without a parent loses all place programs for its ZoneId; a room loses
                // only its own zone programs.
                if (!groupToDelete.ParentId.HasValue)
                    await _weekProgramService.DeleteAllPlaceProgramForZone(groupToDelete.ZoneId);
                else
                    await _weekProgramService.DeleteCompleteZone(groupToDelete.ZoneId);

                if(groupToDelete.ParentId.HasValue)
                {
                    // Only rooms have a parent to recalculate; a deleted place has no parent.
                    await RequestUpdateCalculations(groupToDelete.ParentId);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ZoneDeleted?.Invoke(this, new ZoneDeletedEventArgs(groupToDelete));
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HouseDeleted?.Invoke(this, new HouseDeletedEventArgs(groupToDelete));
                    });
                }
                
            }
        }

        /// <summary>
        /// A null parentId matches groups without a parent, which are the places; a group id
        /// returns that group's rooms.
        /// </summary>
        public Task<IEnumerable<BrasaviaGroupModel>> GetBrasaviaGroupsAsync(int? parentId)
        {
            return _groupRepository.GetItemsAsync(z => z.ParentId == parentId);
        }

        #endregion


        #region Chain

        /// <summary>
        /// Works through FenlaRoManager and needs a connection, else throws
        /// InternetNotAvailableException before deleting anything.
        /// </summary>
        public async Task CascadeDeleteRoomAsync(GroupModel zone)
        {
            if (!FenlaRoManager.Current.IsInternetAvailable) { throw new InternetNotAvailableException(); } ;
            var devices = await FenlaRoManager.Current.GetCachedDevicesAsync();

            // Each heater in the room is deleted before the room itself.
            foreach (var heater in devices.Where(heater => heater.GroupId == zone.GroupId))
                await FenlaRoManager.Current.DeleteDeviceAsync(heater);

            await FenlaRoManager.Current.DeleteGroupAsync(zone);
        }

        /// <summary>
        /// Deletes a place and all it holds: rooms with their heaters first, then heaters directly
        /// in the place, then the place group.
        /// </summary>
        public async Task CascadeDeletePlaceAsync(PlaceInfoModel placeToDelete)
        {
            if (!FenlaRoManager.Current.IsInternetAvailable) { throw new InternetNotAvailableException(); };
            // The cached group list is read once; it still holds the place, which is looked up
            // later to delete it last.
            var zones = await FenlaRoManager.Current.GetCachedGroupsAsync();

            foreach (var room in zones.Where(room => room.ParentId == placeToDelete.GroupId))
                await CascadeDeleteRoomAsync(room);

            var devices = await FenlaRoManager.Current.GetCachedDevicesAsync();
            foreach (var heater in devices.Where(heater => heater.GroupId == placeToDelete.GroupId))
                await FenlaRoManager.Current.DeleteDeviceAsync(heater);

            // The place is deleted only if the cached groups hold it; otherwise only its contents
            // are removed.
            var place = zones.FirstOrDefault(group => group.GroupId == placeToDelete.GroupId);
            if (place != null)
                await FenlaRoManager.Current.DeleteGroupAsync(place);
        }

        #endregion


        #region Places

        /// <summary>
        /// Creates a place as a top-level group through FenlaRoManager, stores it and raises
        /// HouseUpdated; returns null when no group comes back.
        /// </summary>
        public async Task<BrasaviaGroupModel> CreatePlace(string name)
		{
			var newGroup = await FenlaRoManager.Current.AddNewGroup(name, null);
			if (newGroup != null)
			{
				var createdPlace = new BrasaviaGroupModel(newGroup);

				await _groupRepository.InsertAsync(createdPlace);
				SendGroupUpdate(createdPlace);
				return createdPlace;
			}

			return null;
		}

        #endregion


        #region Rooms

        /// <summary>
        /// Creates a room as a child group of the place, stores it, raises ZoneUpdated and
        /// recalculates the place so its room count includes it; returns null when no group comes
        /// back.
        /// </summary>
        public async Task<BrasaviaGroupModel> CreateRoom(string name, PlaceInfoModel place)
		{
			var newGroup = await FenlaRoManager.Current.AddNewGroup(name, place.ToModel());
			if (newGroup != null)
			{
				var createdPlace = new BrasaviaGroupModel(newGroup);

				await _groupRepository.InsertAsync(createdPlace);
				SendGroupUpdate(createdPlace);
				await RequestUpdateCalculations(createdPlace.ParentId);

				return createdPlace;
			}

			return null;
		}

        #endregion


        #region Pause / Resume

        /// <summary>
        /// Pauses FenlaRoManager first, then removes every handler InitializeAsync added; does
        /// nothing before initialization.
        /// </summary>
        public async Task OnPausedAsync()
		{
			if (_isInitialized)
			{
				await FenlaRoManager.Current.OnPausedAsync();

				FenlaRoManager.Current.GroupUpdated -= GroupUpdated;
				FenlaRoManager.Current.GroupsUpdated -= GroupsUpdated;
				FenlaRoManager.Current.GroupDeleted -= GroupDeleted;
				FenlaRoManager.Current.DeviceUpdated -= DeviceUpdated;
				FenlaRoManager.Current.DeviceDeleted -= DeviceDeleted;
				FenlaRoManager.Current.DeviceDataSubscribed -= DeviceSubscribed;
				FenlaRoManager.Current.NotificationStatusChanged -= OnNotificationStatusChanged;
			}
		}

        /// <summary>
        /// Counterpart of OnPausedAsync; each call adds the handlers again, so it is meant to
        /// follow a pause. Handlers are attached before FenlaRoManager resumes, so events raised
        /// while resuming reach them.
        /// </summary>
        public async Task OnResumeAsync()
		{
			if (_isInitialized)
			{
				FenlaRoManager.Current.GroupUpdated += GroupUpdated;
				FenlaRoManager.Current.GroupsUpdated += GroupsUpdated;
				FenlaRoManager.Current.GroupDeleted += GroupDeleted;
				FenlaRoManager.Current.DeviceUpdated += DeviceUpdated;
				FenlaRoManager.Current.DeviceDeleted += DeviceDeleted;
				FenlaRoManager.Current.DeviceDataSubscribed += DeviceSubscribed;
				FenlaRoManager.Current.NotificationStatusChanged += OnNotificationStatusChanged;

				await FenlaRoManager.Current.OnResumedAsync();
			}
		}

        #endregion


        #region Action

        public async Task SendProgramToHeaterAsync(HeaterInfoModel heater)
		{
			// Looks up the heater's current zone week program; with none, or none that can be
			// formatted, it logs a warning and sends nothing.
			var program = await _weekProgramService.GetZoneWeekProgramAsync(heater.CurrentWeekProgramId);
			if (program == null)
			{
				Logging.Log(LogLevel.Warning,this,() =>$"Could not send program to {heater.Name}, no program exists");
				return;
			}

			var programFormat = await _weekProgramService.GetWeekProgramFormatAsync(program);
			if (programFormat == null)
			{
				Logging.Log(LogLevel.Warning,this,() =>$"Could not format porgram {program.Id} for {heater.Name}");
				return;
			}

			// A week program of seven identical days, each with one entry at 00:01 and temperature
			// 0, tagged Work.
			double programTemperature = 0;
			string programTag = "Work";
			var programEntries = new List<DayProgramEntry>();
			programEntries.Add(new DayProgramEntry("00:01", programTemperature));

			var programDay = new DayProgram(programTag, programEntries);

			var workProgram = new WeekProgram("1", heater.CurrentWeekProgramName,
				new DayProgram[]
				{
					programDay,
					programDay,
					programDay,
					programDay,
					programDay,
					programDay,
					programDay
				});
			// The single-entry program is sent first, then the formatted zone program, one after
			// the other.
			await _heaterService.SetWeekProgramAsync(heater.ToModel(), workProgram);
			await _heaterService.SetWeekProgramAsync(heater.ToModel(), programFormat);
		}

        /// <summary>
        /// Fills DayEntries with the day programs of the model's zone week, loaded one by one in
        /// the order of its DayPrograms ids.
        /// </summary>
        public async Task<WeekProgramInfoModel> PopulateDays(WeekProgramInfoModel model)
		{
			var dayEntries = new List<ZoneDayProgram> ();
			var program = await _weekProgramService.GetZoneWeekProgramAsync (model.Id);

			foreach (var day in program.DayPrograms) {

				var dayEntry = await _weekProgramService.GetZoneDayProgramAsync (day);

				dayEntries.Add (dayEntry);
			}

			model.DayEntries = dayEntries;
						
			return model;
		}

        /// <summary>
        /// Returns the week programs of a place, a room or a heater.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(BaseInfoModel model)
        {
            // Places may get default programs created on read; rooms and heaters go through their
            // parent place.
            if (model is PlaceInfoModel)
                return GetOrCreateWeekPrograms(model as PlaceInfoModel);

            if (model is RoomInfoModel)
                return GetWeekPrograms(model as RoomInfoModel);

            // Any other model is treated as a heater; a non-heater gives a null cast here.
            return GetWeekPrograms(model as HeaterInfoModel);
        }

        /// <summary>
        /// Loads one day program by id and wraps it in a DayModel.
        /// </summary>
        public async Task<DayModel> GetWeekDay(string id)
		{
			ZoneDayProgram model = await _weekProgramService.GetZoneDayProgramAsync(id);

			return new DayModel(model, 0);
		}

        public Task<IEnumerable<ZoneDayProgram>> GetAvailableDayPrograms(WeekProgramInfoModel model)
        {
            // Day programs are listed per zone, using the week program's ZoneId.
            return _weekProgramService.GetZoneDaysProgramsAsync(id: model.ZoneId);
        }

        public Task<SmartHeater.Models.WeekPrograms.WeekProgram> FormatZoneWeekProgram(ZoneWeekProgram program)
        {
            return _weekProgramService.GetWeekProgramFormatAsync(program);
        }


        #endregion


        #region Update

        /// <summary>
        /// Updates the whole week program
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Task UpdateWeekProgram(WeekProgramInfoModel model)
        {
            // Converts the edit model to a stored ZoneWeekProgram and adds or replaces it.
            ZoneWeekProgram item = model.ToZoneWeekProgram();

            return _weekProgramService.AddOrUpdateZoneWeekProgramAsync(item);
        }

        /// <summary>
        /// Updates only a part of a week program
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Task UpdateDayProgram(DayModel model)
        {
            return _weekProgramService.AddOrUpdateZoneDayProgramAsync(model.ToModel());
        }

        #endregion


        /// <summary>
        /// Blocks refreshing for refreshTimeDelay, asks FenlaRoManager for groups and devices, then
        /// recalculates every stored group.
        /// </summary>
        public async Task HardReload()
		{
			CanRefresh = false;
			// One-shot timer: the callback returns false, so it does not repeat.
			Device.StartTimer(
				TimeSpan.FromMilliseconds(refreshTimeDelay),
				() =>
				{
					CanRefresh = true;
					return false; //only once event
				});

			await FenlaRoManager.Current.GetGroupsAsync();
			await FenlaRoManager.Current.GetDevicesAsync();

			// Each group's recalculation also climbs through its parents, so a place with three
			// rooms is recalculated once itself and once per room.
			IEnumerable<BrasaviaGroupModel> groups = await _groupRepository.GetItemsAsync();
			foreach (BrasaviaGroupModel group in groups)
			{
				await RequestUpdateCalculations(group.GroupId);
			}
		}

        /// <summary>
        /// Stores the target on the room and its group, marks the room's heaters Waiting, then
        /// sends the target to each heater.
        /// </summary>
        public async Task SetTargetTemperatureOnRoom(RoomInfoModel room, IEnumerable<HeaterInfoModel> heaters, double target)
		{
			room.TargetTemperature = target;
			BrasaviaGroupModel group = await _groupRepository.GetItemByIdAsync(room.GroupId.ToString());
			group.TargetTemperature = target;
			await _groupRepository.UpdateAsync(group);
			foreach (HeaterInfoModel heater in heaters)
			{
				// Heaters in Inapliable mode are skipped in both passes, so they keep their mode
				// and get no target.
				if (heater.HeaterMode == HeaterMode.Inapliable)
					continue;
				// All heaters are saved as Waiting before any target is sent, so the sends start
				// only after every record is updated.
				heater.HeaterMode = HeaterMode.Waiting;
				HeaterModel model = await _heaterRepository.GetItemByIdAsync(heater.Id);
				model.Mode = HeaterMode.Waiting;
				await _heaterRepository.UpdateAsync(model);
			}
			Extensions.getNextMessageId();
			// Targets are sent one heater at a time; a failed send stops the rest.
			foreach (HeaterInfoModel heater in heaters)
			{
				if (heater.HeaterMode == HeaterMode.Inapliable)
					continue;
				await _heaterService.SetTargetTemperatureAsync(heater.ToModel(), target);
			}
		}

        /// <summary>
        /// Asks the heater to send status notifications for the given seconds and renews them
        /// before they run out. Nothing happens unless FenlaRoManager is initialized and online.
        /// </summary>
        public async Task EnableStatusNotificationsAsync(DeviceModel heaterDevice, int seconds, bool ignoreTimestamps = true)
		{
			if (FenlaRoManager.Current.IsInitialized && FenlaRoManager.Current.IsInternetAvailable)
			{
				HeaterModel model = await _heaterRepository.GetItemByIdAsync(heaterDevice.UserDeviceId.ToString());

				DateTimeOffset now = GetCurrentTime();
				DateTimeOffset? lastEnableRequest = null;
				_localEnableTimes.TryGetValue(heaterDevice.UserDeviceId.ToString(), out lastEnableRequest);

				// Needs a stored heater in state OK; with ignoreTimestamps false it also needs its
				// NotificationsEnabledUntil to have passed.
				if (model != null && (ignoreTimestamps || model.NotificationsEnabledUntil < now) && model.State == DeviceState.OK)
				{
					if (!ignoreTimestamps && lastEnableRequest.HasValue && lastEnableRequest > now)
						return;
					Logging.Log(LogLevel.Verbose, this, () => $"Enable Status for device {model.Name} : {model.Id}");
					// The request goes to the heater through FenlaRoManager as method
					// enable_notify of com.beha.heater, with the lifetime in seconds.
					await FenlaRoManager.Current.CallDeviceMethodAsync(heaterDevice, "com.beha.heater", "enable_notify", seconds);
					_localEnableTimes.TryAdd(model.Id, now);

					// Example: now 12:00:00 with seconds 300 stores 12:05:00; the timer below
					// fires at 12:04:30.
					model.NotificationsEnabledUntil = now + TimeSpan.FromSeconds(seconds);

					Device.StartTimer(
						TimeSpan.FromSeconds(seconds - 30),
						() => {
							Logging.Log(LogLevel.Verbose, this, () => $"30 seconds left. Enable Status for device {model.Name} again");
							// The renewal uses the default ignoreTimestamps true, so it is sent
							// even though the stored expiry is still 30 seconds ahead.
							Task.Factory.StartNew(async () => { await EnableStatusNotificationsAsync(heaterDevice, seconds); });
							return false; // do not repeat
						});
					// The heater record is saved with the new expiry, then a full reload runs
					// after each enable.
					await _heaterRepository.UpdateAsync(model);
					await HardReload();
				}
			}
		}

        /// <summary>
        /// Applies a place week program to a place: the place group, each of its rooms and each
        /// heater standing directly in it. A missing program logs a warning and changes nothing.
        /// </summary>
        public async Task SetProgramOnPlace(PlaceInfoModel place, string placeWeekProgramId)
        {
            var result = await _weekProgramService.GetPlaceWeekProgramAsync(placeWeekProgramId);
            if (result == null)
            {
                Logging.Log(LogLevel.Warning, this, () => $"Week program not found!");
                return;
            }

            var group = await _groupRepository.GetItemByIdAsync(place.GroupId.ToString());
            group.SelectedWeekProgramId = placeWeekProgramId;
            // The group and standalone heaters get the name of the fetched program.
            group.SelectedWeekProgramName = result.Name;
            // The place is marked Waiting until a recalculation replaces its Modes.
            group.Modes = new List<HeaterMode>
            {
                HeaterMode.Waiting
            };
            await _groupRepository.UpdateAsync(group);

            place.CurrentWeekProgramId = placeWeekProgramId;

            var groups = (await _groupRepository.GetItemsAsync(ro => ro.ParentId == place.GroupId))
                .ToList();

            var heaters = (await _heaterRepository.GetItemsAsync(d => d.ParentId == place.GroupId))
                .ToList();

            // Rooms and standalone heaters are updated in parallel; the place is recalculated and
            // its update raised only after all of them finish.
            var tasks = new List<Task>();

            for (int i = 0; i < groups.Count(); i++)
            {
                tasks.Add(SetProgramOnRoom(new RoomInfoModel(groups[i]), placeWeekProgramId));
            }

            tasks.AddRange(SetProgramOnAllIndependentHeaters(heaters, placeWeekProgramId, result.Name));

            await Task.WhenAll(tasks.ToArray());
            await RequestUpdateCalculations(group.GroupId);
            SendGroupUpdate(group);
        }

        private List<Task> SetProgramOnAllIndependentHeaters(IEnumerable<HeaterModel> heaters, string placeWeekProgramId, string programName)
        {
            // Heaters placed directly in the place follow the place program through a zone week
            // program of their own, as rooms do.
            var tasks = new List<Task>();
            foreach (var heater in heaters)
            {
                // Each heater gets its own thread-pool task; the caller awaits the returned list.
                tasks.Add(Task.Run(async () =>
                {
                    // Uses the heater's zone week for this place program, or creates the initial
                    // zone weeks and takes the matching one.
                    var zoneWeek = await _weekProgramService.GetZoneWeekProgramAsync(heater.Id, placeWeekProgramId)
                        ?? (await _weekProgramService.CreateInitialZoneWeeksAsync(heater.Id, heater.ParentId.ToString()))
                            .FirstOrDefault(p => p.PlaceWeekProgramId == placeWeekProgramId);
                    // A heater with no zone week for this place program is left unchanged.
                    if (zoneWeek == null)
                        return;

                    heater.CurrentWeekProgramName = programName;
                    heater.CurrentWeekProgramId = zoneWeek.Id;
                    heater.Mode = HeaterMode.Waiting;
                    await _heaterRepository.UpdateAsync(heater);
                    // The heater is saved as Waiting before its program is sent.
                    await SendProgramToHeaterAsync(new HeaterInfoModel(heater));
                }));
            }

            return tasks;
        }

        /// <summary>
        /// Reapplies the room's current zone week program, looked up by id.
        /// </summary>
        public async Task SetProgramOnRoom(RoomInfoModel room)
        {
            var zoneWeek = await _weekProgramService.GetZoneWeekProgramAsync(room.CurrentWeekProgramId);
            await SetProgramOnRoom(room, zoneWeek);
        }

        public async Task SetProgramOnRoom(RoomInfoModel room, string placeWeekProgramId)
        {
            // Looks up the room's zone week for the given place program, creating the initial zone
            // weeks under the room's place when none exists.
            var zoneWeek = await _weekProgramService.GetZoneWeekProgramAsync(room.Id, placeWeekProgramId);

            if (zoneWeek == null)
            {
                // Needs the room's PlaceId, as the created zone weeks are tied to that place.
                zoneWeek = (await _weekProgramService.CreateInitialZoneWeeksAsync(room.Id, room.PlaceId.Value.ToString()))
                    .FirstOrDefault(p => p.PlaceWeekProgramId == placeWeekProgramId);
            }

            await SetProgramOnRoom(room, zoneWeek);
        }

        /// <summary>
        /// Creates a place week program and gives each room of the place a zone week built from its
        /// own day programs.
        /// </summary>
        public async Task<PlaceWeekProgram> AddWeekProgram(string name, BaseInfoModel place)
        {
            var placeWeekProgram = PlaceWeekProgram.Create(name, place.Id);

            await _weekProgramService.AddOrUpdatePlaceWeekProgramAsync(placeWeekProgram);

            // Rooms are found by the place's GroupId, while the place program is created for
            // place.Id.
            var groups = await GetBrasaviaGroupsAsync(place.GroupId);
            foreach (var item in groups)
            {
                var dayPrograms = await _weekProgramService.GetZoneDaysProgramsAsync(item.Id);

                // A room without day programs is skipped; later rooms still get their zone week.
                if (dayPrograms == null || dayPrograms.Count() == 0)
                    continue;

                // Day programs are picked by their stored names; when a name is missing, the first
                // day program stands in.
                var workDay = dayPrograms.FirstOrDefault(p => p.Name == "DefaultDayNameWork");
                var homeDay = dayPrograms.FirstOrDefault(p => p.Name == "DefaultDayNameHome");

                if (workDay == null && dayPrograms.Count() > 0)
                {
                    workDay = dayPrograms.First();
                }

                if (homeDay == null && dayPrograms.Count() > 0)
                {
                    homeDay = dayPrograms.First();
                }

                // The first five day slots get the work program and the last two the home program;
                // workDay holds "DefaultDayNameWork", homeDay "DefaultDayNameHome".
                var zone = ZoneWeekProgram.Create(
                    name,
                    item.Id,
                    placeWeekProgram.Id,
                    workDay.Id, workDay.Id, workDay.Id, workDay.Id,
                    workDay.Id, homeDay.Id, homeDay.Id);

                await _weekProgramService.AddOrUpdateZoneWeekProgramAsync(zone);
            }

            return placeWeekProgram;
        }

        /// <summary>
        /// Creates a day program for a zone from 18.0 degrees at midnight, rising to 22.0 degrees
        /// from 08:00, stores it and returns it.
        /// </summary>
        public async Task<ZoneDayProgram> AddDayProgram(string name, string zoneId)
        {
            var program = ZoneDayProgram.Create(zoneId, name, new DayProgram(name,
                new List<DayProgramEntry>
                {
                    new DayProgramEntry("00:00", 18.0),
                    new DayProgramEntry("08:00", 22.0)
                }));


            await _weekProgramService.AddOrUpdateZoneDayProgramAsync(program);
            return program;
        }

        /// <summary>
        /// Refuses to delete a place week program still selected by any group: it shows a message
        /// naming the first such group and returns false.
        /// </summary>
        public async Task<bool> DeleteWeekProgram(string programId)
        {
            foreach (var group in await _groupRepository.GetItemsAsync())
            {
                // The check is a substring match on each group's SelectedWeekProgramId.
                if (group.SelectedWeekProgramId.Contains(programId))
                {
                    await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                        string.Format(Strings.ErrorCouldNotDeleteWeekProgramUsed, group.Name), Strings.ButtonOk, null);
                    return false;
                }
            }

            // Deletes the place program only after no group's selection matched.
            await _weekProgramService.DeletePlaceWeekProgramAsync(programId);
            return true;
        }

        /// <summary>
        /// Refuses to delete a day program still used by a zone week program; the message names the
        /// place program holding that week, and false is returned.
        /// </summary>
        public async Task<bool> DeleteDayProgram(string dayProgramIdToDelete)
        {
            foreach (var program in await _weekProgramService.GetAllZoneWeekPrograms())
            {
                foreach (var dayProgramId in program.DayPrograms)
                {
                    if (!dayProgramId.Equals(dayProgramIdToDelete))
                        continue;

                    var placeProgram = await _weekProgramService.GetPlaceWeekProgramAsync(program.PlaceWeekProgramId);

                    await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                        string.Format(Strings.ErrorCouldNotDeleteDayProgramPartOf, ProgramNameConverter.Translate(placeProgram.Name)), Strings.ButtonOk, null);
                    return false;
                }
            }

            // Reached only when no zone week program lists the id.
            await _weekProgramService.DeleteZoneDayProgramAsync(dayProgramIdToDelete);

            return true;
        }

        /// <summary>
        /// Assigns a zone week program to a room's group and to its heaters, sends the program to
        /// each, then recalculates and raises the room update.
        /// </summary>
        private async Task SetProgramOnRoom(RoomInfoModel room, ZoneWeekProgram program)
        {
            // The name shown for the room and its heaters comes from the place program the zone
            // week belongs to.
            var applyName = await _weekProgramService.GetProgramNameAsync(program.PlaceWeekProgramId);

            var group = await _groupRepository.GetItemByIdAsync(room.GroupId.ToString());
            group.SelectedWeekProgramId = program.Id;
            group.SelectedWeekProgramName = applyName;
            await _groupRepository.UpdateAsync(group);
            room.CurrentWeekProgramId = program.Id;

            var heaters = (await _heaterRepository.GetItemsAsync(d => d.ParentId == room.GroupId)).ToList();
            var sendTasks = new List<Task>();
            foreach (var heater in heaters.ToList())
            {
                // Only heaters in Active, Overridden or Waiting mode take the program; Off and
                // other modes keep theirs.
                if (heater.Mode != HeaterMode.Active && heater.Mode != HeaterMode.Overridden &&
                    heater.Mode != HeaterMode.Waiting)
                    continue;

                heater.CurrentWeekProgramName = applyName;
                heater.CurrentWeekProgramId = program.Id;
                heater.Mode = HeaterMode.Waiting;
                await _heaterRepository.UpdateAsync(heater);
                // Sends start as each heater is saved and are awaited together below.
                sendTasks.Add(SendProgramToHeaterAsync(new HeaterInfoModel(heater)));
            }

            // The room is shown as Waiting only when at least one heater got the program.
            if (sendTasks.Count > 0)
            {
                group.Modes = new List<HeaterMode>();
                ((List<HeaterMode>)group.Modes).Add(HeaterMode.Waiting);

                await _groupRepository.UpdateAsync(group);
            }

            await Task.WhenAll(sendTasks.ToArray());

            // Recalculation runs after every send, so it sees the heaters' Waiting mode and new
            // program.
            await RequestUpdateCalculations(room.GroupId);
            SendGroupUpdate(group);
        }

        private bool EnableRefresh()
        {
            CanRefresh = true;
            return false;
        }

        #region Get week program

        /// <summary>
        /// Makes sure the place has place week programs (creating defaults when it has none) and
        /// that each room has zone weeks. Returns one entry per place program.
        /// </summary>
        private async Task<IEnumerable<WeekProgramInfoModel>> GetOrCreateWeekPrograms(PlaceInfoModel model)
        {
            var weekPrograms = await _weekProgramService.GetPlaceWeekProgramsAsync(model.GroupId.Value.ToString());

            if (weekPrograms.Count() == 0)
            {
                weekPrograms = await _weekProgramService.CreateDefaultPlaceWeekProgramsAsync(model.GroupId.Value.ToString());
            }

            var list = await GetBrasaviaGroupsAsync(model.GroupId);
            foreach (var item in list)
            {
                var zones = await _weekProgramService.GetZoneWeekProgramsAsync(item.Id);
                if (zones.Count() == 0)
                {
                    await _weekProgramService.CreateInitialZoneWeeksAsync(item.Id, model.Id);
                }
            }

            var weekProgramsInfo = new List<WeekProgramInfoModel>();
            foreach (var p in weekPrograms)
                weekProgramsInfo.Add(new WeekProgramInfoModel(p.Id, p.Name, false, p.Id, p.ZoneId));

            return weekProgramsInfo;
        }

        private async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(RoomInfoModel model)
        {
            // A room's parent is its place, so its zone programs are matched to that place's
            // programs.
            var parent = await GetParent(model);
            return await GetWeekPrograms(model: model, place: parent as PlaceInfoModel);
        }

        private async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(HeaterInfoModel model)
        {
            var parent = await GetParent(model);
            // Heaters inside a room get an empty list; only heaters standing directly in a place
            // get programs here.
            if (parent is RoomInfoModel) // schedule not supported
                return new List<WeekProgramInfoModel>();

            var parentPlace = parent as PlaceInfoModel;
            return await GetWeekPrograms(model, parentPlace);
        }

        /// <summary>
        /// Ensures the place has place programs and the model has zone programs, creating both when
        /// empty. It then pairs each place program with the model's zone program for it.
        /// </summary>
        private async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(BaseInfoModel model, PlaceInfoModel place)
        {
            var weekPrograms = await _weekProgramService.GetPlaceWeekProgramsAsync(place.Id);
            if (weekPrograms.Count() == 0)
            {
                weekPrograms = await _weekProgramService.CreateDefaultPlaceWeekProgramsAsync(place.Id);
            }

            var zonePrograms = await _weekProgramService.GetZoneWeekProgramsAsync(model.Id);
            if (zonePrograms.Count() == 0)
            {
                zonePrograms = await _weekProgramService.CreateInitialZoneWeeksAsync(model.Id, place.Id);
            }

            var weekProgramsInfo = new List<WeekProgramInfoModel>();
            foreach (var program in weekPrograms)
            {
                try
                {
                    // A place program without a matching zone program gives a null zone; the
                    // failure is caught and logged, and that program is left out of the list.
                    var zone = zonePrograms.FirstOrDefault(p => p.PlaceWeekProgramId == program.Id);
                    weekProgramsInfo.Add(new WeekProgramInfoModel(program.Id, program.Name, true, zone.Id, zone.ZoneId));
                }
                catch (Exception)
                {
                    Logging.Log(LogLevel.Verbose, this,
                        () => $"Error getting Zone Program for  {program.Name} : {program.Id}");
                }
            }

            return weekProgramsInfo;
        }

        /// <summary>
        /// Returns the place above a room, the place or room holding a heater, and null for a place
        /// or other type.
        /// </summary>
        private async Task<BaseInfoModel> GetParent(BaseInfoModel child)
        {
            if (child is PlaceInfoModel)
                return null;

            BrasaviaGroupModel g = null;
            if (child is RoomInfoModel)
            {
                var roomModel = child as RoomInfoModel;
                g = await _groupRepository.GetItemByIdAsync(roomModel.PlaceId.Value.ToString());
                return new PlaceInfoModel(g);
            }

            if (child is HeaterInfoModel)
            {
                var heaterModel = child as HeaterInfoModel;
                g = await _groupRepository.GetItemByIdAsync(heaterModel.GroupId.Value.ToString());
                // A heater's group is a place when it has no parent, else a room.
                if (g.ParentId == null)
                {
                    return new PlaceInfoModel(g);
                }
                else
                {
                    return new RoomInfoModel(g);
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Groups with a parent raise ZoneUpdated, top-level groups HouseUpdated, both on the UI
        /// thread.
        /// </summary>
        private void SendGroupUpdate(BrasaviaGroupModel group)
        {
            if (group.ParentId != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ZoneUpdated?.Invoke(this, new ZoneUpdatedEventArgs(group));
                });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                HouseUpdated?.Invoke(this, new HouseUpdatedEventArgs(group));
            });
        }

        /// <summary>
        /// Recomputes a group's summary from its heaters and direct subgroups, saves it, then
        /// repeats for the parent. This climbs until a group has no ParentId. A null id or unknown
        /// group does nothing; errors are logged, not thrown.
        /// </summary>
        public async Task RequestUpdateCalculations(int? groupId)
		{
			try
			{
				if (groupId.HasValue)
				{
					// Find the group to update
					BrasaviaGroupModel groupToUpdate = await _groupRepository.GetItemByIdAsync(groupId.ToString());
					if (groupToUpdate != null)
					{
						// Set it's values to 0
						double averageRoomTemp = 0, averageRoomTempCount = 0;
						// Starts at MinValue so the newest heater or subgroup update wins.
						DateTime lastUpdated = DateTime.MinValue;
						List<string> weekPrograms = new List<string>();
						List<double?> selectedRoomtemperatures = new List<double?>();

						// Get the heaters from the specified group
						IEnumerable<HeaterModel> heaters = await GetHeatersAsync(groupId.GetValueOrDefault());

						// Get all the subgroups as well
						IEnumerable<BrasaviaGroupModel> brasaviaGroups = await GetBrasaviaGroupsAsync(groupId.GetValueOrDefault());

						int numberOfHeaters = 0;
						int numberOfRooms = 0;
						try
						{
							// Set the number of heaters to the count of heaters in the specified group...
							numberOfHeaters = heaters.Count();

							// Set the number of Rooms to the count of Subgroups in specified group..
							numberOfRooms = brasaviaGroups.Count();
						}
						catch (Exception ex)
						{
							Logging.Log(LogLevel.Error, this, () => $"RequestUpdateCalculations - Could not Update Group Async: {ex}");
						}

						// Calculate Total representative temperatures for heaters
						groupToUpdate.Modes = new List<HeaterMode>();
						int numberOfHeatersOff = 0;
						// Modes collects each distinct heater mode that is in EvaluatedStates; Off
						// and other modes are not added in this loop.
						List<HeaterModel> heaterList = heaters.ToList();
						if (heaterList != null)
						{
							foreach (var heater in heaterList)
							{
								// Heaters without a usable current temperature are left out of the
								// average and its count.
								if (!heater.CurrentTemperature.IsMinOrNull())
								{
									averageRoomTemp += heater.CurrentTemperature.GetValueOrDefault();
									averageRoomTempCount++;
								}

								if (heater.LastUpdate > lastUpdated)
								{
									lastUpdated = heater.LastUpdate;
								}

								if (heater.Mode == HeaterMode.Off)
								{
									numberOfHeatersOff++;
								}

								if (!groupToUpdate.Modes.Contains(heater.Mode))
								{
									if (EvaluatedStates.Contains(heater.Mode))
										((groupToUpdate.Modes as List<HeaterMode>)).Add(heater.Mode);
								}

								if (!string.IsNullOrEmpty(heater.CurrentWeekProgramName))
								{
									if (!weekPrograms.Contains(heater.CurrentWeekProgramName))
										weekPrograms.Add(heater.CurrentWeekProgramName);
								}

								if (!selectedRoomtemperatures.Contains(heater.TargetTemperature))
								{
									if (EvaluatedStates.Contains(heater.Mode))
										selectedRoomtemperatures.Add(heater.TargetTemperature);
								}
							}
						}

						// If all heaters in the group are off, use for state-indicator
						if ((heaterList != null) && (heaterList.Count > 0))
						{
							// When every heater is Off, Modes becomes just Off; with no heaters
							// this is skipped.
							if (heaterList.Count == numberOfHeatersOff)
							{
								((groupToUpdate.Modes as List<HeaterMode>)).Clear();
								((groupToUpdate.Modes as List<HeaterMode>)).Add(HeaterMode.Off);
							}
						}

						// Calculate Total representative temperatures for groups
						foreach (var group in brasaviaGroups.ToList())
						{
							// The heater count includes the totals of subgroups, so a place shows
							// its rooms' heaters as well as its own.
							numberOfHeaters += group.NumberOfHeaters;
							if (!group.AverageTemperature.IsMinOrNull())
							{
								// Each subgroup's average counts as one value, whatever its number
								// of heaters: heaters at 20 and 22 plus a room averaging 21 give
								// (20 + 22 + 21) / 3 = 21.
								averageRoomTempCount++;
								averageRoomTemp += group.AverageTemperature.GetValueOrDefault();
							}
							
							if (group.LastUpdated > lastUpdated) lastUpdated = group.LastUpdated.GetValueOrDefault();

							if (!string.IsNullOrEmpty(group.SelectedWeekProgramName))
							{
								if (!weekPrograms.Contains(group.SelectedWeekProgramName))
									weekPrograms.Add(group.SelectedWeekProgramName);
							}

							if (!selectedRoomtemperatures.Contains(group.TargetTemperature))
							{
								selectedRoomtemperatures.Add(group.TargetTemperature);
							}

							// Subgroup modes are added whatever they are, so a room marked Off
							// adds Off to its place.
							foreach (var mode in group.Modes)
							{
								if (!groupToUpdate.Modes.Contains(mode))
								{
									((groupToUpdate.Modes as List<HeaterMode>)).Add(mode);
								}
							}
						}

						// A single program name is shown; none clears the name; two or more leave
						// the stored name unchanged.
						if (weekPrograms.Count == 1)
							groupToUpdate.SelectedWeekProgramName = weekPrograms.First();
						else if (weekPrograms.Count == 0)
							groupToUpdate.SelectedWeekProgramName = string.Empty;

						double selectedRoomTemperatureSum = 0;
						int selectedRoomClockCount = 0;
						double selectedRoomClockSum = 0;
						int selectedRoomClockOffCount = 0;
						double selectedRoomOffSum = 0;
						int numberStandardCount = 0;

						// Active heaters fall into one of two sums by whether their program id is
						// a prefix of the group's selected id; every heater neither Waiting nor
						// Off also enters a third sum.
						foreach (var heater in heaterList)
						{
							// If heater is in state "ACTIVE"...
							if (heater.Mode == HeaterMode.Active)
							{
								// If heater has the same program as the group and is in state active
								if (heater.CurrentWeekProgramId != null && groupToUpdate.SelectedWeekProgramId.StartsWith(heater.CurrentWeekProgramId))
								{
									Logging.Log(LogLevel.Information, this, () => $"Heater {heater.Name} is ACTIVE and has the same program ({heater.CurrentWeekProgramId}) as Parent.");

									selectedRoomClockCount++;
									selectedRoomClockSum += heater.TargetTemperature;
								}
								// If heater does not have same program and is in state active...
								else if ((heater.CurrentWeekProgramId != null) && (!heater.CurrentWeekProgramId.Equals("")))
								{
									Logging.Log(LogLevel.Information, this, () => $"Heater {heater.Name} is ACTIVE and DOES NOT have the same program ({heater.CurrentWeekProgramId}) as Parent.");

									selectedRoomClockOffCount++;
									selectedRoomOffSum += heater.TargetTemperature;
								}
							}

							// If not in state "waiting" or "off"
							if (heater.Mode != HeaterMode.Waiting && heater.Mode != HeaterMode.Off)
							{
								Logging.Log(LogLevel.Information, this, () => $"Heater {heater.Name} is NOT WAITING and NOT OFF.");

								selectedRoomTemperatureSum += heater.TargetTemperature;
								numberStandardCount++;
							}
						}

						// Priority runs: Active on the group's program, then Active on another
						// program, then all non-Waiting, non-Off heaters. Example: Active same
						// program 20, Active other 22, Overridden 19 gives 20.
						if (selectedRoomClockCount > 0)
						{
							groupToUpdate.TargetTemperature = selectedRoomClockSum / selectedRoomClockCount;
						}
						else if (selectedRoomClockOffCount > 0)
						{
							groupToUpdate.TargetTemperature = selectedRoomOffSum / selectedRoomClockOffCount;
						}
						else if (numberStandardCount > 0)
						{
							groupToUpdate.TargetTemperature = selectedRoomTemperatureSum / numberStandardCount;
						}
						else if (heaterList.Count > 0)
						{
							groupToUpdate.TargetTemperature = selectedRoomTemperatureSum / heaterList.Count;
						}

						// Update the rest of the values
						groupToUpdate.NumberOfHeaters = numberOfHeaters;
						// Counts only direct subgroups, unlike the heater count.
						groupToUpdate.NumberOfRooms = numberOfRooms;
						groupToUpdate.LastUpdated = lastUpdated;

						// Calculate the average Temperature of all the heaters and subgroups in this group
						if (averageRoomTempCount > 0)
						{
							// With no usable temperatures the average is set to null rather than
							// 0.
							groupToUpdate.AverageTemperature = averageRoomTemp / averageRoomTempCount;
						}
						else groupToUpdate.AverageTemperature = null;

						// Save the Group, unless it was deleted while its figures were worked out
						if (await _groupRepository.GetItemByIdAsync(groupToUpdate.Id) != null)
							await _groupRepository.UpdateAsync(groupToUpdate);

						// Recalculate the parentgroup
						await this.RequestUpdateCalculations(groupToUpdate.ParentId);

						//Now, Update the group so the Server listens
						this.SendGroupUpdate(groupToUpdate);

						groupToUpdate = null;
						weekPrograms = null;
						selectedRoomtemperatures = null;
						heaters = null;
					}
				}
			}
			catch (Exception e)
			{
				Logging.Log(LogLevel.Error, this,
					() => $"{e.Message}{Environment.NewLine}{e.InnerException?.Message}");
			}
		}

        /// <summary>
        /// All enable-time checks and expiry values take the current time from here.
        /// </summary>
        private DateTimeOffset GetCurrentTime()
        {
            return DateTimeOffset.Now;
        }
    }
}
