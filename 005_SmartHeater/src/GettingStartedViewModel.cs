/*
 * Drives a step-by-step wizard that names a new heater, places it in a place and optional room,
 * and hands it the Wi-Fi details through the FenlaRo smart link-up. CurrentPage holds the step as
 * an int cast from PageName, and its setter re-runs CheckIfCanProceed and picks the Next button
 * caption. NextCommand and BackCommand move between steps; the link-up step runs StartSmartLinkUp,
 * which reuses the place, room and device token it already has, so a retry does not create them
 * twice. The CanProceed, CanCancel and IsConfiguringDevice flags are shared by the commands, the
 * validation and CleanUpAsync.
 */
using System;
using System.Threading.Tasks;
using FenlaRo.SDK;
using NControl.Mvvm;
using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Clients;
using SmartHeater.Localization;

namespace SmartHeater
{
    public class GettingStartedViewModel : BaseViewModel
    {
        ISmartHeaterPreferences _preferences;
        ILoggingService _logger;

        public GettingStartedViewModel(ISmartHeaterPreferences preferences, ILoggingService logger)
        {
            _preferences = preferences;
            _logger = logger;
        }

        /// <summary>
        /// Steps in wizard order, with values 0 to 8; NextCommand and BackCommand depend on this
        /// order because they step CurrentPage with ++ and --.
        /// </summary>
        public enum PageName
        {
            StartPage,
            WifiInfoPage,
            NameHeaterPage,
            AddPlacePage,
            AddRoomPage,
            PasswordPage,
            ConnectHeaterPage,
            LinkUpPage,
            ResultPage
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public DeviceModel CurrentDevice
        {
            get { return GetValue<DeviceModel>(); }
            set { SetValue(value); }
        }

        public String CurrentWifiSSID
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Recomputed whenever CurrentWifiSSID changes, so the label follows the network read in
        /// ActivateWifiInfoPage.
        /// </summary>
        [DependsOn(nameof(CurrentWifiSSID))]
        public String CurrentWifiSSIDLabel
        {
            get { return String.Format(Strings.FormatSSIDLabel, CurrentWifiSSID); }
        }

        public String CurrentWifiBSSID
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        public String CurrentWifiHostAddress
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Stays empty until GetDeviceTokenAsync succeeds; once set, later link-up attempts reuse
        /// it instead of registering another device.
        /// </summary>
        public String DeviceToken
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Set by StartSmartLinkUp when it is still null, so a retry after a failed link-up keeps
        /// the place created on the first attempt.
        /// </summary>
        public BrasaviaGroupModel CurrentPlace
        {
            get { return GetValue<BrasaviaGroupModel>(); }
            set { SetValue(value); }
        }

