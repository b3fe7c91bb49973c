using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
    /// <summary>
    /// Edits a heater (the parameter): its name (the header's title), the place and room it is
    /// in (moving it to another group), linking it up again, and deleting it.
    /// </summary>
    public class EditHeaterViewModel : BaseViewModel<HeaterInfoModel>
    {
        private readonly ILinkUpManager _linkupManager;
        private readonly ILoggingService _logger;
        private bool _loadingGroups;

        public EditHeaterViewModel(ILinkUpManager linkupManager, ILoggingService logger)
        {
            _linkupManager = linkupManager;
            _logger = logger;
        }

        /// <summary>
        /// Shows the heater's name and fills the place picker; the heater's own group selects
        /// the place (and the room, when the group is a room).
        /// </summary>
        public override async Task InitializeAsync(HeaterInfoModel parameter)
        {
            await base.InitializeAsync(parameter);

            Heater = parameter;
            Name = parameter?.Name;
            IsHeater = parameter != null;

            try
            {
                await LoadGroupsAsync();
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, this, () => $"Could not load the places: {ex.Message}");
            }
        }

        #region Properties

        public HeaterInfoModel Heater
        {
            get { return GetValue<HeaterInfoModel>(); }
            set { SetValue(value); }
        }

        /// <summary>The name being edited; saved when it differs from the heater's.</summary>
        public string Name
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>Whether a heater is edited, which shows the place and room pickers.</summary>
        public bool IsHeater
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public ObservableCollectionWithAddRange<PlaceInfoModel> Places =>
            GetValue(() => new ObservableCollectionWithAddRange<PlaceInfoModel>());

        /// <summary>The rooms of SelectedPlace.</summary>
        public ObservableCollectionWithAddRange<RoomInfoModel> Rooms =>
            GetValue(() => new ObservableCollectionWithAddRange<RoomInfoModel>());

        /// <summary>The place the heater is to be in; choosing another lists its rooms.</summary>
        public PlaceInfoModel SelectedPlace
        {
            get { return GetValue<PlaceInfoModel>(); }
            set
            {
                if (value == SelectedPlace)
                    return;

                SetValue(value);
                if (!_loadingGroups)
                    ReloadRooms();
            }
        }

        /// <summary>The room the heater is to be in; none puts it in the place itself.</summary>
        public RoomInfoModel SelectedRoom
        {
            get { return GetValue<RoomInfoModel>(); }
            set { SetValue(value); }
        }

        #endregion

        #region Commands

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
        {
            if (arg.CurrentPage is EditHeaterView && CloseCommand.CanExecute(null))
            {
                CloseCommand.Execute(null);
            }
        });

        /// <summary>
        /// Saves a changed name and a changed group (place or room), reloads the heaters so that
        /// every screen shows the change, and closes. A failure is shown and the screen stays.
        /// </summary>
        public AsyncCommandBase SaveCommandAsync => GetOrCreateCommandAsync(async arg =>
        {
            if (Heater == null)
            {
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
                return;
            }

            try
            {
                IsBusyText = Strings.LabelUpdating;
                IsBusy = true;

                var changed = false;
                var device = Heater.ToModel();

                if (!string.IsNullOrWhiteSpace(Name) && Name != Heater.Name)
                {
                    Heater.Name = Name;
                    device.Name = Name;
                    await FenlaRoManager.Current.UpdateDeviceNameAsync(device);
                    changed = true;
                }

                var targetGroupId = SelectedRoom?.GroupId ?? SelectedPlace?.GroupId;
                if (targetGroupId.HasValue && targetGroupId != Heater.GroupId)
                {
                    var targetGroup = SelectedRoom != null ? SelectedRoom.ToModel() : SelectedPlace.ToModel();
                    await FenlaRoManager.Current.AddDeviceToGroupAsync(targetGroup, device);
                    Heater.GroupId = targetGroupId;
                    changed = true;
                }

                if (changed)
                    await PlaceManager.Current.HardReload();

                IsBusy = false;
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logger.Log(LogLevel.Error, this, () => $"Could not save heater {Heater.Name}: {ex.Message}");
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, ex.Message, Strings.ButtonOk);
            }
        });

        /// <summary>
        /// After confirmation deletes the heater in the cloud (PlaceManager then drops it and
        /// raises HeaterDeleted, on which the heater's screen closes) and closes this screen.
        /// </summary>
        public AsyncCommandBase DeleteCommandAsync => GetOrCreateCommandAsync(async arg =>
        {
            var heater = Heater;
            if (heater == null)
                return;

            var confirmed = await MvvmApp.Current.Presenter.ShowMessageAsync(
                string.Format(Strings.QuestionDelete, heater.Name),
                string.Format(Strings.LabelDeleteHeaterInfo, heater.Name),
                Strings.ButtonYes, Strings.ButtonNo);
            if (!confirmed)
                return;

            try
            {
                IsBusyText = Strings.ProgressDeletingDevice;
                IsBusy = true;
                await FenlaRoManager.Current.DeleteDeviceAsync(heater.ToModel());
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logger.Log(LogLevel.Error, this, () => $"Could not delete heater {heater.Name}: {ex.Message}");
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, ex.Message, Strings.ButtonOk);
                return;
            }

            await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            MvvmApp.Current.MessageHub.Publish(new GroupOrDeviceDeletedMessage(heater));
        });

        /// <summary>
        /// Links the heater up again (new Wi-Fi or lost connection) in the link-up wizard, once
        /// the phone is on a usable Wi-Fi; a successful link-up reloads the heaters.
        /// </summary>
        public AsyncCommandBase ReLinkUpCommandAsync => GetOrCreateCommandAsync(async arg =>
        {
            try
            {
                if (!await _linkupManager.CheckLinkUpPrerequisitesAsync())
                    return;

                await MvvmApp.Current.Presenter.ShowViewModelModalAsync<SmartLinkUpViewModel>(async success =>
                {
                    if (!success)
                        return;
                    try
                    {
                        await PlaceManager.Current.HardReload();
                    }
                    catch (Exception ex)
                    {
                        _logger.Log(LogLevel.Error, this, () => $"Reload after link-up failed: {ex.Message}");
                    }
                }, Heater, true);
            }
            catch (NotAuthorizedException authorizeException)
            {
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                    Strings.ErrorOnAuthorizeCheck + authorizeException.ErrorCode + " (" + authorizeException.ErrorMessage + ")",
                    Strings.ButtonOk);
            }
            catch (Exception ex)
            {
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, ex.Message, Strings.ButtonOk);
            }
        });

        #endregion

        #region Private

        async Task LoadGroupsAsync()
        {
            _loadingGroups = true;
            try
            {
                var places = (await PlaceManager.Current.GetBrasaviaGroupsAsync(null))
                    .Select(group => new PlaceInfoModel(group))
                    .ToList();
                Places.ReplaceRange(places);

                // The heater's group is either a place or a room of one.
                PlaceInfoModel place = null;
                RoomInfoModel room = null;
                var groupId = Heater?.GroupId;
                if (groupId.HasValue)
                {
                    place = Places.FirstOrDefault(p => p.GroupId == groupId);
                    if (place == null)
                    {
                        foreach (var candidate in Places)
                        {
                            var rooms = await PlaceManager.Current.GetBrasaviaGroupsAsync(candidate.GroupId);
                            var group = rooms.FirstOrDefault(r => r.GroupId == groupId);
                            if (group != null)
                            {
                                place = candidate;
                                room = new RoomInfoModel(group);
                                break;
                            }
                        }
                    }
                }

                SelectedPlace = place;
                await LoadRoomsAsync(place);
                SelectedRoom = room == null ? null : Rooms.FirstOrDefault(r => r.GroupId == room.GroupId);
            }
            finally
            {
                _loadingGroups = false;
            }
        }

        async Task LoadRoomsAsync(PlaceInfoModel place)
        {
            if (place == null)
            {
                Rooms.ReplaceRange(Enumerable.Empty<RoomInfoModel>());
                return;
            }

            var rooms = await PlaceManager.Current.GetBrasaviaGroupsAsync(place.GroupId);
            Rooms.ReplaceRange(rooms.Select(group => new RoomInfoModel(group)));
        }

        async void ReloadRooms()
        {
            try
            {
                SelectedRoom = null;
                await LoadRoomsAsync(SelectedPlace);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, this, () => $"Could not load the rooms: {ex.Message}");
            }
        }

        #endregion
    }
}
