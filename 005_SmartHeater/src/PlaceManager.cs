using System;
using FenlaRo.SDK.Mobile;
using Newtonsoft.Json;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Models;
using System.Diagnostics;
using SmartHeater.Helpers;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using SmartHeater.Models.WeekPrograms;
using SmartHeater.Services;
using SmartHeater.WeekProgram.ViewModels;
using SimpleInjector;
using FenlaRo.Contracts.Extensions;
using SmartHeater.Constants;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using SmartHeater.SolrerexDevice;
using SmartHeater.Commands;
using Humanizer;

namespace SmartHeater
{
    public sealed partial class PlaceManager
    {
        /// <summary>
        /// Double-checked locking for Current. The field is volatile so that threads which skip the
        /// lock still see a fully constructed instance.
        /// </summary>
        static volatile PlaceManager _instance;
        static object _syncRoot = new object();

        private IAsyncRepository<HeaterModel> _heaterRepository;
        private IAsyncRepository<BrasaviaGroupModel> _groupRepository;
        private IWeekProgramService _weekProgramService;
        private IHeaterService _heaterService;

        /// <summary>
        /// Per-heater times for status notifications, keyed "{deviceId}.status". A null value is
        /// handled the same way as a missing key. The dictionary is created in InitializeAsync, so
        /// EnableStatusNotificationsAsync must not run before it.
        /// </summary>
        private ConcurrentDictionary<string, DateTimeOffset?> _localEnableTimes;

        bool _isInitialized;
        public event EventHandler<HeaterUpdatedEventArgs> HeaterUpdated;
        public event EventHandler<HeaterDeletedEventArgs> HeaterDeleted;
        public event EventHandler<ZoneUpdatedEventArgs> ZoneUpdated;
        public event EventHandler<ZoneDeletedEventArgs> ZoneDeleted;
        public event EventHandler<HouseUpdatedEventArgs> HouseUpdated;
        public event EventHandler<HouseDeletedEventArgs> HouseDeleted;

        readonly int RESUME_NOTIFICATION_MINUTES = 5;
        private readonly List<HeaterMode> EvaluatedStates;

        private int refreshTimeDelay = 5000;
        private Dictionary<int, long> lastProgrammedDevices = new Dictionary<int, long>();

        /// <summary>
        /// Private, so the only instance is the one handed out by Current.
        /// </summary>
        private PlaceManager()
        {
            EvaluatedStates = new List<HeaterMode> { HeaterMode.Active, HeaterMode.Overridden, HeaterMode.Waiting };
        }