        public BrasaviaGroupModel CurrentRoom
        {
            get { return GetValue<BrasaviaGroupModel>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Each text input setter below re-runs CheckIfCanProceed, so the Next button turns on and
        /// off as the user types.
        /// </summary>
        public String HeaterName
        {
            get { return GetValue<String>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        public String PlaceName
        {
            get { return GetValue<String>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        public String RoomName
        {
            get { return GetValue<String>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        public String Password
        {
            get { return GetValue<String>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        public String RegistrationProgress
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        public Boolean IsConfiguringDevice
        {
            get { return GetValue<Boolean>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Lets the password step continue with an empty Password field.
        /// </summary>
        public Boolean HasNoPassword
        {
            get { return GetValue<Boolean>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        /// <summary>
        /// Defaults to StartPage (0) until first set.
        /// </summary>
        public Int32 CurrentPage
        {
            get
            {
                return GetValue<Int32>(() => { return (int) PageName.StartPage; });
            }
            set
            {
                // The value is stored before validation, because CheckIfCanProceed reads
                // CurrentPage to choose which rule to apply.
                SetValue(value);
                CheckIfCanProceed();

                var page = (PageName) value;

                switch (page)
                {
                    case PageName.StartPage:
                        NextButtonText = Strings.ButtonNext.ToUpper();
                        break;

                    case PageName.WifiInfoPage:
                        NextButtonText = Strings.ButtonNext.ToUpper();
                        break;

                    case PageName.NameHeaterPage:
                        NextButtonText = Strings.ButtonSave.ToUpper();
                        break;

                    case PageName.AddPlacePage:
                        NextButtonText = Strings.ButtonSave.ToUpper();
                        break;

                    case PageName.AddRoomPage:
                        NextButtonText = Strings.ButtonSave.ToUpper();
                        break;

                    case PageName.PasswordPage:
                        NextButtonText = Strings.ButtonNext.ToUpper();
                        break;

                    case PageName.ConnectHeaterPage:
                        NextButtonText = Strings.ButtonNext.ToUpper();
                        break;

                    // Only the link-up step shows a Cancel caption, which is not upper-cased,
                    // because Next on that step cancels the running link-up.
                    case PageName.LinkUpPage:
                        NextButtonText = Strings.ButtonCancel;
                        break;

                    case PageName.ResultPage:
                        NextButtonText = Strings.ButtonGoToDashboard.ToUpper();
                        break;
                }
            }
        }

        public String NextButtonText
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Defaults to true, so the first step is enabled before any validation has run.
        /// </summary>
        public Boolean CanProceed
        {
            get { return GetValue<Boolean>(() => { return true; }); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Defaults to false; NextCommand sets it true just before the link-up starts, and
        /// CleanUpAsync clears it.
        /// </summary>
        public Boolean CanCancel
        {
            get
            {
                return GetValue<Boolean>(() => { return false; });
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Handles the platform back-button message; on the wizard view BackCommand runs without
        /// asking CanExecute, while on the place collection view it runs only if CanExecute allows
        /// it.
        /// </summary>
        [OnMessage(typeof(BackButtonInvokedMessage))]
        public System.Windows.Input.ICommand OnBackButtonPressed
        {
            get
            {
                return GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
                {
                    if (arg.CurrentPage is GettingStartedView  || (arg.CurrentPage is PlaceCollectionView && BackCommand.CanExecute(null)))
                            BackCommand.Execute(null);
                });
            }
        }

        /// <summary>
        /// Its can-execute predicate returns CanProceed, and the DependsOn link ties the command to
        /// changes of that flag.
        /// </summary>
        [DependsOn(nameof(CanProceed))]
        public AsyncCommandBase NextCommand
        {
            get
            {
                return GetOrCreateCommandAsync(async obj => {

                    // Text-entry steps 1 to 4 just add one, for example AddRoomPage (4) becomes
                    // PasswordPage (5); other steps have their own transitions.
                    switch ((PageName) CurrentPage)
                    {
                        //nothing fancy as they are informational input pages with strings entered in textfields
                        //just advance to the next
                        case PageName.WifiInfoPage:
                        case PageName.NameHeaterPage:
                        case PageName.AddPlacePage:
                        case PageName.AddRoomPage:
                            CurrentPage++;
                            break;

                        case PageName.StartPage:
                            await ActivateWifiInfoPage();
                            break;

                        case PageName.PasswordPage:
                            ActivatePageReadyForSmartLinkUp();
                            break;

                        case PageName.ConnectHeaterPage:
                            // CanCancel must be true before StartSmartLinkUp moves to LinkUpPage,
                            // because that move runs CheckIfCanProceed, which copies CanCancel
                            // into CanProceed and so enables the Cancel button.
                            CanCancel = true;
                            StartSmartLinkUp();
                            break;

                        case PageName.LinkUpPage:
                            await CancelLinkUpAsync();
                            break;

                        // Finishing the wizard clears the shared flags, stores that the user is no
                        // longer new, and closes the view model.
                        case PageName.ResultPage:
                            await CleanUpAsync();

                            _preferences.IsNewUser = false;

                            await MvvmApp.Current.Presenter.DismissViewModelAsync(this.PresentationMode);
                            break;
                    }

                }, obj => { return CanProceed; } );
            }
        }

        /// <summary>
        /// Asks the SDK to stop a running link-up only while CanCancel is true; errors are reported
        /// here and not rethrown.
        /// </summary>
        async Task CancelLinkUpAsync()
        {
            try
            {
                if (CanCancel)
                {
                    await FenlaRoManager.Current.CancelSmartLinkupAsync();
                }
            }
            catch (NullReferenceException nre)
            {
                _logger.Log(LogLevel.Error, this, ()=> { return String.Format("LinkUp has not started, cannot cancel. {0}->{1}", nre.Message, nre.InnerException?.Message); });
            }
            catch (NotAuthorizedException nae)
            {
                // Clears the busy state before showing the dialog so the view is not left locked
                // behind it.
                IsBusy = false;

                // The authorization error text is followed by the SDK error code and message in
                // parentheses.
                await MvvmApp.Current.Presenter.ShowMessageAsync(
                    Strings.AppName,
                    Strings.ErrorOnAuthorizeCheck + nae.ErrorCode + " (" + nae.ErrorMessage + ")",
                    Strings.ButtonOk);
            }
            catch (Exception e)
            {
                IsBusy = false;

                await MvvmApp.Current.Presenter.ShowMessageAsync(
                    Strings.AppName,
                    e.Message,
                    Strings.ButtonOk);
            }
        }

        /// <summary>
        /// Re-evaluated when CurrentPage changes; going back from the start step closes the wizard,
        /// going back from the link-up step cancels it, and any other step steps back one, for
        /// example ResultPage (8) to LinkUpPage (7).
        /// </summary>
        [DependsOn(nameof(CurrentPage))]
        public System.Windows.Input.ICommand BackCommand
        {
            get
            {
                return GetOrCreateCommandAsync(async obj => {

                    switch (CurrentPage)
                    {
                        case (int)PageName.StartPage:
                            await CleanUpAsync();
                            await MvvmApp.Current.Presenter.DismissViewModelAsync(this.PresentationMode);
                            break;

                        case (int)PageName.LinkUpPage:
                            await CancelLinkUpAsync();
                            break;

                        default:
                            CurrentPage--;
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Turns SDK link-up states into progress text; states not listed leave the previous text
        /// showing.
        /// </summary>
        void SmartLinkUpStateChanged(object sender, SmartLinkUpStateChangedEventArgs e)
        {
            switch (e.State)
            {
                case SmartLinkUpState.Broadcasting:
                    RegistrationProgress = Strings.ProgressBroadcasting;
                    break;

                case SmartLinkUpState.PassingToken:
                    RegistrationProgress = String.Format(Strings.ProgressPassingToken, HeaterName);
                    break;

                case SmartLinkUpState.Cancelling:
                    RegistrationProgress = Strings.ProgressCanceling;
                    break;
            }
        }

        /// <summary>
        /// If no network is returned, the Wi-Fi fields keep their earlier values and the wizard
        /// still advances.
        /// </summary>
        async Task ActivateWifiInfoPage()
        {
            var carrier = await FenlaRoManager.Current.GetCurrentWifiNetworkAsync();

            if (carrier != null)
            {
                CurrentWifiSSID = carrier.NetworkSSID;
                CurrentWifiBSSID = carrier.NetworkBSSID;
                CurrentWifiHostAddress = carrier.HostAddress;
            }

            CurrentPage = (int) PageName.WifiInfoPage;
        }

        /// <summary>
        /// Used after a link-up timeout so the user can re-enter the Wi-Fi password.
        /// </summary>
        void ActivatePageEnterWifiPassword()
        {
            CurrentPage = (int) PageName.PasswordPage;
        }

        void ActivatePageReadyForSmartLinkUp()
        {
            CurrentPage = (int) PageName.ConnectHeaterPage;
        }

        /// <summary>
        /// Runs the whole registration: make sure a place and optional room exist, get a device
        /// token, then send the Wi-Fi details to the heater and pick the next step from the result.
        /// </summary>
        async Task StartSmartLinkUp()
        {
            // The page change comes before the work starts so progress text shows on the link-up
            // step while the calls below run.
            Title = Strings.TitleConfigureDevice;
            CurrentPage = (int) PageName.LinkUpPage;
            IsConfiguringDevice = true;

            // Subscribed for this attempt only; the finally block removes it, so repeated attempts
            // never stack handlers.
            FenlaRoManager.Current.SmartLinkUpStateChanged += SmartLinkUpStateChanged;

            try
            {
                RegistrationProgress = Strings.ProgressCreatingPlace;

                if (CurrentPlace == null)
                {
                    CurrentPlace = await PlaceManager.Current.CreatePlace(PlaceName);
                }

                // A room is created only when the user typed a room name and none exists yet;
                // otherwise the device goes straight into the place.
                if (!String.IsNullOrEmpty(RoomName) && CurrentRoom == null)
                {
                    RegistrationProgress = Strings.ProgressCreatingRoom;

                    CurrentRoom = await PlaceManager.Current.CreateRoom(RoomName, new PlaceInfoModel(CurrentPlace));
                }

                // The group is the room when there is one, else the place; its Id is the string
                // form of the same GroupId.
                var group = new GroupModel
                {
                    Id = (CurrentRoom == null ? CurrentPlace.GroupId : CurrentRoom.GroupId).ToString(),
                    GroupId = CurrentRoom != null ? CurrentRoom.GroupId : CurrentPlace.GroupId
                };

                RegistrationProgress = Strings.ProgressRetrievingToken;

                // A token from an earlier attempt is kept, so after Failed or Cancelled the retry
                // skips device creation.
                if (String.IsNullOrEmpty(DeviceToken))
                {
                    DeviceToken = await GetDeviceTokenAsync(group);
                    // GetDeviceTokenAsync has already shown its own error, so this branch only
                    // resets the step and returns.
                    if (String.IsNullOrEmpty(DeviceToken))
                    {
                        // The error has been shown; the user can try again from the connect page.
                        IsConfiguringDevice = false;
                        ActivatePageReadyForSmartLinkUp();
                        return;
                    }
                }

                // The time zone argument is BaseUtcOffset.Hours, which drops minutes: an offset of
                // +05:30 is passed as 5 and -03:30 as -3.
                var result = await FenlaRoManager.Current.SmartLinkUpDeviceAsync(
                    DeviceToken,
                    CurrentWifiSSID,
                    CurrentWifiBSSID,
                    Password,
                    CurrentWifiHostAddress,
                   60, System.TimeZoneInfo.Local.BaseUtcOffset.Hours, DayLightSavingTimeZone.NONE);

                // Cleared before the dialogs below so the configuring state is off while the user
                // reads them.
                IsConfiguringDevice = false;

                switch (result.Result)
                {
                    case SmartLinkUpResult.Success:
                        ActivatePageRegistrationDone();
                        break;

                    // A cancelled link-up returns quietly to the connect step, where Next starts
                    // another attempt.
                    case SmartLinkUpResult.Cancelled:
                        ActivatePageReadyForSmartLinkUp();
                        break;

                    case SmartLinkUpResult.Failed:
                        await MvvmApp.Current.Presenter.ShowMessageAsync(
                            Strings.AppName,
                            String.Format(Strings.LabelSmartConfigFailed, HeaterName, HeaterName),
                            Strings.ButtonOk);
                        ActivatePageReadyForSmartLinkUp();
                        break;

                    // Unlike a plain failure, a timeout sends the user back to the password step,
                    // because a wrong password is a likely cause.
                    case SmartLinkUpResult.Timeout:
                        await MvvmApp.Current.Presenter.ShowMessageAsync(
                            Strings.AppName,
                            String.Format(Strings.LabelSmartConfigTimedOut, HeaterName),
                            Strings.ButtonOk);
                        ActivatePageEnterWifiPassword();
                        break;
                }
            }

            catch (Exception e)
            {
                var message = e.Message;

                if (e.InnerException != null)
                {
                    message += Environment.NewLine + e.InnerException.Message;
                }
                
                await MvvmApp.Current.Presenter.ShowMessageAsync(
                    Strings.AppName,
                    message,
                    Strings.ButtonOk);

                await CleanUpAsync();
                await MvvmApp.Current.Presenter.DismissViewModelAsync(this.PresentationMode);
            }

            finally
            {
                FenlaRoManager.Current.SmartLinkUpStateChanged -= SmartLinkUpStateChanged;
            }
        }

        void ActivatePageRegistrationDone()
        {
            CurrentPage = (int) PageName.ResultPage;
        }

        /// <summary>
        /// Registers a new device named after HeaterName and returns its token, or null after
        /// showing an error; StartSmartLinkUp treats null as a reason to stop.
        /// </summary>
        async Task<string> GetDeviceTokenAsync(GroupModel group)
        {
            string token;

            try
            {
                var device = await FenlaRoManager.Current.CreateNewDevice(HeaterName);

                // A device with no token counts as a failed registration even though no exception
                // was thrown.
                if (String.IsNullOrEmpty(device.Token))
                {
                    await MvvmApp.Current.Presenter.ShowMessageAsync(
                        Strings.AppName,
                        Strings.ErrorCouldNotRegisterDeviceWithCloud,
                        Strings.ButtonOk);

                    token = null;
                }

                else
                {
                    // CurrentDevice is set only for a device that has a token, and before the
                    // group call, so it is already set if adding to the group throws.
                    CurrentDevice = device;

                    //also assign it to the group
                    if (group != null)
                    {
                        await FenlaRoManager.Current.AddDeviceToGroupAsync(group, CurrentDevice);
                    }

                    token = device.Token;
                }
            }
            catch (Exception e)
            {
                await MvvmApp.Current.Presenter.ShowMessageAsync(
                    Strings.AppName,
                    Strings.ErrorCouldNotRegisterDeviceWithCloud + Environment.NewLine + e.Message,
                    Strings.ButtonOk);
                token = null;
            }

            return token;
        }

        /// <summary>
        /// Works out CanProceed for the current step; it runs whenever CurrentPage or any of the
        /// watched input fields changes.
        /// </summary>
        void CheckIfCanProceed()
        {
            switch ((PageName)CurrentPage)
            {
                case PageName.StartPage:
                case PageName.WifiInfoPage:
                case PageName.ConnectHeaterPage:
                case PageName.ResultPage:
                    CanProceed = true;
                    break;

                case PageName.LinkUpPage:
                    // On the link-up step the button cancels, so it is enabled only while
                    // cancelling is allowed.
                    CanProceed = CanCancel;
                    break;

                case PageName.PasswordPage:
                    // The password step allows an empty password only when HasNoPassword is set.
                    CanProceed = !String.IsNullOrEmpty(Password) || HasNoPassword;
                    break;

                case PageName.NameHeaterPage:
                    CanProceed = !String.IsNullOrEmpty(HeaterName);
                    break;

                case PageName.AddPlacePage:
                    CanProceed = !String.IsNullOrEmpty(PlaceName);
                    break;

                case PageName.AddRoomPage:
                    CanProceed = !String.IsNullOrEmpty(RoomName);
                    break;

                default:
                    CanProceed = true;
                    break;
            }
        }

        /// <summary>
        /// Resets the link-up flags and returns an already completed task; it is called before
        /// every dismissal of the wizard.
        /// </summary>
        Task CleanUpAsync()
        {
            IsConfiguringDevice = false;
            CanCancel = false;

            return Task.FromResult(true);
        }
    }
}
