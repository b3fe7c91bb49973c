/*
 * Keeps the screen for one room and its heaters in step with the SDK: it holds a bindable list of
 * heater entries and updates it from the place manager's heater-updated, heater-deleted and
 * zone-updated events. From that list it derives the program button colour, the all-frost and
 * all-child-lock switches and the list height. InitializeAsync stores the room, subscribes to the
 * SDK and place-manager events, and loads the room's heaters. DetachHandlers removes those
 * subscriptions when the room is dismissed or deleted. Commands apply user actions to every listed
 * heater through the heater service or the place manager, and message-bound commands react to back
 * presses, room selection, room deletion and program choice.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Diagnostics;
using SmartHeater.Controls.SpecificControls;
using NControl.Mvvm;
using System;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Clients;
using SmartHeater.Services;
using SmartHeater.Localization;

namespace SmartHeater
{
    public class RoomViewModel : BaseViewModel<RoomInfoModel>
    {
        /// <summary>
        /// Used by AddHeaterCommand alone, to check the link-up prerequisites before the link-up
        /// screen is shown.
        /// </summary>
        readonly ILinkUpManager _linkupManager;
        /// <summary>
        /// Carries the per-heater on/off, frost and child-lock calls that the room-wide commands
        /// make for each listed heater.
        /// </summary>
        private readonly IHeaterService _heaterService;
        private readonly ILoggingService _logger;

        readonly List<HeaterMode> EvaluatedStates = new List<HeaterMode>{
            HeaterMode.Active,
            HeaterMode.Overridden
        };

        /// <summary>
        /// Only stores the dependencies; event subscriptions and the first heater load wait until
        /// InitializeAsync has a room to work with.
        /// </summary>
        public RoomViewModel(
        IHeaterService heaterService,
        ILinkUpManager linkupManager,
            ILoggingService logger
                            )
        {
            _linkupManager = linkupManager;
            _heaterService = heaterService;
            _logger = logger;
        }

        #region Bindable Properties       

        public bool IsLoading
        {
            // The getter passes a factory that returns true; HardReload sets this to false before
            // it starts reloading.
            get { return GetValue(() => true); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Guard flag for HardReload: set while a reload runs so a second call returns at once, and
        /// cleared on both success and failure.
        /// </summary>
        public bool IsLoadingDevices
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsAuthenticated
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Set together with NotificationText by SDKStateChanged and HardReload to show or hide the
        /// progress banner.
        /// </summary>
        public bool IsNotificationVisible
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string NotificationText
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Normally computed by UpdateProgramButton, but OnProgramSelected sets it to ON_GREEN
        /// directly.
        /// </summary>
        public ButtonState ProgramButtonState
        {
            get
            {
                return GetValue<ButtonState>();
            }
            set
            {
                SetValue(value);
            }
        }

        public RoomInfoModel CurrentRoom
        {
            get
            {
                return GetValue<RoomInfoModel>();
            }

            set
            {
                SetValue(value);
            }
        }


        /// <summary>
        /// There is no setter; handlers and commands change the contents with Add, Remove, Clear
        /// and AddRange rather than replacing the collection.
        /// </summary>
        public ObservableCollectionWithAddRange<HeaterInfoModel> Heaters
        {
            get
            {
                return GetValue<ObservableCollectionWithAddRange<HeaterInfoModel>>(() => new ObservableCollectionWithAddRange<HeaterInfoModel>());
            }
        }



        /// <summary>
        /// Recomputed by CheckIfAllHeatersInChildLock whenever the list is reloaded or a heater
        /// update arrives.
        /// </summary>
        public bool AllChildLock
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool AllFrostMode
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Pixel height for the heater list, recomputed by UpdateListViewHeight after each change
        /// to Heaters.
        /// </summary>
        public int ListViewHeight
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        #endregion Bindable Properties

        #region Initialization

        /// <summary>
        /// Gives the override below a way to run the parameterless base initialization before the
        /// room-specific steps.
        /// </summary>
        Task InitializeBaseAsync()
        {
            return base.InitializeAsync();
        }

        public override async Task InitializeAsync(RoomInfoModel parameter)
        {
            try
            {
                await InitializeBaseAsync();
                // The room is stored before any event is subscribed, so that a handler can compare
                // GroupIds against it; ReloadHeaters further down also needs its GroupId.
                CurrentRoom = parameter;

                // Each subscription made here is paired with a removal in DetachHandlers.
                FenlaRoManager.Current.StateChanged += SDKStateChanged;
                FenlaRoManager.Current.AuthenticatedChanged += OnAuthenticationChanged;

                PlaceManager.Current.HeaterUpdated += OnHeaterUpdated;
                PlaceManager.Current.HeaterDeleted += OnHeaterDeleted;
                PlaceManager.Current.ZoneUpdated += OnZoneUpdated;

                await ReloadHeaters();
            }
            catch (NotAuthorizedException authorizeException)
            {
                // The text joins the prefix, the error code and the message in parentheses; for
                // example, code 7 with message "denied" ends in "7 (denied)".
                await MvvmApp.Current.Presenter.ShowMessageAsync
                    (Strings.AppName, Strings.ErrorOnAuthorizeCheck + authorizeException.ErrorCode + " (" + authorizeException.ErrorMessage + ")",
                     Strings.ButtonOk,
                     null);
            }
            catch (Exception exception)
            {
                // Errors are shown and not rethrown, so InitializeAsync completes normally even
                // when loading fails.
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, exception.Message, Strings.ButtonOk, null);
            }
        }

        #endregion Initialization

        #region Event Handling        

        /// <summary>
        /// A heater counts as part of this room when its ParentId equals the room's GroupId; any
        /// other update removes that heater from the list, if it is there.
        /// </summary>
        void OnHeaterUpdated(object sender, HeaterUpdatedEventArgs e)
        {
            //print state changes
            HeaterModel device = e.Heater;

            // The message is built by a lambda, so the string is only formatted if the logger
            // evaluates it.
            PlaceManager.Current.Logging.Log(LogLevel.Error, this, () => $"ON HEATER UPDATED {device.Name} : {device.UserDeviceId}");

            //if the heater is the heater we are hosting
            if (CurrentRoom != null && device.ParentId != null && CurrentRoom.GroupId == device.ParentId)
            {
                // Entries are matched by UserDeviceId, and the first match wins.
                HeaterInfoModel heaterInfo = Heaters.OfType<HeaterInfoModel>().FirstOrDefault(
                arg => arg.UserDeviceId == device.UserDeviceId);

                if (heaterInfo != null)
                {
                    PlaceManager.Current.Logging.Log(LogLevel.Error, this, () => $"Updating {device.Name} : {device.UserDeviceId}");
                    // The existing entry is updated in place, so its bound list row changes
                    // without the item being replaced.
                    heaterInfo.UpdateFromModel(device);
                }
                else
                {
                    // A heater the list does not show yet, for example one just linked to this
                    // room, is appended.
                    PlaceManager.Current.Logging.Log(LogLevel.Error, this, () => $"Inserting {device.Name} : {device.UserDeviceId}");
                    HeaterInfoModel info = new HeaterInfoModel(device);
                    Heaters.Add(info);
                }
            }
            //if the updated heater is not the device we are hosting remove it from the list
            else
            {
                // This branch also runs when CurrentRoom or the heater's ParentId is null. When no
                // entry matches, heaterInfo is null and Remove simply returns false.
                HeaterInfoModel heaterInfo = Heaters.OfType<HeaterInfoModel>().FirstOrDefault(
                arg => arg.UserDeviceId == device.UserDeviceId);

                Heaters.Remove(heaterInfo);
            }

            // The height, button and both all-heater switches depend on the list contents, so they
            // are recomputed after every insert, update or removal.
            UpdateListViewHeight();
            UpdateProgramButton();
            AllFrostMode = CheckIfAllHeatersInFrostMode();
            AllChildLock = CheckIfAllHeatersInChildLock();
        }

        void OnHeaterDeleted(object sender, HeaterDeletedEventArgs e)
        {

            try
            {
                // Matches the string Id against the deleted heater's UserDeviceId. Every matching
                // entry is removed, and the button and height are refreshed.
                var heaterInfo = (from h in Heaters
                                  where h.Id == e.Heater.UserDeviceId.ToString()
                                  select h).ToList();

                // The matches were copied with ToList above, so removing them does not change the
                // sequence being enumerated.
                foreach (var deleted in heaterInfo)
                {
                    Heaters.Remove(deleted);
                }

            }
            catch (Exception)
            {

            }

            UpdateProgramButton();
            UpdateListViewHeight();
        }

        internal void UpdateListViewHeight()
        {
            // The cast truncates each row's sum once before multiplying. With a 60.5 item height,
            // 10 padding and the extra 8, each row counts as 78, so three heaters give 234 plus
            // the sub-button height. With no heaters, only the sub-button height remains.
            ListViewHeight = Heaters.Count * (int)(SizeConstants.HeaterListItemHeight + SizeConstants.DefaultPadding + 8)
                    + (int)SizeConstants.SubButtonHeight;
        }

        void OnZoneUpdated(object sender, ZoneUpdatedEventArgs e)
        {
            // Unlike OnHeaterUpdated, there is no null check here, so CurrentRoom must already be
            // set when a zone update arrives.
            if (e.Zone.GroupId == CurrentRoom.GroupId)
            {
                // The room object is updated in place, so anything bound to CurrentRoom sees the
                // new values.
                CurrentRoom.UpdateFromModel(e.Zone);
            }
        }

        void OnAuthenticationChanged(object sender, AuthenticationChangedEventArgs e)
        {
            // Signing out empties the list; signing back in does not reload it here.
            IsAuthenticated = e.IsAuthenticated;
            if (!IsAuthenticated)
            {
                Heaters.Clear();
            }

            UpdateProgramButton();
            UpdateListViewHeight();
        }

        void SDKStateChanged(object sender, StateChangedEventArgs e)
        {
            // Only the two device-loading states show the banner; every other state hides it and
            // blanks the text.
            switch (e.NewState)
            {
                case SDKState.LoadingDevices:
                    IsNotificationVisible = true;
                    NotificationText = Strings.ProgressLoadingHeaters;
                    break;
                case SDKState.UpdatingDevicesFromCloud:
                    IsNotificationVisible = true;
                    NotificationText = Strings.ProgressCheckingForUpdatedHeaters;
                    break;
                default:
                    IsNotificationVisible = false;
                    NotificationText = string.Empty;
                    break;
            }
        }

        #endregion Event Handling

        #region Commands

        public override ICommand CloseCommand
        {
            get
            {
                return GetOrCreateCommandAsync(async arg =>
                {
                    // Closing goes through Dismiss, which tries modal dismissal first.
                    await this.Dismiss();
                });
            }
        }

        async Task Dismiss()
        {
            try
            {
                // When the room was not shown modally this call throws, and the catch falls back
                // to the view model's own presentation mode.
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode.Modal);
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Verbose, this, () => $"No Modal Showing, this is okay, {ex.Message}");
                await MvvmApp.Current.Presenter.DismissViewModelAsync(this.PresentationMode);
                // Handlers are detached after the non-modal dismissal, so that events stop
                // reaching the closed screen.
                DetachHandlers();
            }
            // Published on both paths, after the dismissal, so other screens can refresh their
            // program buttons.
            MvvmApp.Current.MessageHub.Publish(new UpdateProgramButtonMessage());

        }

        /// <summary>
        /// The managers outlive this screen, so its handlers are detached when it closes.
        /// </summary>
        void DetachHandlers()
        {
            // Each removal mirrors one subscription in InitializeAsync; removing a handler that
            // was never added has no effect in C#.
            FenlaRoManager.Current.StateChanged -= SDKStateChanged;
            FenlaRoManager.Current.AuthenticatedChanged -= OnAuthenticationChanged;

            PlaceManager.Current.HeaterUpdated -= OnHeaterUpdated;
            PlaceManager.Current.HeaterDeleted -= OnHeaterDeleted;
            PlaceManager.Current.ZoneUpdated -= OnZoneUpdated;
        }

        public AsyncCommandBase AddHeaterCommand
        {
            get
            {
                return GetOrCreateCommandAsync<HeaterInfoModel>(async arg =>
                {
                    try
                    {
                        // When the prerequisites are not met, the command does nothing further.
                        bool linkupPrereqs = await _linkupManager.CheckLinkUpPrerequisitesAsync();

                        if (linkupPrereqs)
                        {
                            // The entry has no model behind it and carries only the room's
                            // GroupId, which tells the link-up screen which room the new heater
                            // belongs to.
                            var heater = new HeaterInfoModel(null)
                            {
                                GroupId = CurrentRoom.GroupId,
                            };

                            await MvvmApp.Current.Presenter.ShowViewModelModalAsync<SmartLinkUpViewModel>(async b =>
                            {
                                // The link-up screen reports a bool on completion; only true
                                // triggers a full reload, so a cancelled link-up leaves the list
                                // alone.
                                if (b)
                                {
                                    await HardReload();
                                }
                            }, heater, true);
                        }
                    }
                    catch (NotAuthorizedException authorizeException)
                    {
                        await MvvmApp.Current.Presenter.ShowMessageAsync
                            (Strings.AppName, Strings.ErrorOnAuthorizeCheck + authorizeException.ErrorCode + " (" + authorizeException.ErrorMessage + ")",
                             Strings.ButtonOk,
                             null);
                    }
                    catch (NullReferenceException)
                    {
                        // Any NullReferenceException raised during link-up is shown as the
                        // location-enabling message.
                        await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, Strings.EnableLocation, Strings.ButtonOk, null);
                    }
                    catch (Exception exception)
                    {
                        string text = exception.Message;
                        if (exception.InnerException != null)
                        {
                            // Only one level of inner exception is added; for example, "Outer" and
                            // "Inner" are shown on two lines.
                            text = text + Environment.NewLine + exception.InnerException.Message;
                        }
                        await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, text, Strings.ButtonOk, null);
                    }

                });
            }
        }

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed
        {
            get
            {
                return GetOrCreateCommand(async (BackButtonInvokedMessage arg) =>
                {
                    // Back presses that arrive while another page is current are ignored, so only
                    // the room page closes this view model.
                    if (arg.CurrentPage is RoomView)
                    {
                        await Dismiss();
                    }
                });
            }
        }

        [OnMessage(typeof(ZoneSelectedMessage))]
        public AsyncCommandBase OnRoomSelectedMessage
        {
            get
            {
                return GetOrCreateCommandAsync(async (ZoneSelectedMessage message) =>
                {
                    // The room is switched without re-initializing; the existing subscriptions
                    // stay, and ReloadHeaters rebuilds the list for the new GroupId.
                    CurrentRoom = message.Zone;
                    await ReloadHeaters();
                });
            }
        }

        [OnMessage(typeof(GroupOrDeviceDeletedMessage))]
        public AsyncCommandBase OnRoomDeleteMessage
        {
            get
            {
                return GetOrCreateCommandAsync(async (GroupOrDeviceDeletedMessage message) =>
                {
                    // Dismissal and detaching happen only when == holds between the deleted model
                    // and the current room.
                    if (message.Model == CurrentRoom)
                    {
                        await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
                        DetachHandlers();
                    }
                });
            }
        }

        [OnMessage(typeof(ProgramSelectedMessage))]
        public ICommand OnProgramSelected
        {
            get
            {
                return GetOrCreateCommand((ProgramSelectedMessage message) =>
                {
                    // Program choices made for a heater context are ignored here; only room-level
                    // selections change the room.
                    if (message.Context is RoomInfoModel)
                    {
                        CurrentRoom.CurrentWeekProgramId = message.SelectedProgram.Id;
                        CurrentRoom.CurrentWeekProgramName = message.SelectedProgram.Name;
                        // The room's new program id and name are set first, because the published
                        // message is handled by OnProgramInvoked, which sends CurrentRoom to the
                        // place manager.
                        MvvmApp.Current.MessageHub.Publish(new SendProgramToGroupInvokedMessage(CurrentRoom));
                        // The button turns green right away, before any heater reports back; the
                        // next UpdateProgramButton call recalculates it.
                        ProgramButtonState = ButtonState.ON_GREEN;
                    }
                });
            }
        }

        [OnMessage(typeof(SendProgramToGroupInvokedMessage))]
        public AsyncCommandBase OnProgramInvoked
        {
            get
            {
                return GetOrCreateCommandAsync(async (SendProgramToGroupInvokedMessage context) =>
                {
                    if (context.Context is RoomInfoModel)
                    {
                        foreach (HeaterInfoModel heaterInfoModel in Heaters)
                        {
                            // Every heater is shown as Waiting before the place manager applies
                            // the program to the room.
                            heaterInfoModel.HeaterMode = HeaterMode.Waiting;
                        }

                        await PlaceManager.Current.SetProgramOnRoom(CurrentRoom);
                    }
                });
            }
        }

        [OnMessage(typeof(EditHeaterInvokedMessage))]
        public AsyncCommandBase OnHeaterEditRequested
        {
            get
            {
                return GetOrCreateCommandAsync(async (EditHeaterInvokedMessage message) =>
                {
                    // Opens the heater screen for the heater carried in the message.
                    await MvvmApp.Current.Presenter.ShowViewModelAsync<HeaterViewModel>(message.Heater);
                });
            }
        }

        public Command<string> TurnOffOnCommand
        {
            get
            {
                return GetOrCreateCommand(async (string arg) =>
                {
                    // The argument holds the current state and is inverted: "True" gives false and
                    // "False" gives true. Convert.ToBoolean returns false for a null string, so
                    // null gives true, and any other text throws FormatException.
                    bool onOff = !Convert.ToBoolean(arg);

                    // Heaters are handled one at a time; an exception from one call ends the loop,
                    // and the remaining heaters are not sent.
                    foreach (HeaterInfoModel heaterInfoModel in Heaters)
                    {
                        await _heaterService.TurnOffHeaterAsync(heaterInfoModel.ToModel(), onOff);
                    }
                });
            }
        }

        public AsyncCommandBase RefreshCommand
        {
            get
            {
                return GetOrCreateCommandAsync(async arg =>
                {
                    // The list is rebuilt first, then a full reload is requested; HardReload
                    // returns early if a reload is already running or the SDK is loading devices.
                    await ReloadHeaters();
                    await HardReload();
                });
            }
        }

        public AsyncCommandBase EditRoomCommand
        {
            get
            {
                return GetOrCreateCommandAsync(async arg =>
                {
                    // Passes the live Heaters collection, not a copy, together with the current
                    // room.
                    var model = new GroupEditModel(CurrentRoom, Heaters, true);
                    await MvvmApp.Current.Presenter.ShowViewModelAsync<EditViewModel>(model, true);
                });
            }
        }

        public AsyncCommandBase EditWeekProgramCommandAsync
        {
            get
            {
                return GetOrCreateCommandAsync(async arg =>
                {
                    await MvvmApp.Current.Presenter.ShowViewModelAsync<SelectWeekProgramViewModel>(CurrentRoom, true);
                });
            }

        }

        public Command<double> SetTargetTemperatureCommandAsync
        {
            get
            {
                return GetOrCreateCommand(async (double arg) =>
                {
                    // As with programs, each heater shows Waiting until updates arrive; the whole
                    // list and the temperature are then passed to the place manager in one call.
                    foreach (HeaterInfoModel heaterInfoModel in Heaters)
                    {
                        heaterInfoModel.HeaterMode = HeaterMode.Waiting;
                    }

                    await PlaceManager.Current.SetTargetTemperatureOnRoom(CurrentRoom, Heaters, arg);
                });
            }
        }

        public Command<string> FrostSafeChangedCommand
        {
            get
            {
                return GetOrCreateCommand(async (string on) =>
                {
                    // Parsed with Convert.ToBoolean, so "True" or "False" in any case; other text
                    // throws.
                    bool frostModeOn = Convert.ToBoolean(on);

                    foreach (HeaterInfoModel heaterInfoModel in Heaters)
                    {
                        // Inactive and Unknown heaters are skipped, the same states
                        // CheckIfAllHeatersInFrostMode leaves out.
                        if (heaterInfoModel.HeaterMode == HeaterMode.Inactive || heaterInfoModel.HeaterMode == HeaterMode.Unknown)
                            continue;

                        await _heaterService.SetFrostModeAsync(heaterInfoModel.ToModel(), frostModeOn);
                    }
                });
            }
        }

        public Command<string> ChildProofChangedCommand
        {
            get
            {
                return GetOrCreateCommand(async (string on) =>
                {
                    bool childLockModeOn = Convert.ToBoolean(on);

                    foreach (HeaterInfoModel heaterInfoModel in Heaters)
                    {
                        // Inactive and Unknown heaters are skipped, matching
                        // CheckIfAllHeatersInChildLock.
                        if (heaterInfoModel.HeaterMode == HeaterMode.Inactive || heaterInfoModel.HeaterMode == HeaterMode.Unknown)
                            continue;

                        await _heaterService.SetChildLockAsync(heaterInfoModel.ToModel(), childLockModeOn);
                    }
                });
            }
        }

        #endregion Commands

        #region Methods

        async Task HardReload()
        {
            // IsLoadingDevices stops overlapping reloads started from this screen.
            if (IsLoadingDevices == true)
                return;

            // A device load already started by the SDK is not stacked with another.
            if (FenlaRoManager.Current.State == SDKState.LoadingDevices)
                return;

            IsLoadingDevices = true;
            IsNotificationVisible = true;
            NotificationText = Strings.ProgressCheckingForUpdatedHeaters;

            IsBusyText = Strings.ProgressLoadingHeaters;

            // IsLoading is cleared before the reload is awaited.
            IsLoading = false;

            try
            {
                // On success and on failure alike the flags are cleared before returning, so the
                // IsLoadingDevices guard never stays set.
                await PlaceManager.Current.HardReload();
                IsBusy = false;
                IsNotificationVisible = false;
                IsLoadingDevices = false;
            }
            catch (Exception exception)
            {
                IsBusy = false;
                IsNotificationVisible = false;
                IsLoadingDevices = false;

                if (exception is NotAuthorizedException)
                {
                    // Authorization failures show the code and message in the same format as in
                    // InitializeAsync; other errors show only the exception message.
                    await MvvmApp.Current.Presenter.ShowMessageAsync
                    (Strings.AppName, Strings.ErrorOnAuthorizeCheck + ((NotAuthorizedException)exception).ErrorCode + " (" + ((NotAuthorizedException)exception).ErrorMessage + ")",
                 Strings.ButtonOk,
                     null);
                }
                else
                {
                    await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, exception.Message, Strings.ButtonOk, null);
                }
            }
        }

        async Task ReloadHeaters()
        {
            // The list is cleared before the fetch is awaited, so heater updates can insert
            // entries while the fetch runs.
            Heaters.Clear();
            // A room without a GroupId requests the default value of its underlying type.
            IEnumerable<HeaterModel> models = await PlaceManager.Current.GetHeatersAsync(CurrentRoom.GroupId.GetValueOrDefault());
            List<HeaterInfoModel> heaterInfoModels = new List<HeaterInfoModel>();

            foreach (HeaterModel model in models)
            {
                heaterInfoModels.Add(new HeaterInfoModel(model));

            }
            // A heater that an update inserted while the fetch ran is not added twice.
            Heaters.AddRange(heaterInfoModels.Where(h => !Heaters.Any(shown => shown.UserDeviceId == h.UserDeviceId)).ToList());

            // The derived state is computed after AddRange, so it reflects the final list.
            AllFrostMode = CheckIfAllHeatersInFrostMode();
            AllChildLock = CheckIfAllHeatersInChildLock();

            UpdateListViewHeight();
            UpdateProgramButton();

        }

        /// <summary>
        /// Inactive and Unknown heaters are ignored; any other heater that is not in Frost ends the
        /// scan with false. Modes [Frost, Inactive, Frost] give true, [Frost, Active] give false,
        /// and an empty list or one with only Inactive heaters gives false because frosted stays 0.
        /// </summary>
        bool CheckIfAllHeatersInFrostMode()
        {
            int total = 0, frosted = 0;

            foreach (HeaterInfoModel heater in Heaters)
            {
                if (heater.HeaterMode != HeaterMode.Inactive
                    && heater.HeaterMode != HeaterMode.Unknown)
                {
                    total++;

                    if (heater.HeaterMode == HeaterMode.Frost)
                    {
                        frosted++;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return frosted > 0;
        }

        /// <summary>
        /// Same rule as the frost check, but based on the ChildLock flag: [locked, Unknown and
        /// unlocked] gives true, [locked, Active and unlocked] gives false, and no counted heater
        /// gives false.
        /// </summary>
        bool CheckIfAllHeatersInChildLock()
        {
            int total = 0, locked = 0;

            foreach (HeaterInfoModel heater in Heaters)
            {
                if (heater.HeaterMode != HeaterMode.Inactive
                    && heater.HeaterMode != HeaterMode.Unknown)
                {
                    total++;

                    if (heater.ChildLock)
                    {
                        locked++;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return locked > 0;
        }

        void DeviceDeleted(DeviceModel device)
        {
            // SingleOrDefault throws InvalidOperationException if two entries share the
            // UserDeviceId.
            HeaterInfoModel heater = Heaters.OfType<HeaterInfoModel>().SingleOrDefault(arg => arg.UserDeviceId == device.UserDeviceId);
            if (heater != null)
            {
                Heaters.Remove(heater);
            }

            UpdateListViewHeight();
            UpdateProgramButton();
        }

        /// <summary>
        /// Only Active and Overridden heaters are counted. Among them, an Active heater counts as
        /// on when its program name equals the room's; an Overridden heater is counted but never
        /// on. Two matching Active heaters give ON_GREEN; adding one Overridden heater gives 3
        /// counted and 2 on, which is OFF_YELLOW; no counted heater, or none on, gives OFF_GRAY.
        /// </summary>
        void UpdateProgramButton()
        {
            int total = 0;
            int on = 0;
            int off = 0;

            foreach (HeaterInfoModel heater in Heaters)
            {
                if (heater.HeaterMode == HeaterMode.Active || heater.HeaterMode == HeaterMode.Overridden)
                {
                    total++;

                    if (heater.HeaterMode == HeaterMode.Active)
                    {
                        // CurrentRoom and its CurrentWeekProgramName must be non-null once an
                        // Active heater is listed, or this call throws.
                        if (CurrentRoom.CurrentWeekProgramName.Equals(heater.CurrentWeekProgramName))
                        {
                            on++;
                        }
                        else if (heater.CurrentWeekProgramId != null && !heater.CurrentWeekProgramId.Equals(""))
                        {
                            off++;
                        }
                    }
                }
            }

            // Without Active or Overridden heaters, the program button cannot be green or yellow.
            if (total == 0)
            {
                ProgramButtonState = ButtonState.OFF_GRAY;
                return;
            }

            if (total == on)
            {
                ProgramButtonState = ButtonState.ON_GREEN;
                return;
            }

            if (on > 0)
            {
                ProgramButtonState = ButtonState.OFF_YELLOW;
                return;
            }

            ProgramButtonState = ButtonState.OFF_GRAY;
        }

        #endregion Methods
    }
}
