/*
 * Backs the screen for one place: it lists the place's rooms and heaters, keeps that list in step
 * with change events from the SDK and place managers, and derives the program button's colour from
 * the rooms' modes and week programs. InitializeAsync stores the place, records whether the user
 * is signed in, subscribes the handlers, shows the current SDK state and fills the list through
 * SoftReload. After that, the handlers insert, update or remove entries under listLock, and most
 * changes are followed by UpdateProgramButton. Picking a program publishes a message, and
 * OnProgramInvoked handles it by marking the place Waiting and sending the program, restoring the
 * earlier mode if the send fails. The handlers are detached only when the back button closes the
 * screen or the place is deleted.
 */
using FenlaRo.SDK;
using FenlaRo.SDK.Clients;
using FenlaRo.SDK.Contracts;
using Humanizer;
using NControl.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SmartHeater.Controls.SpecificControls;

namespace SmartHeater
{
    /// <summary>
    /// View model for a single place; it is navigated to with the PlaceInfoModel it shows.
    /// </summary>
    public class PlaceViewModel : BaseViewModel<PlaceInfoModel>
    {
        private readonly ILinkUpManager _linkupManager;
        private readonly ILoggingService _logger;
        /// <summary>
        /// Guards RoomsAndHeaters. Event handlers and reloads all take it before reading or
        /// changing the list, and UpdateProgramButton expects it to be held by its caller.
        /// </summary>
        private object listLock = new object();

        /// <summary>
        /// Only rooms in one of these modes count towards the program button. Rooms in any other
        /// mode are skipped entirely by UpdateProgramButton.
        /// </summary>
        private readonly List<HeaterMode> EvaluatedStates = new List<HeaterMode>()
        {
            HeaterMode.Active,
            HeaterMode.Overridden,
        };

        /// <summary>
        /// Only the link-up manager and logger are injected. The SDK and place managers are reached
        /// through their static Current instances.
        /// </summary>
        public PlaceViewModel(
            ILinkUpManager linkupManager,
            ILoggingService logger)
        {
            _linkupManager = linkupManager;
            _logger = logger;

            Title = Localization.Strings.AppName;
        }

        #region View Model Properties

        /// <summary>
        /// Set for the length of a HardReload, so that a second refresh cannot start while one is
        /// still running.
        /// </summary>
        public bool IsLoadingDevices
        {
            get { return GetValue<bool>(nameof(IsLoadingDevices)); }
            set { SetValue(value, nameof(IsLoadingDevices)); }
        }

        public bool IsAuthenticated
        {
            get { return GetValue<bool>(nameof(IsAuthenticated)); }
            set { SetValue(value, nameof(IsAuthenticated)); }
        }

        /// <summary>
        /// Drives the progress banner, which is set by UpdateSDKState and by HardReload.
        /// </summary>
        public bool IsNotificationVisible
        {
            get { return GetValue<bool>(nameof(IsNotificationVisible)); }
            set { SetValue(value, nameof(IsNotificationVisible)); }
        }

        public string NotificationText
        {
            get { return GetValue<string>(nameof(NotificationText)); }
            set { SetValue(value, nameof(NotificationText)); }
        }

        /// <summary>
        /// Normally computed by UpdateProgramButton. OnProgramSelected sets it directly to ON_GREEN
        /// as soon as a program is picked.
        /// </summary>
        public ButtonState ProgramButtonState
        {
            get { return GetValue<ButtonState>(nameof(ProgramButtonState)); }
            set { SetValue(value, nameof(ProgramButtonState)); }
        }

        public PlaceInfoModel Place
        {
            get { return GetValue<PlaceInfoModel>(nameof(Place)); }
            set { SetValue(value, nameof(Place)); }
        }