        public static PlaceManager Current
        {
            get
            {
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
        /// Container must be assigned before this call, because every dependency below comes from
        /// it. After a successful run, later calls return at once. A failure leaves _isInitialized
        /// false, so a later call repeats the whole setup, including the event subscriptions.
        /// </summary>
        public async Task InitializeAsync(IRepositoryPlatform repositoryPlatform)
        {
            if (_isInitialized)
                return;
            try
            {
                // Created before anything below can fail, so the dictionary exists even when
                // initialization stops part way.
                _localEnableTimes = new ConcurrentDictionary<string, DateTimeOffset?>();

                if (this.Container == null)
                    throw new Exception("PlaceManger uses it's own container that is provided by the initializer of the object.");

                Logging = Container.GetInstance<ILoggingService>();

                _heaterRepository = Container.GetInstance<IAsyncRepository<HeaterModel>>();
                _groupRepository = Container.GetInstance<IAsyncRepository<BrasaviaGroupModel>>();
                _weekProgramService = Container.GetInstance<IWeekProgramService>();
                _heaterService = Container.GetInstance<IHeaterService>();

                // The handlers are attached before replication and the group sync start, so events
                // raised during those calls reach them.
                DeviceManager.Current.DeviceUpdated += DeviceUpdated;
                DeviceManager.Current.DeviceSubscribed += DeviceSubscribed;
                DeviceManager.Current.DeviceDeleted += DeviceDeleted;

                GroupManager.Current.Updated += GroupUpdated;
                GroupManager.Current.UpdatedGroups += GroupsUpdated;
                GroupManager.Current.Deleted += GroupDeleted;

                await _weekProgramService.StartReplicationAsync();
                await _groupRepository.RequestSyncAsync(false);

                // Set only after every step above has succeeded.
                _isInitialized = true;
            }
            catch (Exception exception)
            {
                Debugger.Break();

                /// log exception
                await Container.GetInstance<IReportingService>()
                    .AddEvent("EXCEPTION", $"{JsonConvert.SerializeObject(exception)}"
                    , $"PlaceManager.InitializeAsync(...)");
            }
        }

        public SimpleInjector.Container Container { get; set; }

        public ILoggingService Logging { get; private set; }

        public bool IsInitialized { get { return _isInitialized; } }
        public bool CanRefresh { get; internal set; }

        /// <summary>
        /// An async void handler. The outer catch logs every exception, including a FormatException
        /// from double.Parse on a malformed record value, so nothing escapes to the event source.
        /// </summary>
        async void DeviceUpdated(object sender, DeviceUpdatedEventArgs e)
        {
            try
            {
                if (!e.Updated)
                    return;

                bool toFire = false;
                var deviceModel = e.Device.GetModel();

                double current = 0;
                double? target = 0;
                bool? standby = null;

                // Room groups carry a suffix from "#1" to "#3". Each suffix that resolves to a
                // room group produces its own write of the same heater _id, with that room as
                // ParentId.
                for (int i = 1; i <= 3; i++)
                {
                    // Example: group "Living Room#2" gives z = "Living Room" (the text before the
                    // first '#'), and a discovery group "LivingRoom" matches it once whitespace is
                    // removed. Longer group names are tried first. roomGroup is then looked up by
                    // the discovery spelling, "LivingRoom#2", so a match found only through
                    // whitespace removal yields null there unless such a group exists.
                    var groups = from z in from g in GroupManager.Current.Groups
                                           orderby g.Name.Length descending
                                           where g.Name.EndsWith("#" + i, StringComparison.OrdinalIgnoreCase)
                                           select g.Name.Remove(g.Name.IndexOf("#", StringComparison.OrdinalIgnoreCase))


                                 from subname in e.DiscoveryService.DiscoveredDevices
                                       .GroupBy(d => d.DiscoveryGroup)
                                       .Select(d => d.Key)

                                 where subname.Equals(z, StringComparison.OrdinalIgnoreCase)
                                    || subname.ReplaceWhitespace().Equals(z.ReplaceWhitespace(), StringComparison.OrdinalIgnoreCase)

                                 select new
                                 {
                                     z,
                                     subname,
                                     roomGroup = GroupManager.Current.Groups.FirstOrDefault(g => g.Name.Equals($"{subname}#{i}", StringComparison.OrdinalIgnoreCase))
                                 };

                    // Only candidates whose roomGroup resolved count; null ones are skipped.
                    var roomGroup = groups.FirstOrDefault(predicate: v => v.roomGroup != null)?.roomGroup;

                    if (roomGroup != null)
                    {
                        string source = "Temperature";

                        // The record is deserialized here for the log source and again below for
                        // the values.
                        if (e.PropertyRecord != null)
                        {
                            source = $"Property [{JsonConvert.DeserializeObject<DeviceProperty>(e.PropertyRecord).Name}]";
                        }

                        Logging.Log($"Received update on Device. Converting device to heater model.");

                        HeaterModel model = new HeaterModel
                        {
                            _id = $"heater.{deviceModel._id}",
                            DeviceId = deviceModel._id,
                            Name = deviceModel.Name,
                            ParentId = roomGroup._id,
                        };

                        // Becomes true for a heater not yet in the store, so the first update
                        // always writes it.
                        bool toInsert = false; // imply doesn't exist

                        var item = await _heaterRepository.GetItemAsync(model._id);

                        // Copies the stored state so the write keeps fields this event does not
                        // carry. _rev comes from the stored document.
                        if (item != null)
                        {
                            model._rev = item._rev;
                            model.Standby = item.Standby;
                            model.Operation = item.Operation;
                            model.LastProgrammed = item.LastProgrammed;
                            model.Days = item.Days;
                            target = model.Target = item.Target;
                            model.Current = item.Current;
                            standby = item.Standby;
                        }
                        else
                        {
                            // insert mode
                            model._rev = null;
                            // Defaults for a heater seen for the first time: Standby operation and
                            // LastProgrammed 0.
                            target = model.Target = 7.22222222222222;
                            model.Operation = HeaterMode.Standby;
                            model.LastProgrammed = 0;
                            toInsert = true;
                        }

                        if (e.PropertyRecord != null)
                        {
                            var details = JsonConvert.DeserializeObject<DeviceProperty>(e.PropertyRecord);

                            if (details.Name.Equals("Temperature", StringComparison.OrdinalIgnoreCase)
                                || details.Name.Equals("Current Temperature", StringComparison.OrdinalIgnoreCase)
                                || details.Name.Equals("Current Temp", StringComparison.OrdinalIgnoreCase))
                            {
                                // For a new heater item is null, so item?.Current is null, the
                                // comparison is always true and the value is written. double.Parse
                                // uses the current culture and throws on malformed text, which
                                // ends the whole handler.
                                if (item?.Current != double.Parse(details.Record.Value))
                                {
                                    model.Current = double.Parse(details.Record.Value);
                                    current = model.Current;
                                    toInsert = true;
                                }
                            }
                            else if (details.Name.Equals("Target", StringComparison.OrdinalIgnoreCase)
                                     || details.Name.Equals("Target Temperature", StringComparison.OrdinalIgnoreCase))
                            {
                                if (item?.Target != double.Parse(details.Record.Value))
                                {
                                    model.Target = double.Parse(details.Record.Value);
                                    target = model.Target.Value;
                                    toInsert = true;
                                }
                            }
                            else if (details.Name.Equals("Heater Standby", StringComparison.OrdinalIgnoreCase)
                                || details.Name.Equals("StatusInStandby", StringComparison.OrdinalIgnoreCase)
                                || details.Name.Equals("Status", StringComparison.OrdinalIgnoreCase)
                                || details.Name.Equals("Standby", StringComparison.OrdinalIgnoreCase))
                            {
                                // An empty or whitespace value means not in standby. A value
                                // ToBool cannot convert also becomes false here, whereas
                                // UpdateHeaterAsync skips such a value.
                                bool desired = false;

                                if (!string.IsNullOrWhiteSpace(details.Record.Value))
                                    desired = details.Record.Value.ToBool() ?? false;

                                if (item?.Standby != desired)
                                {
                                    model.Standby = desired;
                                    standby = desired;
                                    toInsert = true;
                                }
                            }
                        }

                        if (toInsert)
                        {
                            Logging.Log($"Heater updated - Id {deviceModel._id}, " +
                                        $"Name {deviceModel.Name}, " +
                                        $"Source {source}");

                            // The store write starts on the thread pool and is not awaited.
                            // HeaterUpdated carries the model itself, so subscribers get the
                            // values without reading the store.
                            Task.Run(() => _heaterRepository.InsertOrUpdateItemAsync(item: model));

                            Logging.Log($"Inserting off thread.");

                            // Subscribers are raised on the UI thread.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                HeaterUpdated?.Invoke(this, new HeaterUpdatedEventArgs(model));
                            });
                        }

                        // Set once any suffix found a room group, whether or not anything changed.
                        toFire = true;
                    }
                }

                if (toFire)
                {
                    // Zone lookup: the device name must start with the group name, or with the
                    // group name after every "1" or "2" is removed. Example: group "Hall2" with
                    // num "2" gives "Hall", which matches a device named "Hall heater". Each match
                    // refreshes the zone's parent, so the same parent can be refreshed up to three
                    // times.
                    foreach (var num in new[] { "", "1", "2" })
                    {
                        var zone = GroupManager.Current.Groups.FirstOrDefault(g => e.DeviceGreen.Name.StartsWith(string.IsNullOrEmpty(num) ? g.Name : g.Name.Replace(num, "")));

                        if (zone != null && zone.ParentId != null)
                        {
                            // A failed refresh is reported but does not stop the remaining
                            // lookups.
                            try
                            {
                                await RequestUpdateCalculations(zone.ParentId);
                            }
                            catch (Exception exception)
                            {
                                Logging.Log($"{exception}");
                                await Container.GetInstance<IReportingService>()
                                  .AddEvent("EXCEPTION", $"{JsonConvert.SerializeObject(exception)}", $"FormsMainApp._placeManager_DeviceUpdated(...)");
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logging.LogError("PlaceManger._placeManager_DeviceUpdated(...) : EXCEPTION :\n" + exception);
            }
        }

        public void AddToLastUpdated(int userDeviceId)
        {
        }

        /// <summary>
        /// Ignored until at least one group is known. On every match the heater is written, even
        /// when nothing changed, and no event is raised. A heater that is not yet stored gets no
        /// Target or Operation defaults here.
        /// </summary>
        async void DeviceSubscribed(object sender, DeviceDataSubscribedEventArgs e)
        {
            if (!GroupManager.Current.Groups.Any())
            {
                return;
            }

            var deviceModel = e.GreenDevice.GetModel();

            for (int i = 1; i <= 3; i++)
            {
                var groups = from z in from g in GroupManager.Current.Groups
                                       orderby g.Name.Length descending
                                       where g.Name.EndsWith("#" + i, StringComparison.OrdinalIgnoreCase)
                                       select g.Name.Remove(g.Name.IndexOf("#", StringComparison.OrdinalIgnoreCase))


                             from subname in e.Service.DiscoveredDevices
                                   .GroupBy(d => d.DiscoveryGroup)
                                   .Select(d => d.Key)

                             where subname.Equals(z, StringComparison.OrdinalIgnoreCase)
                                   || subname.ReplaceWhitespace().Equals(z.ReplaceWhitespace(), StringComparison.OrdinalIgnoreCase)

                             select new
                             {
                                 z,
                                 subname,
                                 roomGroup = GroupManager.Current.Groups.FirstOrDefault(g => g.Name.Equals($"{subname}#{i}", StringComparison.OrdinalIgnoreCase))
                             };

                var roomGroup = groups.FirstOrDefault(v => v.roomGroup != null)?.roomGroup;

                if (roomGroup != null)
                {
                    Logging.Log($"Received subscription. Converting device to heater model.");

                    HeaterModel model = new HeaterModel
                    {
                        _id = $"heater.{deviceModel._id}",
                        DeviceId = deviceModel._id,
                        Name = deviceModel.Name,
                        ParentId = roomGroup._id,
                    };

                    // Copies the stored state and _rev, as in DeviceUpdated.
                    var item = await _heaterRepository.GetItemAsync(model._id);
                    if (item != null)
                    {
                        model._rev = item._rev;
                        model.Standby = item.Standby;
                        model.LastProgrammed = item.LastProgrammed;
                        model.Operation = item.Operation;
                        model.Target = item.Target;
                        model.Current = item.Current;
                        model.Days = item.Days;
                    }

                    Logging.Log($"Heater updated - Id {deviceModel._id}, Name {deviceModel.Name}");

                    // Awaited here, unlike in DeviceUpdated, so the writes for successive suffixes
                    // of the same heater run one after another.
                    await Task.Run(() => _heaterRepository.InsertOrUpdateItemAsync(item: model));

                    Logging.Log($"Inserting off thread.");
                }
            }
        }

        /// <summary>
        /// When a group with _id "house.solrerex" exists, only POSTToggle devices are removed.
        /// Without that group every device type is handled. The heater id is built from Guid, not
        /// from the device model _id.
        /// </summary>
        async void DeviceDeleted(object sender, DeviceDeletedEventArgs e)
        {
            if (e.Device.GetType() != typeof(POSTToggle) && GroupManager.Current.Groups.Any(g => g._id == "house.solrerex"))
                return;

            HeaterModel model = new HeaterModel
            {
                _id = $"heater.{e.Device.Guid}",
                DeviceId = e.Device.Guid
            };

            try
            {
                Logging.Log($"Device being removed from Id {e.Device.Guid}, Name {e.Device.DiscoveryDeviceInfo.Name}.");

                /// get group instance of the heater
                var heater = await _heaterRepository.GetItemAsync(model._id);
                // Deleting a heater that is not stored is a no-op, not an error.
                if (heater == null)
                {
                    Logging.Log($"Heater not present in the database, ignoring.");
                    return;
                }

                /// update local database
                if (await _heaterRepository.DeleteItemAsync(heater))
                {
                    // HeaterDeleted fires only after the store reports the delete, and it carries
                    // the id-only model, not the stored one.
                    Logging.Log($"Heater deleted locally.");

                    /// fire the event for subscribers of the service
                    Device.BeginInvokeOnMainThread(() => HeaterDeleted?.Invoke(this, new HeaterDeletedEventArgs(model)));
                }
                else
                {
                    Logging.LogWarning($"Heater can't be deleted.");
                }
            }
            catch (Exception exception)
            {
                Logging.LogError($"EXCEPTION : " + exception);
            }
        }

        /// <summary>
        /// Two cases. When the _id changed, the group moves: the new id is inserted as a fresh
        /// document and the old one deleted. Otherwise the group is written in place under its
        /// stored revision. A non-null ParentId raises ZoneUpdated and a null one HouseUpdated.
        /// Every exception is dropped.
        /// </summary>
        async void GroupUpdated(object sender, GroupUpdatedEventArgs e)
        {
            try
            {
                if (e.OldGroup != null && e.NewGroup._id != e.OldGroup._id)
                {
                    // A change whose new id is the old group's parent is ignored.
                    if (e.OldGroup.ParentId == e.NewGroup._id)
                        return;

                    // _rev is cleared so that the new id is stored as a new document.
                    e.NewGroup._rev = null;
                    await _groupRepository.InsertOrUpdateItemAsync(e.NewGroup);
                    e.OldGroup._rev = null;
                    await _groupRepository.DeleteItemAsync(e.OldGroup);

                    if (e.NewGroup.ParentId != null) // zone
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ZoneUpdated?.Invoke(this, new ZoneUpdatedEventArgs(e.NewGroup));
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            HouseUpdated?.Invoke(this, new HouseUpdatedEventArgs(e.NewGroup));
                        });
                    }
                    e.OldGroup = e.NewGroup;
                    return;
                }

                // Reusing the stored _rev makes the write update the existing document.
                var item = await _groupRepository.GetItemAsync(e.NewGroup._id);
                if (item != null)
                {
                    e.NewGroup._rev = item._rev;
                }

                if (e.NewGroup.ParentId != null)
                {
                    await _groupRepository.InsertOrUpdateItemAsync(e.NewGroup);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ZoneUpdated?.Invoke(this, new ZoneUpdatedEventArgs(e.NewGroup));
                    });

                    return;
                }

                await _groupRepository.InsertOrUpdateItemAsync(e.NewGroup);

                Device.BeginInvokeOnMainThread(() =>
                {
                    HouseUpdated?.Invoke(this, new HouseUpdatedEventArgs(e.NewGroup));
                });
            }
            catch (Exception)
            {
                /// not important
            }
        }

