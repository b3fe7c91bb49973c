using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Extensions;
using FenlaRo.SDK.PlatformSpecific;
using FenlaRo.SDK.Services;
using SmartHeater.Services;
using SimpleInjector;
using Xamarin.Forms;

namespace SmartHeater
{
    public sealed partial class PlaceManager
    {
        #region Initialization

        public async Task InitializeAsync(IRepositoryPlatform repositoryPlatform)
        {
            // Only the first call does any work. Later calls return at once, even while the first
            // is still running.
            if (!_isInitialized)
                _isInitialized = true;
            else
                return;
            // The check runs after the flag is set, so the caller learns of a missing
            // FenlaRoManager only on the first call.
            if (!FenlaRoManager.Current.IsInitialized)
                throw new InvalidOperationException("Please initialize FenlaRoManager before initializing the HouseManager");

            Container = new Container();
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

                // The repository platform must be ready before any repository below initializes on
                // top of it.
                await repositoryPlatform.InitializeAsync();

                await Container.GetInstance<AsyncRepository<BrasaviaGroupModel>>().InitializeAsync();
                await Container.GetInstance<AsyncRepository<HeaterModel>>().InitializeAsync();
                await Container.GetInstance<AsyncRepository<PlaceWeekProgram>>().InitializeAsync();
                await Container.GetInstance<AsyncRepository<ZoneWeekProgram>>().InitializeAsync();
                await Container.GetInstance<AsyncRepository<ZoneDayProgram>>().InitializeAsync();


                _groupRepository = Container.GetInstance<IAsyncRepository<BrasaviaGroupModel>>();
                _heaterRepository = Container.GetInstance<IAsyncRepository<HeaterModel>>();
                Logging = Container.GetInstance<ILoggingService>();
                _heaterService = Container.GetInstance<IHeaterService>();
                _weekProgramService = Container.GetInstance<IWeekProgramService>();

                // Created before the handlers are attached below, so no event can arrive before it
                // exists.
                _localEnableTimes = new ConcurrentDictionary<string, DateTimeOffset?>();

                // Hook up to event notifications from the FenlaRoManager
                FenlaRoManager.Current.GroupUpdated += GroupUpdated;
                // Handlers are attached only after the repositories, logging and services are
                // resolved, because each handler uses them.
                FenlaRoManager.Current.GroupsUpdated += GroupsUpdated;
                FenlaRoManager.Current.GroupDeleted += GroupDeleted;
                FenlaRoManager.Current.DeviceUpdated += DeviceUpdated;
                FenlaRoManager.Current.DeviceDeleted += DeviceDeleted;
                FenlaRoManager.Current.DeviceDataSubscribed += DeviceSubscribed;
                FenlaRoManager.Current.NotificationStatusChanged += OnNotificationStatusChanged;

                Logging.Log(LogLevel.Information, this, () => "House Manager Initialized Successfully");
            });
        }
        #endregion

        private async void DeviceUpdated(object sender, DeviceUpdatedEventArgs e)
        {
            await UpdateHeaterAsync(e.Device, e.Properties);
        }

        private async void DeviceSubscribed(object sender, DeviceDataSubscribedEventArgs e)
        {
            try
            {
                var heaterModel = await _heaterRepository.GetItemByIdAsync(e.DeviceId);
                var device = heaterModel.ToDeviceModel();

                // Minutes are converted to seconds; a value of 10 would give 600.
                await EnableStatusNotificationsAsync(device, RESUME_NOTIFICATION_MINUTES * 60, false);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown. An exception leaving an async void handler
                // would go to the synchronization context instead of to a caller.
                Logging.Log(LogLevel.Error, this, () => ex.Message);
            }
        }

        private async void DeviceDeleted(object sender, DeviceDeletedEventArgs e)
        {
            // Recalculation is requested for the device's group before its local record is
            // deleted.
            await RequestUpdateCalculations(e.Device.GroupId);
            await DeleteHeaterAsync(e.Device);
        }

        private async void GroupUpdated(object sender, GroupUpdatedEventArgs e)
        {
            await RequestUpdateCalculations(e.UpdatedGroup.GroupId);
            await UpdateGroupAsync(e.UpdatedGroup);
        }

        private async void GroupsUpdated(object sender, GroupsUpdatedEventArgs e)
        {
            // Groups are updated one at a time, each awaited in turn. Unlike a single group
            // update, no recalculation is requested here.
            foreach (var group in e.UpdatedGroups)
            {
                await UpdateGroupAsync(group);
            }
        }

        private async void GroupDeleted(object sender, GroupDeletedEventArgs e)
        {
            await DeleteGroupAsync(e.Group);
        }


        public event EventHandler<HeaterUpdatedEventArgs> HeaterUpdated;

        private async Task UpdateHeaterAsync(DeviceModel device, IEnumerable<DevicePropertyModel> properties)
        {
            var heaterToUpdate = await _heaterRepository.GetItemByIdAsync(device.Id);
            // A null or empty property list stores nothing and raises no HeaterUpdated.
            if (properties != null && properties.Any())
            {
                try
                {
                    // Unknown property names are ignored. If a name repeats, its last value wins.
                    foreach (var property in properties)
                    {
                        switch (property.Name)
                        {
                            case "Name":
                                heaterToUpdate.Name = property.Value?.ToString();
                                break;
                            case "RoomTemperature":
                                heaterToUpdate.RoomTemperature = Convert.ToDouble(property.Value);
                                break;
                            case "TargetTemperature":
                                heaterToUpdate.TargetTemperature = Convert.ToDouble(property.Value);
                                break;
                            case "Heating":
                                heaterToUpdate.Heating = Convert.ToBoolean(property.Value);
                                break;
                            case "OperatingMode":
                                // The integer is cast without a range check, so an undefined mode
                                // value is kept as it is.
                                heaterToUpdate.OperatingMode = (OperatingMode)Convert.ToInt32(property.Value);
                                break;
                            case "ChildLock":
                                heaterToUpdate.ChildLock = Convert.ToBoolean(property.Value);
                                break;
                            case "WindowOpen":
                                heaterToUpdate.WindowOpen = Convert.ToBoolean(property.Value);
                                break;
                            case "DefectiveSensor":
                                heaterToUpdate.DefectiveSensor = Convert.ToBoolean(property.Value);
                                break;
                            case "ReceptionStrength":
                                heaterToUpdate.ReceptionStrength = Convert.ToInt32(property.Value);
                                break;
                            case "Battery":
                                heaterToUpdate.Battery = Convert.ToInt32(property.Value);
                                break;
                            case "Reachable":
                                heaterToUpdate.Reachable = Convert.ToBoolean(property.Value);
                                break;
                            case "LastUpdated":
                                // The value is turned into a string and parsed with the current
                                // culture.
                                heaterToUpdate.LastUpdated = DateTimeOffset.Parse(Convert.ToString(property.Value));
                                break;
                        }
                    }

                    device = heaterToUpdate.ToDeviceModel();
                }
                catch (Exception ex)
                {
                    Logging.Log(LogLevel.Error, this, () => "UpdateHeaterAsync - Could not Update Heater Async: " + ex);
                }

                // ChildLock is named as the property to leave out of this stored update, though a
                // ChildLock value set above still reaches HeaterUpdated listeners.
                await _heaterRepository.UpdateItemIgnoreProperties(heaterToUpdate, nameof(heaterToUpdate.ChildLock));
                // Posted to the UI thread so subscribers can touch Xamarin.Forms views. It is not
                // awaited, so this method may return before the listeners run.
                Device.BeginInvokeOnMainThread(() => HeaterUpdated?.Invoke(this, new HeaterUpdatedEventArgs(heaterToUpdate)));
            }

        }
    }
}