        /// <summary>
        /// Created by the factory on first access and reused afterwards. It mixes HeaterInfoModel
        /// and RoomInfoModel entries, which is why the handlers filter it with OfType.
        /// </summary>
        public ObservableCollectionWithAddRange<BaseInfoModel> RoomsAndHeaters
        {
            get { return GetValue(() => new ObservableCollectionWithAddRange<BaseInfoModel>(), nameof(RoomsAndHeaters)); }
        }

        #endregion View Model Properties

        #region View Model Overrides / Events

        /// <summary>
        /// Called once a view model has been navigated to and the applicable data loaded.
        /// </summary>
        public override async Task InitializeAsync(PlaceInfoModel parameter)
        {
            try
            {
                await base.InitializeAsync();

                Place = parameter;

                // Any non-zero error code counts as not authenticated.
                IsAuthenticated = (await FenlaRoManager.Current.Authentication.TryGetIsAuthenticatedAsync()).ErrorCode == 0;

                // Each subscription here has a matching removal in DetachHandlers. A handler added
                // here must also be removed there, or the long-lived managers keep calling this
                // instance after the screen closes.
                FenlaRoManager.Current.StateChanged += SDKStateChanged;
                FenlaRoManager.Current.AuthenticatedChanged += OnAuthenticationChanged;
                PlaceManager.Current.HeaterUpdated += OnHeaterUpdated;
                PlaceManager.Current.HeaterDeleted += OnHeaterDeleted;
                PlaceManager.Current.ZoneUpdated += OnZoneUpdated;
                PlaceManager.Current.ZoneDeleted += OnZoneDeleted;
                PlaceManager.Current.HouseUpdated += OnHouseUpdated;

                // Applies the state already in effect. Without this, the banner would stay wrong
                // until the next StateChanged event.
                UpdateSDKState(FenlaRoManager.Current.State);

                await SoftReload();
            }
            catch (NotAuthorizedException notOK)
            {
                // NotAuthorizedException is caught before the general handler so that the dialog
                // can show its error code and message.
                await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, $"{Localization.Strings.ErrorOnAuthorizeCheck}{notOK.ErrorCode} ({notOK.ErrorMessage})", Localization.Strings.ButtonOk);
            }
            catch (Exception ex)
            {
                await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, $"{ex.Message}", Localization.Strings.ButtonOk);
            }
        }

        #endregion View Model Overrides / Events

        #region Event Handlers

        private void OnAuthenticationChanged(object sender, AuthenticationChangedEventArgs e)
        {
            IsAuthenticated = e.IsAuthenticated;

            // On sign-out the list is emptied and the button recomputed. With no rooms counted,
            // the button falls to OFF_GRAY unless the place is Waiting.
            if (!IsAuthenticated)
            {
                lock (listLock)
                {
                    RoomsAndHeaters.Clear();
                    UpdateProgramButton();
                }
            }
        }

        private void SDKStateChanged(object sender, StateChangedEventArgs e)
        {
            UpdateSDKState(e.NewState);
        }

        private void OnHeaterUpdated(object sender, HeaterUpdatedEventArgs e)
        {
            var device = e.Heater;

            // A heater belongs here when its ParentId equals the place's GroupId. A listed heater
            // is updated in place; otherwise a new entry is inserted.
            if (Place is PlaceInfoModel && device.ParentId.HasValue && Place.GroupId == device.ParentId)
            {
                lock (listLock)
                {
                    // Matches by UserDeviceId. A null result means the heater is not listed yet.
                    var p = RoomsAndHeaters.OfType<HeaterInfoModel>().SingleOrDefault(arg => arg.UserDeviceId == device.UserDeviceId);
                    if (p != null)
                    {
                        PlaceManager.Current.Logging.Log(LogLevel.Verbose, this, () => $"Updating {device.Name} : {device.UserDeviceId}");
                        p.UpdateFromModel(device);
                    }
                    else
                    {
                        PlaceManager.Current.Logging.Log(LogLevel.Verbose, this, () => $"Inserting {device.Name} : {device.UserDeviceId}");
                        var heater = new HeaterInfoModel(device);
                        lock (listLock)
                        {
                            RoomsAndHeaters.Add(heater);
                        }
                    }
                    UpdateProgramButton();
                }
            }
            else
            {
                // A heater whose parent is not this place, or that has no parent, is taken out of
                // the list if it was listed, for example after it moved to another group.
                lock (listLock)
                {
                    var h = RoomsAndHeaters.OfType<HeaterInfoModel>().SingleOrDefault(arg => arg.UserDeviceId == device.UserDeviceId);
                    RoomsAndHeaters.Remove(h);
                }
            }
        }

        private void OnHeaterDeleted(object sender, HeaterDeletedEventArgs e)
        {
            lock (listLock)
            {
                var a = RoomsAndHeaters.OfType<HeaterInfoModel>();
                try
                {
                    // Deleted heaters are matched on the string Id against the device's
                    // UserDeviceId as text. Any exception from the lookup or removal is swallowed,
                    // and the button is still recomputed.
                    var h = a.SingleOrDefault(arg => arg.Id == e.Heater.UserDeviceId.ToString());
                    RoomsAndHeaters.Remove(h);
                }
                catch (Exception ex) { }

                UpdateProgramButton();
            }
        }

        private void OnZoneUpdated(object sender, ZoneUpdatedEventArgs e)
        {
            lock (listLock)
            {
                try
                {
                    // Rooms are matched by Id. An update to a room that is already listed is
                    // applied whatever its parent.
                    var p = RoomsAndHeaters.OfType<RoomInfoModel>().SingleOrDefault(arg => arg.Id == e.Zone.Id);
                    if (p != null)
                    {
                        p.UpdateFromModel(e.Zone);
                    }
                    else
                    {
                        // A room that is not listed is added only when its parent is this place,
                        // so zones belonging to other places never appear.
                        if (e.Zone.ParentId == Place.GroupId)
                            RoomsAndHeaters.Add(new RoomInfoModel(e.Zone));
                    }
                    UpdateProgramButton();
                }
                catch (Exception ex)
                {
                    // Failures here are only logged, because this runs from a manager event and
                    // not from a user action.
                    _logger.Log(LogLevel.Error, this, () => $"{ex.Message}");
                }
            }
        }

        private void OnZoneDeleted(object sender, ZoneDeletedEventArgs e)
        {
            lock (listLock)
            {
                // Deleting a zone that is not listed changes nothing, and the button is left as it
                // is.
                var p = RoomsAndHeaters.OfType<RoomInfoModel>().SingleOrDefault(arg => arg.Id == e.Zone.Id);
                if (p != null)
                {
                    RoomsAndHeaters.Remove(p);
                    UpdateProgramButton();
                }
            }
        }

        private void OnHouseUpdated(object sender, HouseUpdatedEventArgs e)
        {

        }

        /// <summary>
        /// Lets other view models ask, through the message hub, for the button to be recomputed.
        /// The recalculation runs under the lock like every other caller.
        /// </summary>
        [OnMessage(typeof(UpdateProgramButtonMessage))]
        public IAsyncCommand HandleUpdateProgramButtonMessage
        {
            get
            {
                return GetOrCreateCommandAsync<UpdateProgramButtonMessage>(async arg =>
                {
                    lock (listLock)
                        UpdateProgramButton();
                });
            }
        }

        #endregion Event Handlers

        #region Public Commands

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>(async (arg) =>
        {
            // The back message can be raised for other pages, so this screen only closes when its
            // own PlaceView is the current page.
            if (arg.CurrentPage is PlaceView)
            {
                try
                {
                    // Any modal shown above the page is dismissed first. A failure here only means
                    // no modal was showing, so it is logged at information level.
                    await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode.Modal);
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Information, this, () => $"No Modal Showing, this is okay, {ex.Message}");
                }

                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
                // Handlers are detached after the dismissal, so manager events stop reaching this
                // instance.
                DetachHandlers();
            }
        });

        [OnMessage(typeof(ProgramSelectedMessage))]
        public ICommand OnProgramSelected => GetOrCreateCommand<ProgramSelectedMessage>((message) =>
        {
            // Only selections made for a place apply here; selections with any other context are
            // ignored.
            if (message.Context is PlaceInfoModel)
            {
                Place.CurrentWeekProgramId = message.SelectedProgram.PlaceWeekId;
                Place.CurrentWeekProgramName = message.SelectedProgram.Name;

                // The button turns green at once. The published message is then handled by
                // OnProgramInvoked, which sends the program.
                ProgramButtonState = ButtonState.ON_GREEN;
                MvvmApp.Current.MessageHub.Publish(new SendProgramToGroupInvokedMessage(Place));
            }
        });

        [OnMessage(typeof(SendProgramToGroupInvokedMessage))]
        public AsyncCommandBase OnProgramInvoked => GetOrCreateCommandAsync<SendProgramToGroupInvokedMessage>(async (context) =>
        {
            // A failed send gives the place back its mode, so the button no longer shows it Waiting.
            var agreedMode = Place.AgreedMode;
            try
            {
                if (context.Context is PlaceInfoModel)
                {
                    // While the mode is Waiting, UpdateProgramButton shows ON_GREEN whatever state
                    // the rooms are in.
                    Place.AgreedMode = HeaterMode.Waiting;

                    PlaceManager.Current.Logging.Log(LogLevel.Information, this, () => $"Place {Place.Name} = {Place.AgreedMode} -------------- (PlaceViewModel:242)");
                    
                    // On success the place stays Waiting here. Only the failure paths below
                    // restore the saved mode.
                    await PlaceManager.Current.SetProgramOnPlace(Place, Place.CurrentWeekProgramId);
                }
            }
            catch (NotAuthorizedException notOK)
            {
                // The mode is restored and the button recomputed before the dialog appears, so the
                // button already reflects the real state while the message is open.
                Place.AgreedMode = agreedMode;
                lock (listLock)
                    UpdateProgramButton();
                await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, $"{Localization.Strings.ErrorOnAuthorizeCheck}{notOK.ErrorCode} ({notOK.ErrorMessage})", Localization.Strings.ButtonOk);
            }
            catch (Exception ex)
            {
                Place.AgreedMode = agreedMode;
                lock (listLock)
                    UpdateProgramButton();
                await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, $"{ex.Message}", Localization.Strings.ButtonOk);
            }
        });

        [OnMessage(typeof(GroupOrDeviceDeletedMessage))]
        public AsyncCommandBase HandlePlaceDeletedMessage => GetOrCreateCommandAsync<GroupOrDeviceDeletedMessage>(async (message) =>
        {
            // Only the deletion of this screen's own place closes it and detaches its handlers.
            if (message.Model == Place)
            {
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
                DetachHandlers();
            }
        });

        public ICommand AddRoomCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            await MvvmApp.Current.Presenter.ShowViewModelAsync<AddRoomViewModel>(Place);
        });

        /// <summary>
        /// The command can run only with a non-null item. It opens the room or heater screen
        /// according to the item's runtime type, and other types do nothing.
        /// </summary>
        public AsyncCommandBase SelectRoomOrHeaterCommand => GetOrCreateCommandAsync<BaseInfoModel>(async (device) =>
        {
            if (device is RoomInfoModel)
            {
                await MvvmApp.Current.Presenter.ShowViewModelAsync<RoomViewModel>(device as RoomInfoModel);
            }
            else if (device is HeaterInfoModel)
            {
                await MvvmApp.Current.Presenter.ShowViewModelAsync<HeaterViewModel>(device as HeaterInfoModel);
            }
        }, (device) => device != null);

        /// <summary>
        /// HardReload runs only when the place manager allows a refresh. IsBusy is cleared either
        /// way, which ends the pull-to-refresh indicator state.
        /// </summary>
        public AsyncCommandBase RefreshCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            if (PlaceManager.Current.CanRefresh)
                await HardReload();
            IsBusy = false;
        });

        public AsyncCommandBase EditPlaceCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            // Passes the live RoomsAndHeaters collection, so the edit screen sees the same list
            // this screen keeps updating.
            await MvvmApp.Current.Presenter.ShowViewModelAsync<EditViewModel>(new GroupEditModel(Place, RoomsAndHeaters, true));
        });

        public AsyncCommandBase SelectProgramCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            await MvvmApp.Current.Presenter.ShowViewModelAsync<SelectWeekProgramViewModel>(Place);
        });

        #endregion Public Commands

        #region Private Helpers

        /// <summary>
        /// The managers outlive this screen, so its handlers are detached when it closes.
        /// </summary>
        private void DetachHandlers()
        {
            FenlaRoManager.Current.StateChanged -= SDKStateChanged;
            FenlaRoManager.Current.AuthenticatedChanged -= OnAuthenticationChanged;
            PlaceManager.Current.HeaterUpdated -= OnHeaterUpdated;
            PlaceManager.Current.HeaterDeleted -= OnHeaterDeleted;
            PlaceManager.Current.ZoneUpdated -= OnZoneUpdated;
            PlaceManager.Current.ZoneDeleted -= OnZoneDeleted;
            PlaceManager.Current.HouseUpdated -= OnHouseUpdated;
        }

        private async Task HardReload()
        {
            // Two guards apply: this screen's own flag stops overlapping refreshes, and the SDK
            // state check skips the reload while the SDK is already loading devices.
            if (!IsLoadingDevices)
            {
                if (FenlaRoManager.Current.State != SDKState.LoadingDevices)
                {
                    IsLoadingDevices = true;
                    IsNotificationVisible = true;
                    NotificationText = Localization.Strings.ProgressCheckingForUpdatedHeaters;
                    // IsBusy is kept false; progress appears through the notification banner and
                    // its text.
                    IsBusy = false;
                    IsBusyText = Localization.Strings.ProgressLoadingHeaters;

                    try
                    {
                        await PlaceManager.Current.HardReload();
                        IsBusy = false;
                        IsNotificationVisible = false;
                        IsLoadingDevices = false;
                    }
                    catch (Exception ex)
                    {
                        // Every failure path resets the three flags before reporting, so a later
                        // refresh can run again. Authorization errors show their code,
                        // cancellations are only logged, and anything else is shown to the user.
                        IsBusy = false;
                        IsNotificationVisible = false;
                        IsLoadingDevices = false;
                        if (ex is NotAuthorizedException)
                        {
                            await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, $"{Localization.Strings.ErrorOnAuthorizeCheck}{(ex as NotAuthorizedException).ErrorCode} ({(ex as NotAuthorizedException).ErrorMessage})", Localization.Strings.ButtonOk);
                        }
                        else if (ex is TaskCanceledException)
                        {
                            _logger.Log(LogLevel.Error, this, () => $"{ex.Message}");
                        }
                        else
                        {

                            await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, $"{ex.Message}", Localization.Strings.ButtonOk);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole list from the place manager's heaters and groups for this place.
        /// </summary>
        private async Task SoftReload()
        {
            try
            {
                // A place without a GroupId is queried with 0.
                IEnumerable<HeaterModel> heaters = await PlaceManager.Current.GetHeatersAsync(Place.GroupId ?? default(int));
                IEnumerable<BrasaviaGroupModel> rooms = await PlaceManager.Current.GetBrasaviaGroupsAsync(Place.GroupId ?? default(int));

                // Both results are fetched before the lock is taken, because C# does not allow
                // await inside a lock. The clear and the AddRange then happen together under one
                // lock, so handlers never see a half-built list.
                lock (listLock)
                {
                    RoomsAndHeaters.Clear();

                    // Heaters are added before rooms, so that is the order of the list after every
                    // reload.
                    List<BaseInfoModel> ret = new List<BaseInfoModel>();
                    foreach (HeaterModel device in heaters)
                    {
                        ret.Add(new HeaterInfoModel(device));
                    }
                    foreach (BrasaviaGroupModel room in rooms)
                    {
                        ret.Add(new RoomInfoModel(room));
                    }
                    RoomsAndHeaters.AddRange(ret);
                }

                lock (listLock)
                    UpdateProgramButton();

            }
            catch (System.InvalidOperationException e)
            {
                _logger.Log(LogLevel.Error, this, () => $"{e.Message}{Environment.NewLine}{e.InnerException?.Message}");
            }
        }

        /// <summary>
        /// Enumerates RoomsAndHeaters, so callers must hold listLock, and every caller in this
        /// class does.
        /// </summary>
        private void UpdateProgramButton()
        {
            int numberOfRooms = 0;
            int selectedProgramRooms = 0;
            int otherProgramRooms = 0;

            foreach (BaseInfoModel b in RoomsAndHeaters)
            {
                if (b is RoomInfoModel)
                {
                    RoomInfoModel room = (RoomInfoModel)b;
                    // A room counts only when its mode is Active or Overridden and it has at least
                    // one heater. Overridden rooms add to the total but never to the matching
                    // count.
                    if (EvaluatedStates.Contains(room.AgreedMode) && room.NumberOfHeaters > 0)
                    {
                        numberOfRooms++;
                        if (room.AgreedMode == HeaterMode.Active)
                        {
                            // A room matches when it has a program id and its program name equals
                            // the place's program name; the comparison is by name, not by id.
                            if (room.CurrentWeekProgramId != null && room.CurrentWeekProgramName.Equals(Place.CurrentWeekProgramName))
                            {
                                selectedProgramRooms++;
                            }
                            else if (!String.IsNullOrEmpty(room.CurrentWeekProgramId) && !room.CurrentWeekProgramId.Equals(""))
                            {
                                otherProgramRooms++;
                            }
                        }
                    }
                }
            }
            // Waiting takes precedence over everything else. For example, with three counted
            // rooms: if all three match, the button is ON_GREEN; if two match, 3 is not equal to 2
            // but 2 is above 0, so it is OFF_YELLOW; if none match, it is OFF_GRAY.
            if(Place.AgreedMode == HeaterMode.Waiting)
            {
                ProgramButtonState = ButtonState.ON_GREEN;
            }
            else if (numberOfRooms == 0)
            {
                ProgramButtonState = ButtonState.OFF_GRAY;
            }
            else if (numberOfRooms == selectedProgramRooms)
            {
                ProgramButtonState = ButtonState.ON_GREEN;
            }
            else if (selectedProgramRooms > 0)
            {
                ProgramButtonState = ButtonState.OFF_YELLOW;
            }
            else
            {
                ProgramButtonState = ButtonState.OFF_GRAY;
            }
        }

        #endregion Private Helpers

        #region Protected Helpers

        /// <summary>
        /// Maps the SDK state to the banner. Both loading states show their own text, and any other
        /// state hides the banner and clears its text.
        /// </summary>
        protected void UpdateSDKState(SDKState state)
        {
            switch (state)
            {
                case SDKState.LoadingDevices:
                    IsNotificationVisible = true;
                    NotificationText = Localization.Strings.ProgressLoadingHeaters;
                    break;
                case SDKState.UpdatingDevicesFromCloud:
                    IsNotificationVisible = true;
                    NotificationText = Localization.Strings.ProgressCheckingForUpdatedHeaters;
                    break;
                default:
                    IsNotificationVisible = false;
                    NotificationText = String.Empty;
                    break;
            }
        }

        #endregion Protected Helpers
    }
}