        async void GroupsUpdated(object sender, GroupsUpdatedEventArgs e)
        {
            // Each group has its own try, so one failure does not stop the rest of the batch.
            foreach (var item in e.NewGroups)
            {
                try
                {
                    var group = await _groupRepository.GetItemAsync(item._id);
                    if (group != null)
                    {
                        item._rev = group._rev;
                    }
                    await _groupRepository.InsertOrUpdateItemAsync(item);
                    if (item.ParentId != null) // zone
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ZoneUpdated?.Invoke(this, new ZoneUpdatedEventArgs(item));
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            HouseUpdated?.Invoke(this, new HouseUpdatedEventArgs(item));
                        });
                    }
                }
                catch (Exception)
                {
                    /// not important
                    Debugger.Break();
                }
            }
        }

        /// <summary>
        /// An unknown group id throws into the catch and is dropped silently. Only stored documents
        /// that have a _rev are deleted and announced.
        /// </summary>
        async void GroupDeleted(object sender, GroupDeletedEventArgs e)
        {
            BrasaviaGroupModel model = new BrasaviaGroupModel
            {
                _id = e.GroupId
            };

            try
            {
                var item = await _groupRepository.GetItemAsync(model._id);
                if (item == null)
                    throw new Exception("GroupDeletedEventArgs.GroupId not in local repository");

                if (item._rev != null)
                {
                    if (item.ParentId != null)
                    {
                        await _groupRepository.DeleteItemAsync(item);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ZoneDeleted?.Invoke(this, new ZoneDeletedEventArgs(item));
                        });
                    }
                    else
                    {
                        await _groupRepository.DeleteItemAsync(item);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            HouseDeleted?.Invoke(this, new HouseDeletedEventArgs(item));
                        });
                    }
                }
            }
            catch (Exception)
            {
                /// not important
            }
        }


        #region Heaters

        /// <summary>
        /// Returns the heaters whose ParentId equals the given room id.
        /// </summary>
        public Task<IEnumerable<HeaterModel>> GetHeatersAsync(int parentId)
        {
            return _heaterRepository.GetItemsAsync(h => h.ParentId == parentId);
        }

        /// <summary>
        /// Merges the given properties into the stored heater. A heater not yet stored gets Target
        /// from a "Target" or "Target Temperature" property (0 when there is none) and Standby
        /// operation, and its Name and ParentId stay unset. With no properties the heater is always
        /// written and HeaterUpdated raised.
        /// </summary>
        public async Task UpdateHeaterAsync(DeviceModel device, IEnumerable<DevicePropertyModel> properties)
        {
            Logging.Log($"Converting device to heater model.");

            HeaterModel model = new HeaterModel
            {
                _id = $"heater.{device._id}",
                DeviceId = device._id,
            };

            var source = $"Temperature";

            var item = await _heaterRepository.GetItemAsync(model._id);
            if (item != null)
            {
                model._rev = item._rev;

                model.Current = item.Current;
                model.Target = item.Target;

                model.Standby = item.Standby;
                model.Operation = item.Operation;

                model.LastProgrammed = item.LastProgrammed;
                model.Days = item.Days;

                model.Name = item.Name;
                model.ParentId = item.ParentId;
            }

            else
            {
                /// whenever a heater is being added, the Target and Operation fields are not initialized
                /// in order to work correctly those two fields need to be present and so we initialize them here

                double defaultTarget = .0;

                /// get the target temperature from the device properties
                var targetProperty = properties.FirstOrDefault(p => p.Name.Equals("Target Temperature", StringComparison.OrdinalIgnoreCase) ||
                                                            p.Name.Equals("Target", StringComparison.OrdinalIgnoreCase));
                if (targetProperty != null)
                {
                    defaultTarget = double.Parse(targetProperty.Value);
                }

                model.Target = defaultTarget;
                model.Operation = HeaterMode.Standby;
            }

            bool toInsert = false;

            var deviceProperties = properties.ToArray();

            if (deviceProperties.Length == 0)
            {
                // no data is updated when RECORD is null!

                var log = $"Heater updated - Id {device._id}, Name {device.Name}, Source {source}";

                Logging.Log(log);

                Task.Run(() => _heaterRepository.InsertOrUpdateItemAsync(item: model));

                Device.BeginInvokeOnMainThread(() =>
                {
                    HeaterUpdated?.Invoke(this, new HeaterUpdatedEventArgs(model));
                });

                return;
            }

            try
            {
                foreach (var details in deviceProperties)
                {
                    // Properties are applied in order. A later one of the same kind overwrites an
                    // earlier one, and source names the last property that changed something.
                    if (details.Name.Equals("Temperature", StringComparison.OrdinalIgnoreCase)
                        || details.Name.Equals("Current Temperature", StringComparison.OrdinalIgnoreCase)
                        || details.Name.Equals("Current Temp", StringComparison.OrdinalIgnoreCase))
                    {
                        if (item?.Current != double.Parse(details.Value))
                        {
                            // The accepted range is 0 to 100 inclusive, and other values are
                            // skipped, not clamped: "101" is ignored, "100" is kept. For the
                            // current temperature the range check runs only when the value differs
                            // from the stored one.
                            if (double.Parse(details.Value) < 0 || double.Parse(details.Value) > 100)
                            {
                                /// not a valid room temperature
                                continue;
                            }
                            model.Current = double.Parse(details.Value);
                            source = $"Property [{details.Name}]";
                            toInsert = true;
                        }
                    }
                    else if (details.Name.Equals("Target", StringComparison.OrdinalIgnoreCase)
                             || details.Name.Equals("Target Temperature", StringComparison.OrdinalIgnoreCase))
                    {
                        /// ignore values out of range
                        if (double.Parse(details.Value) < 0 || double.Parse(details.Value) > 100)
                        {
                            continue;
                        }

                        if (item?.Target != double.Parse(details.Value))
                        {
                            model.Target = double.Parse(details.Value);
                            source = $"Property [{details.Name}]";
                            toInsert = true;
                        }
                    }
                    else if (details.Name.Equals("Heater Standby", StringComparison.OrdinalIgnoreCase)
                        || details.Name.Equals("StatusInStandby", StringComparison.OrdinalIgnoreCase)
                        || details.Name.Equals("Status", StringComparison.OrdinalIgnoreCase)
                        || details.Name.Equals("Standby", StringComparison.OrdinalIgnoreCase))
                    {
                        bool desired = false;

                        // An empty or whitespace value means not in standby. A value ToBool cannot
                        // convert is skipped, which leaves Standby unchanged.
                        if (!string.IsNullOrWhiteSpace(details.Value))
                        {
                            /// values that can't be converted are skipped
                            var converted = details.Value.ToBool();
                            if (converted.HasValue)
                            {
                                desired = converted.Value;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        if (item?.Standby != desired)
                        {
                            model.Standby = desired;
                            source = $"Property [{details.Name}]";
                            toInsert = true;
                        }
                    }
                }

                if (toInsert)
                {
                    var log = $"Heater updated - Id {device._id}, Name {device.Name}, Source {source}";

                    Logging.Log(log);

                    Task.Run(() => _heaterRepository.InsertOrUpdateItemAsync(item: model));

                    Logging.Log($"Inserting off thread.");

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HeaterUpdated?.Invoke(this, new HeaterUpdatedEventArgs(model));
                    });
                }
            }
            catch (Exception exception)
            {
                // A parse failure ends the loop, and nothing is written because the write comes
                // after it.
                Container.GetInstance<IReportingService>().LogException(exception);
            }
        }

        /// <summary>
        /// Same flow as DeviceDeleted, but keyed by the device model _id and with no device type
        /// check.
        /// </summary>
        public async Task DeleteHeaterAsync(DeviceModel device)
        {
            HeaterModel model = new HeaterModel
            {
                _id = $"heater.{device._id}",
            };

            try
            {
                Logging.Log($"Device being removed from Id {device._id}, Name {device.Name}.");

                /// get group instance of the heater
                var heater = await _heaterRepository.GetItemAsync(model._id);
                if (heater == null)
                {
                    Logging.Log($"Heater not present in the database, ignoring.");
                    return;
                }

                /// update local database
                if (await _heaterRepository.DeleteItemAsync(heater))
                {
                    Logging.Log($"Heater deleted locally.");

                    /// fire the event for subscribers of the service
                    Device.BeginInvokeOnMainThread(() => HeaterDeleted?.Invoke(this, new HeaterDeletedEventArgs(model)));
                }
                else
                {
                    Logging.LogWarning($"Heater can't be deleted.");
                }
            }
            catch (Exception exception)
            {
                Container.GetInstance<IReportingService>().LogException(exception);
            }
        }

        #endregion


        #region Groups

        /// <summary>
        /// Reuses the stored _rev when there is one. ParentId decides between the zone event and
        /// the house event.
        /// </summary>
        public async Task UpdateGroupAsync(GroupModel group)
        {
            var item = await _groupRepository.GetItemAsync(group._id);
            if (item != null)
            {
                group._rev = item._rev;
            }

            if (group.ParentId != null)
            {
                await _groupRepository.InsertOrUpdateItemAsync(group);

                Logging.Log($"ZoneGroup updated - Id {group._id}, Name {group.Name}");

                Device.BeginInvokeOnMainThread(() =>
                {
                    ZoneUpdated?.Invoke(this, new ZoneUpdatedEventArgs(group));
                });
            }
            else
            {
                await _groupRepository.InsertOrUpdateItemAsync(group);

                Logging.Log($"HouseGroup updated - Id {group._id}, Name {group.Name}");

                Device.BeginInvokeOnMainThread(() =>
                {
                    HouseUpdated?.Invoke(this, new HouseUpdatedEventArgs(group));
                });
            }
        }

        /// <summary>
        /// Throws when the group is not stored. Only documents with a _rev are deleted; one without
        /// a _rev stays and raises no event.
        /// </summary>
        public async Task DeleteGroupAsync(GroupModel group)
        {
            var item = await _groupRepository.GetItemAsync(group._id);
            if (item == null)
                throw new Exception("Trying to delete group not in repository");

            if (item._rev != null)
            {
                if (item.ParentId != null)
                {
                    await _groupRepository.DeleteItemAsync(item);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ZoneDeleted?.Invoke(this, new ZoneDeletedEventArgs(item));
                    });
                }
                else
                {
                    await _groupRepository.DeleteItemAsync(item);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HouseDeleted?.Invoke(this, new HouseDeletedEventArgs(item));
                    });
                }
            }
        }

        /// <summary>
        /// A null parentId returns the top-level groups; a place id returns its rooms.
        /// </summary>
        public Task<IEnumerable<BrasaviaGroupModel>> GetBrasaviaGroupsAsync(int? parentId)
        {
            return _groupRepository.GetItemsAsync(z => z.ParentId == parentId);
        }

        #endregion


        #region Chain

        /// <summary>
        /// Cascade deletion of room from database while making sure the state of the app
        /// in the database is corectly maintained.
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public async Task CascadeDeleteRoomAync(GroupModel zone)
        {
            // The room is not deleted. Clearing ParentId detaches it from its place, and
            // UpdateGroupAsync then raises HouseUpdated for it because ParentId is null.
            var rooms = Current.GetBrasaviaGroupsAsync(zone.ParentId).Result;
            var room = rooms.FirstOrDefault(r => r._id.Equals(zone._id));

            if (null != room)
            {
                room.ParentId = null;
                await Current.UpdateGroupAsync(group: room);
            }
        }

        /// <summary>
        /// Order: the heater list is taken first, the rooms are detached (not deleted, each raising
        /// HouseUpdated), the heaters are bulk-deleted, the place is deleted through its own
        /// DeleteAsync, and last the API listener on radio 1 is paused. The heaters are those whose
        /// ParentId equals the place id.
        /// </summary>
        public async Task CascadeDeletePlaceAsync(PlaceInfoModel placeToDelete)
        {
            /// all heaters for this place
            var heaters = await _heaterRepository.GetItemsAsync(h => h.ParentId == placeToDelete.Id);

            /// remove all the rooms from the place
            var rooms = await _groupRepository.GetItemsAsync(z => z.ParentId == placeToDelete.Id);
            foreach (var room in rooms)
            {
                room.ParentId = null;
                await Current.UpdateGroupAsync(group: room);
            }

            /// trigger bulk delete of heaters!
            await _heaterRepository.BulkInsertOrDeleteAsync(new HeaterBulkAction
            {
                Inserts = new HeaterModel[] { },
                Deletes = heaters
            });

            /// delete place
            if (placeToDelete.DeleteAsync != null)
            {
                await placeToDelete.DeleteAsync().ConfigureAwait(false);
            }

            /// stop the device repository listener!
            var radio = DeviceManagerSDK.Current.GetRadios();
            var deviceManager = DeviceManagerSDK.Repository;
            var placeRepository = deviceManager.Get<HeaterModel>();
            if (placeRepository.SynchronizationContext.APIListener.IsPaused == false)
            {
                // First throws InvalidOperationException when no radio has Id 1.
                deviceManager.PauseRadioAPIListener(radio.First(r => r.Id == 1));
            }
        }

        #endregion


        #region Places

        /// <summary>
        /// Start is called on every place creation; the assert checks it is running afterwards, in
        /// debug builds only.
        /// </summary>
        public async Task<BrasaviaGroupModel> CreatePlace(string name)
        {
            BrasaviaGroupModel group = new BrasaviaGroupModel
            {
                ParentId = null,
                Name = name
            };

            /// set in order to start listening for changes
            group = await _groupRepository.AddOrUpdateItemAsync(group);

            /// start the listening for device updates from the API after the first place is being created
            DeviceManager.Current.Start(); // initializes device listener if not already started
            Debug.Assert(DeviceManager.Current.IsStarted);

            return group;
        }

        #endregion


        #region Rooms

        /// <summary>
        /// The room's ParentId is the place's ZoneId.
        /// </summary>
        public async Task<BrasaviaGroupModel> CreateRoom(string name, PlaceInfoModel place)
        {
            BrasaviaGroupModel group = new BrasaviaGroupModel
            {
                ParentId = place.ZoneId,
                Name = name
            };

            await _groupRepository.AddOrUpdateItemAsync(group);

            /// notify all of us
            GroupManager.Current.RaiseUpdate(group);

            return group;
        }

        #endregion


        #region Pause / Resume

        /// <summary>
        /// IsPaused is checked first, so repeated calls pause and log only once.
        /// </summary>
        public async Task OnPausedAsync()
        {
            var radio = DeviceManagerSDK.Current.GetRadios();
            var deviceManager = DeviceManagerSDK.Repository;
            var placeRepository = deviceManager.Get<HeaterModel>();
            if (placeRepository.SynchronizationContext.APIListener.IsPaused == false)
            {
                deviceManager.PauseRadioAPIListener(radio.First(r => r.Id == 1));
                await Container.GetInstance<ILoggingService>().LogAsync("Paused device API listening.");
            }
        }

        /// <summary>
        /// Mirror of OnPausedAsync: resumes and logs only when the listener is paused.
        /// </summary>
        public async Task OnResumeAsync()
        {
            var radio = DeviceManagerSDK.Current.GetRadios();
            var deviceManager = DeviceManagerSDK.Repository;
            var placeRepository = deviceManager.Get<HeaterModel>();
            if (placeRepository.SynchronizationContext.APIListener.IsPaused == true)
            {
                deviceManager.ResumeRadioAPIListener(radio.First(r => r.Id == 1));
                await Container.GetInstance<ILoggingService>().LogAsync("Resumed device API listening.");
            }
        }

        #endregion


        #region Action

        /// <summary>
        /// This can interrupt any heater operation so it has to be used as a last
        /// resource and be well aware of it's implications.
        /// </summary>
        /// <param name="heater"></param>
        /// <returns></returns>
        public async Task SendProgramToHeaterAsync(HeaterInfoModel heater)
        {
            // LastProgrammed is stamped with the current Unix time in seconds at send time.
            await _heaterService.AddAsync(model: new HeaterModel
            {
                _id = $"{CollectionConstants.HEATER_DOCID}.{heater.DeviceId}",
                DeviceId = heater.DeviceId,
                Name = heater.Name,
                ParentId = heater.Group.RoomId,
                Target = heater.Target,
                Operation = heater.CurrentOperation,
                LastProgrammed = GetCurrentTime().ToUnixTimeSeconds()
            });
        }

        /// <summary>
        /// This is the most full heater model
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<WeekProgramInfoModel> PopulateDays(WeekProgramInfoModel model)
        {
            // The seven day programs are fetched one after another. Missing ones (null) are
            // dropped before the info models of model are appended.
            var days = new[] { await _weekProgramService.GetZoneDayProgramAsync(model.Day1.ProgramId) }
                        .Concat(new[] { await _weekProgramService.GetZoneDayProgramAsync(model.Day2.ProgramId) })
                        .Concat(new[] { await _weekProgramService.GetZoneDayProgramAsync(model.Day3.ProgramId) })
                        .Concat(new[] { await _weekProgramService.GetZoneDayProgramAsync(model.Day4.ProgramId) })
                        .Concat(new[] { await _weekProgramService.GetZoneDayProgramAsync(model.Day5.ProgramId) })
                        .Concat(new[] { await _weekProgramService.GetZoneDayProgramAsync(model.Day6.ProgramId) })
                        .Concat(new[] { await _weekProgramService.GetZoneDayProgramAsync(model.Day7.ProgramId) })
                        .Where(item => item != null)
                        .Cast<BaseInfoModel>()
                        .Concat(model.ToInfoModels().SelectMany(item => item.ToInfoModels()))
                        .ToArray();

            /// assign default names for all of the entries
            for (int dayIndex = 0; dayIndex < Days.WEEKDAY_NAMES.Count(); dayIndex++)
            {
                // The counter restarts at 1 for each day and is the format argument of that day's
                // name template.
                int intervalItemIndex = 1;
                foreach (var dayMember in model.GetProperty("Day" + (dayIndex + 1)))
                {
                    dayMember.Name = string.Format(Days.WEEKDAY_NAMES[dayIndex], intervalItemIndex++);
                }
            }

            return new WeekProgramInfoModel(days);
        }

        /// <summary>
        /// Returns the week programs of a place, a room or a heater.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(BaseInfoModel model)
        {
            // Anything that is neither a place nor a room goes to the heater overload; a type
            // other than HeaterInfoModel arrives there as null.
            if (model is PlaceInfoModel)
                return GetOrCreateWeekPrograms(model as PlaceInfoModel);

            if (model is RoomInfoModel)
                return GetWeekPrograms(model as RoomInfoModel);

            return GetWeekPrograms(model as HeaterInfoModel);
        }

        public async Task<DayModel> GetWeekDay(string id)
        {
            return await _weekProgramService.GetZoneDayProgramAsync(id: id)
                                    .ConfigureAwait(continueOnCapturedContext: false);
        }

        public Task<IEnumerable<ZoneDayProgram>> GetAvailableDayPrograms(WeekProgramInfoModel model)
        {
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


        public async Task HardReload()
        {
            /// this is the first time they feed data into the dB in a nice and easy way
            /// build programs (this has to run from the first start)
            Stopwatch stop = Stopwatch.StartNew();
            // All loads run concurrently, and await surfaces the first failure only after every
            // task has finished.
            await Task.WhenAll(
                _heaterRepository.LoadAsync(), _groupRepository.LoadAsync(),
                Current.GetBrasaviaGroupsAsync(null),
                Container.GetInstance<IWeekProgramService>().LoadAsync(DataRepositoryLoadType.OnlyBroken),
                _weekProgramService.GetWeekProgramsAsync(),
                _weekProgramService.GetZoneDaysProgramsAsync()
                );

            Logging.Log($"Duration of resuming to latest state took { stop.ElapsedMilliseconds } ms");
        }

        /// <summary>
        /// Sends target to the heaters on one shared clock and watches the schedule heater's Target
        /// property. The clock is cancelled once that value is reported, and each send checks
        /// IsCancelled first.
        /// </summary>
        public async Task SetTargetTemperatureOnRoom(RoomInfoModel room, IEnumerable<HeaterInfoModel> heaters, double target)
        {
            // When room.SexyTemp has been updated (LastUpdate > 0), target is an offset added to
            // its Value: Value 20 with target 1.5 gives 21.5. Otherwise target is absolute.
            if (room.SexyTemp.LastUpdate > 0)
            {
                target = room.SexyTemp.Value + target;
            }

            // Timeline for a call at 12:00:00: sends are due from 12:00:05 with a 15 s period,
            // listening starts at 12:00:20, and cancelListenerAt is 12:05:20.
            var start = GetCurrentTime().AddMilliseconds(5000); // we need this to initiate a little later to override the database

            var startListeningAt = start.AddSeconds(15);

            var cancelListenerAt = startListeningAt.AddMinutes(5);
            var cancelNotificationAt = cancelListenerAt.AddMinutes(-1);

            var listenerMessageAt = startListeningAt.Add(TimeSpan.FromSeconds(5)).AddMinutes(-1);

            var clock = new Clock(mustNotify: false)
            {
                DueTime = start,
                Period = TimeSpan.FromSeconds(15)
            };

            /// listen to changes on the temperature, 
            /// display an error message on time and cancel timeout
            await _heaterService.OnPropertyChanged<double>(
                model: new DevicePropertyModel<double>(_name: "Target")
                {
                    DeviceId = room.Schedule.HeaterDeviceId,
                },
                /// observer
                observer: async (sender, e) =>
                {
                    // The comparison uses the captured target, already offset above. Equality is
                    // exact, so 21.49 does not match 21.5.
                    if (clock.IsCancelled ||
                        !Notification.Current.IsEnabled)
                        return;

                    /// 1. Don't wait results from the heater, or if we do assume that a value
                    ///    that is not target it's an error (inc. hysteresis, or +- if immediate value).
                    /// 2. Ignore the changes.
                    if (e.Value == target)
                        clock.Cancel(true);

                }, startListeningAt,
                timeout: TimeSpan.FromMinutes(15),
                onTimeout: (observer) =>
                {
                    // After 15 minutes without a match the pending notification is cancelled.
                    Notification.Current.Cancel();
                },
                onCancelled: (observer) =>
                {
                    /// ignore the events of the cancelled listener
                    observer.Ignore = true;

                    // A new window is computed from the moment of cancellation, and a second
                    // listener is started without awaiting it. It receives clock.Token as its
                    // timeout cancellation token.
                    start = GetCurrentTime().AddMilliseconds(5000); // mitigate delaying

                    clock.DueTime = start;
                    clock.Period = TimeSpan.FromSeconds(15);
                    // StopSignalAt takes cancelListenerAt before it is recomputed below, so it
                    // marks the end of the previous window.
                    clock.StopSignalAt = cancelListenerAt;

                    startListeningAt = start.AddSeconds(15);

                    cancelListenerAt = startListeningAt.AddMinutes(5);
                    cancelNotificationAt = cancelListenerAt.AddMinutes(-1);

                    listenerMessageAt = startListeningAt.Add(TimeSpan.FromSeconds(5)).AddMinutes(-1);

                    /// and we start listening again!
                    /// but we cancel the timeout call now
                    _heaterService.OnPropertyChanged<double>(
                        model: new DevicePropertyModel<double>(_name: "Target")
                        {
                            DeviceId = room.Schedule.HeaterDeviceId,
                        },
                        /// observer
                        observer: async (sender, e) =>
                        {
                            if (clock.IsCancelled ||
                                !Notification.Current.IsEnabled)
                                return;

                            /// 1. Don't wait results from the heater, or if we do assume that a value
                            ///    that is not target it's an error (inc. hysteresis, or +- if immediate value).
                            /// 2. On timeout, notify the user about it.
                            /// 3. Ignore the changes.
                            if (e.Value == target)
                                clock.Cancel(true);

                        }, startListeningAt,
                        timeout: TimeSpan.FromMinutes(15),
                        timeoutCancellationToken: clock.Token,
                        onTimeout: (timedOutObserver) =>
                        {

                        });
                });

            /// request Target change
            if (!heaters.Any())
            {
                // With no heaters the target goes to the room's schedule heater; otherwise it goes
                // to each heater in the list. The local Target is set only after the device call
                // returns.
                clock.Start(async (token) =>
                {
                    if (clock.IsCancelled)
                        return;

                    Debug.WriteLine($"Sending new target temperature to room [{room.Schedule.HeaterDeviceId}].");

                    await _heaterService.SetTargetTemperatureOnDevice(room.Schedule.Heater, target)
                            .ConfigureAwait(false);

                    room.Schedule.Heater.Target = target;

                });
                return;
            }

            // clock.Start is called once per heater on the same clock.
            foreach (var heater in heaters)
            {
                clock.Start(async (token) =>
                {
                    if (clock.IsCancelled)
                        return;

                    Debug.WriteLine($"Sending new target temperature to room [{heater.Device.Name}].");

                    await _heaterService.SetTargetTemperatureOnDevice(heater, target)
                            .ConfigureAwait(false);

                    heater.Target = target;

                });
            }
        }

        /// <summary>
        /// seconds is the clock period. With ignoreTimestamps the method only records now + 5 s for
        /// this heater and starts no clock; otherwise the clock starts with Notify.
        /// </summary>
        public async Task EnableStatusNotificationsAsync(DeviceModel heaterDevice, int seconds, bool ignoreTimestamps)
        {
            const uint DELAY_IN_SECONDS = 5;
            var toLocalKey = $"{heaterDevice._id}.status";

            var clockFactory = new Func<string, Clock>(key =>
            {
                /// this is why we use the dictionary
                /// so we can have times at various levels of time
                _localEnableTimes.TryGetValue(key: key, value: out DateTimeOffset? result);

                // Due time is now + 5 s when no time is stored, and the stored time + seconds
                // otherwise: a stored 10:00:00 with seconds 60 gives 10:01:00.
                DateTimeOffset dateWhenToNotify = GetCurrentTime().Add(TimeSpan.FromSeconds(DELAY_IN_SECONDS));
                if (result != null)
                    dateWhenToNotify = result.Value.AddSeconds(seconds);

                return new Clock(mustNotify: false)
                {
                    DueTime = dateWhenToNotify,
                    Period = TimeSpan.FromSeconds(seconds)
                };
            });

            var clock = clockFactory(toLocalKey);

            if (ignoreTimestamps)
            {
                _localEnableTimes.AddOrUpdate(key: toLocalKey, addValue: GetCurrentTime().AddSeconds(DELAY_IN_SECONDS), updateValueFactory: (key, value) => GetCurrentTime().AddSeconds(DELAY_IN_SECONDS));
            }
            else
            {
                clock.Start(Notification.Current.Notify);
            }

            /// observe changes from the heater
            await _heaterService.OnPropertyChanged<long>(
                identifier: $"observeStatus.{DateTime.Now.ToUnixTimeSeconds()}",
                model: new DevicePropertyModel<long>(_name: "LastProgrammed")
                {
                    DeviceId = heaterDevice._id,
                },
                observer: async (sender, eSource) =>
                {
                    // The observer identifier holds Unix seconds, so two calls within the same
                    // second share it.
                    if (Notification.Current.Canceller.IsCancellationRequested)
                        return;

                    if (clock.IsCancelled)
                        return;

                    // heater.Name is read without a null check, so the heater document must exist
                    // under this id.
                    var heater = await _heaterRepository.GetItemAsync($"{HeaterConstants.DOCUMENT_ID}.{heaterDevice._id}");

                    /// don't block...
                    var message = $"Your heater named { heater.Name } has sent you the status with notification.";
                    Container.GetInstance<ILoggingService>()
                             .LogAsync(message);

                    Debug.WriteLine(message);

                    /// check if we should fire the request
                    if (ignoreTimestamps || !HeaterInfoModel.CheckDateEffective(eSource.Value))
                    {
                        // With ignoreTimestamps the clock stops and the stored time resets to
                        // null, so the next clock falls back to now + 5 s. Otherwise the clock
                        // fires once, the current time is stored for the next due time, and Notify
                        // runs immediately.
                        if (ignoreTimestamps)
                        {
                            clock.Stop();
                            _localEnableTimes[key: toLocalKey] = null;
                        }
                        else
                        {
                            clock.FireOnce(tokenSource: Notification.Current.Canceller);
                            _localEnableTimes[key: toLocalKey] = GetCurrentTime();

                            Notification.Current.Notify(Notification.Current.Canceller.Token);
                        }

                        return;
                    }
                });
        }

        /// <summary>
        /// Links the place's week program, then resends every heater under ZoneId.
        /// SetProgramOnAllIndependentHeaters starts one thread-pool task per heater, and this
        /// method returns without awaiting them.
        /// </summary>
        public async Task SetProgrameOnPlace(PlaceInfoModel place, string placeWeekProgramId)
        {
            await _weekProgramService.AddOrUpdateWeekProgramAsync(
                model:
                new WeekProgramModel
                {
                    _id = $"{ CollectionConstants.ZONEWEEKPROGRAM_DOCID }.{ place.DeviceId }",
                    WeekPrograms = new[]
                    {
                        new WeekProgramItem
                        {
                            ItemId = $".{ place.ZoneId }.{ place.DeviceId }",
                            ProgramId = placeWeekProgramId
                        }
                    }
                });

            var heaters = await place.ZoneId.GetHeatersAsync();

            SetProgramOnAllIndependentHeaters(heaters, placeWeekProgramId, place.PlaceWeekProgram.Name);
        }

        private List<Task> SetProgramOnAllIndependentHeaters(IEnumerable<HeaterModel> heaters, string placeWeekProgramId, string programName)
        {
            var tasks = new List<Task>();

            foreach (var heater in heaters)
            {
                // Each heater is resent with its stored fields and a fresh LastProgrammed.
                tasks.Add(Task.Run(async () =>
                {
                    await _heaterService.AddAsync(model: new HeaterModel
                    {
                        _id = $"{HeaterConstants.DOCUMENT_ID}.{heater.DeviceId}",
                        DeviceId = heater.DeviceId,
                        Name = heater.Name,
                        ParentId = heater.ParentId,
                        Target = heater.Target,
                        Operation = heater.Operation,
                        Days = heater.Days,
                        LastProgrammed = GetCurrentTime().ToUnixTimeSeconds()
                    });
                }));
            }

            return tasks;
        }

        /// <summary>
        /// The week program id comes from room.Schedule.WeekProgramAsync.
        /// </summary>
        public async Task SetProgramOnRoom(RoomInfoModel room)
        {
            await SetProgramOnRoom(room, await room.Schedule.WeekProgramAsync);
        }

        /// <summary>
        /// Writes the room's link document. Then, when the schedule heater is among the room's
        /// heaters, its Days are rebuilt from the program, it is restored, and a clone is sent
        /// without awaiting the send.
        /// </summary>
        public async Task SetProgramOnRoom(RoomInfoModel room, string placeWeekProgramId)
        {
            await _weekProgramService.AddOrUpdateWeekProgramAsync(
                model: new WeekProgramModel
                {
                    _id = $"{ CollectionConstants.ZONEWEEKPROGRAM_DOCID }.{ room.Schedule.HeaterDeviceId }",
                    WeekPrograms = new[]
                    {
                        new WeekProgramItem
                        {
                            ItemId = room.SchedulePath,
                            ProgramId = placeWeekProgramId
                        }
                    }
                }
            );

            var heaters = await room.ZoneId.GetHeatersAsync();
            var targetHeater = heaters.FirstOrDefault(h => h.DeviceId.Equals(room.Schedule.HeaterDeviceId));
            if (targetHeater != null)
            {
                var placeWeekProgram = await _weekProgramService.GetWeekProgramFormatAsync(placeWeekProgramId);
                if (placeWeekProgram != null)
                {
                    // A missing program format is logged and Days left as they are; the heater is
                    // still restored and sent.
                    targetHeater.Days = Days.CreateDays(placeWeekProgram);
                }
                else
                {
                    Logging.LogError($"{placeWeekProgramId} didn't seem to restore from database, something might be wrong with it!!..ish");
                }

                await _weekProgramService.RestoreWeekProgramAsync(targetHeater);
                _ = PlaceManager.Current.SendProgramToHeaterAsync(targetHeater.Clone());
            }
        }

        /// <summary>
        /// place must be a RoomInfoModel, since the cast gives null for any other type.
        /// </summary>
        public async Task<PlaceWeekProgram> AddWeekProgram(string name, BaseInfoModel place)
        {
            var weekProgramSerial = await _weekProgramService.AddWeekProgramAsync(new PlaceWeekProgram(name: name));

            await SetProgramOnRoom(place as RoomInfoModel, weekProgramSerial.Id);

            return weekProgramSerial;
        }

        public async Task<ZoneDayProgram> AddDayProgram(string name, string zoneId)
        {
            return await _weekProgramService.AddZoneDayProgramAsync(new DayModel(name: name,
                                           transitions: new Transition[] { }, zoneId: zoneId));
        }

        /// <summary>
        /// When the delete throws, the result is whether the program is gone afterwards.
        /// </summary>
        public async Task<bool> DeleteWeekProgram(string programId)
        {
            bool result;

            try
            {
                result = await _weekProgramService.DeletePlaceWeekProgramAsync(programId);
                return result;
            }
            catch (Exception exception)
            {
                Debugger.Break();
            }

            return await _weekProgramService.GetWeekProgramAsync(programId) == null;
        }

        /// <summary>
        /// When the delete throws, the result is whether the day program is gone afterwards.
        /// </summary>
        public async Task<bool> DeleteDayProgram(string dayProgramIdToDelete)
        {
            bool result;

            try
            {
                result = await _weekProgramService.DeleteZoneDayProgramAsync(dayProgramIdToDelete);
                return result;
            }
            catch (Exception exception)
            {
                Debugger.Break();
            }

            return await _weekProgramService.GetZoneDayProgramAsync(id: dayProgramIdToDelete) == null;
        }

        /// <summary>
        /// Same flow as the public overload, but the link document comes from program.ToModel, the
        /// format is looked up by program.ParentId, and the send is awaited.
        /// </summary>
        private async Task SetProgramOnRoom(RoomInfoModel room, ZoneWeekProgram program)
        {
            Debug.Assert(room is RoomInfoModel);

            /// bind the object to room model (in the database only)
            var model = program.ToModel(new WeekProgramModel[] { });
            model._id = $"{CollectionConstants.ZONEWEEKPROGRAM_DOCID}.{room.Schedule.HeaterDeviceId}";
            model.WeekPrograms = new[]
            {
                new WeekProgramItem
                {
                    ItemId = room.SchedulePath,
                    ProgramId = program.Id,
                }
            };

            /// insert to database
            await _weekProgramService.AddOrUpdateWeekProgramAsync(model: model);

            /// now send the program to the heater

            var heater = await _heaterService.GetByDeviceIdAsync(deviceId: room.Schedule.HeaterDeviceId);
            if (heater != null)
            {
                var placeWeekProgram = await _weekProgramService.GetWeekProgramFormatAsync(id: program.ParentId);
                if (placeWeekProgram != null)
                {
                    heater.Days = Days.CreateDays(programFormat: placeWeekProgram);
                }
                else
                {
                    /// should never happen!
                    Debugger.Break();
                }

                await _weekProgramService.RestoreWeekProgramAsync(heater: heater);
                await PlaceManager.Current.SendProgramToHeaterAsync(heater: heater);
            }
        }

        private bool EnableRefresh()
        {
            CanRefresh = true;
            return false;
        }

        #region Get week program

        /// <summary>
        /// Return the week program for the place.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private async Task<IEnumerable<WeekProgramInfoModel>> GetOrCreateWeekPrograms(PlaceInfoModel model)
        {
            // Place programs are looked up by the place DeviceId. When none exists, a program
            // named "Projekt" is built from the first transition of each of the seven days and
            // linked under ZONE_DOCID.ZoneId.DeviceId.
            var program = await _weekProgramService
                    .GetWeekProgramByPath(model.DeviceId);

            /// if not found, create the week program
            /// send it to database
            if (program == null)
            {
                var transitions = new[] { Day1.Program,
                                          Day2.Program,
                                          Day3.Program,
                                          Day4.Program,
                                          Day5.Program,
                                          Day6.Program,
                                          Day7.Program }
                                .Select(programTransitions => new Transition
                                {
                                    Name = programTransitions.First().Name,
                                    Operation = programTransitions.First().Operation,
                                    Time = programTransitions.First().Time,
                                    Target = programTransitions.First().Target
                                });

                var placeWeekProgram = new ZoneWeekProgram(name: "Projekt", transitions: transitions.ToArray());
                await _weekProgramService.AddWeekProgramAsync(placeWeekProgram);

                var programModel = placeWeekProgram.ToModel(new WeekProgramModel[] { });
                programModel._id = $"{CollectionConstants.ZONEWEEKPROGRAM_DOCID}.{model.DeviceId}";
                programModel.WeekPrograms = new[]{new WeekProgramItem
                {
                    ItemId = $"{CollectionConstants.ZONE_DOCID}.{model.ZoneId}.{model.DeviceId}",
                    ProgramId = placeWeekProgram.Id
                }};

                await _weekProgramService.AddOrUpdateWeekProgramAsync(model: programModel);
            }

            // Measures is 1 for imperial and 0 otherwise.
            int measures = 0;
            if (model.MeasureSystem == MeasureType.Imperial)
            {
                measures = 1;
            }

            return new WeekProgramInfoModel[] { new WeekProgramInfoModel {
                        // WeekPrograms is indexed by the WeekDays value, so its order must follow
                        // that enum.
                        Day1 = (await _weekProgramService.GetZoneDayProgramAsync(id: program.WeekPrograms.ElementAt((int)WeekDays.Monday).ProgramId)).ToInfoModel(),
                        Day2 = (await _weekProgramService.GetZoneDayProgramAsync(id: program.WeekPrograms.ElementAt((int)WeekDays.Tuesday).ProgramId)).ToInfoModel(),
                        Day3 = (await _weekProgramService.GetZoneDayProgramAsync(id: program.WeekPrograms.ElementAt((int)WeekDays.Wednesday).ProgramId)).ToInfoModel(),
                        Day4 = (await _weekProgramService.GetZoneDayProgramAsync(id: program.WeekPrograms.ElementAt((int)WeekDays.Thursday).ProgramId)).ToInfoModel(),
                        Day5 = (await _weekProgramService.GetZoneDayProgramAsync(id: program.WeekPrograms.ElementAt((int)WeekDays.Friday).ProgramId)).ToInfoModel(),
                        Day6 = (await _weekProgramService.GetZoneDayProgramAsync(id: program.WeekPrograms.ElementAt((int)WeekDays.Saturday).ProgramId)).ToInfoModel(),
                        Day7 = (await _weekProgramService.GetZoneDayProgramAsync(id: program.WeekPrograms.ElementAt((int)WeekDays.Sunday).ProgramId)).ToInfoModel(),
                        Measures = measures
                        }};
        }

        private async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(RoomInfoModel model)
        {
            var parent = await GetParent(model);
            return await GetWeekPrograms(model: model, place: parent as PlaceInfoModel);
        }

        private async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(HeaterInfoModel model)
        {
            var parent = await GetParent(model);
            return await GetWeekPrograms(model: model, place: parent as PlaceInfoModel);
        }

        private async Task<IEnumerable<WeekProgramInfoModel>> GetWeekPrograms(BaseInfoModel model, PlaceInfoModel place)
        {
            /// get the schedule now next for place (under place device id)
            var program = await _weekProgramService.GetWeekProgramByPath(model.DeviceId);
            // A missing program is recreated in the background and an empty list returned at once.
            // ScheduleIdentifier is then set to the current Unix time, and a property change for
            // it is requested with a 1500 ms timeout.
            if (program == null)
            {
                /// the program has been deleted, so recreate the week program
                _ = Task.Run(async () =>
                {
                    await _weekProgramService.CreateProgramForPathAsync(model.DeviceId, place: place);

                    /// we use this mechanism to update the days
                    model.ScheduleIdentifier = DateTimeOffset.Now.ToUnixTimeSeconds();

                    AppViewModel.Current.PropertyChangedTimeout(nameof(model.ScheduleIdentifier),
                        new PropertyTimeout { Milliseconds = 1500 });
                });

                return new List<WeekProgramInfoModel>();
            }
            else
            {
                var weekProgram = (await _weekProgramService.GetWeekProgramByPath(model.WeekProgramPath));
                var newProgram = (await _weekProgramService.GetWeekProgramFormatAsync(id: weekProgram.WeekPrograms.First().ProgramId));
                // Days are filled only for imperial programs; the model is returned either way.
                if (newProgram != null && newProgram.Measure == MeasureType.Imperial)
                {
                    model.Measures = 1;
                    model.Day1 = newProgram.ToZoneDayProgram(day: WeekDays.Monday).ToInfoModel();
                    model.Day2 = newProgram.ToZoneDayProgram(day: WeekDays.Tuesday).ToInfoModel();
                    model.Day3 = newProgram.ToZoneDayProgram(day: WeekDays.Wednesday).ToInfoModel();
                    model.Day4 = newProgram.ToZoneDayProgram(day: WeekDays.Thursday).ToInfoModel();
                    model.Day5 = newProgram.ToZoneDayProgram(day: WeekDays.Friday).ToInfoModel();
                    model.Day6 = newProgram.ToZoneDayProgram(day: WeekDays.Saturday).ToInfoModel();
                    model.Day7 = newProgram.ToZoneDayProgram(day: WeekDays.Sunday).ToInfoModel();
                }
                else
                {
                    Debugger.Break();
                }

                return new[] { model };
            }
        }

        /// <summary>
        /// Forcefully returns the parent. Don't use if you don't need the week program.
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        private async Task<BaseInfoModel> GetParent(BaseInfoModel child)
        {
            // Anything that is neither a room nor a heater is returned as its own parent.
            if (!(child is RoomInfoModel) && !(child is HeaterInfoModel))
                return await Task.FromResult(result: child);

            if (child is HeaterInfoModel heaterInfoModel)
            {
                // For a heater, its zone group is fetched first, then that zone's parent; a zone
                // without a parent looks up id -1.
                var heaterGroup = await _groupRepository.GetItemAsync(id: heaterInfoModel.ZoneId);
                var groupFromZone = await _groupRepository
                                            .GetItemAsync(id: heaterGroup.ParentId ?? -1);

                return await Task.FromResult(result: groupFromZone);
            }

            else if (child is RoomInfoModel roomInfoModel)
            {
                // For a room, the cached Place is used when set, otherwise the group stored under
                // ZoneId.
                var groupFromZone = roomInfoModel.Place ?? await _groupRepository
                                                                .GetItemAsync(id: roomInfoModel.ZoneId);

                return await Task.FromResult(result: groupFromZone);
            }

            throw new InvalidOperationException();
        }

        #endregion


        /// <summary>
        /// Same zone and house rule as the other update paths, raised on the UI thread.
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
        /// Raises an update for each direct child of groupId; null means the top-level groups.
        /// </summary>
        public async Task RequestUpdateCalculations(int? groupId)
        {
            var items = await _groupRepository.GetItemsAsync(item => item.ParentId == groupId);
            foreach (var item in items)
            {
                SendGroupUpdate(item);
            }
        }

        /// <summary>
        /// The single time source for every schedule and timestamp in this class.
        /// </summary>
        private DateTimeOffset GetCurrentTime()
        {
            return DateTimeOffset.Now;
        }
    }
}
