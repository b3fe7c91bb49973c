/*
 * Drives a modal link-up wizard with one integer, CurrentPage, which both commands switch on and
 * whose setter refreshes the next button's label and CanProceed. Next and Back walk the pages, and
 * skip the name page for a heater that already has a cloud device. On the connect page Next starts
 * RunSmartLinkUpAsync: it gets a device token, creating and grouping a cloud device when needed,
 * sends the token with the Wi-Fi details to FenlaRoManager.Current, and then picks the next page
 * from the result. Progress text comes from the manager's state event, which is attached only
 * while a link-up runs. Each way out of a link-up clears CanCancel and IsConfiguringDevice, and
 * CloseAsync dismisses the wizard with or without success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
    /// <summary>
    /// Wizard that links up a heater over SmartLinkUp: shown modally with a HeaterInfoModel. A new
    /// heater (no UserDeviceId, only the GroupId of the room or place it goes to) is named,
    /// created in the cloud and added to that group; an existing heater is linked up again with
    /// its own device token. Then the Wi-Fi password, powering the heater and the link-up itself;
    /// the wizard closes with success after the result page, without it when left earlier.
    /// The steps are the pages of GettingStartedViewModel without the place and room pages.
    /// </summary>
    public class SmartLinkUpViewModel : BaseViewModel<HeaterInfoModel>
    {
        /// <summary>
        /// Receives what is logged instead of shown: a failed Wi-Fi lookup as a warning and a
        /// failed cancel as an error.
        /// </summary>
        private readonly ILoggingService _logger;

        public SmartLinkUpViewModel(ILoggingService logger)
        {
            _logger = logger;
        }

        public enum PageName
        {
            WifiInfoPage,
            NameHeaterPage,
            PasswordPage,
            ConnectHeaterPage,
            LinkUpPage,
            ResultPage
        }

        /// <summary>
        /// A null parameter gives an empty heater with UserDeviceId 0, which is treated as new; any
        /// non-zero id, for example 12, makes it a re-link-up. The name is copied into HeaterName
        /// so that a re-link-up, which skips the name page, still has a name for messages and for a
        /// new cloud device.
        /// </summary>
        public override async Task InitializeAsync(HeaterInfoModel parameter)
        {
            await base.InitializeAsync(parameter);

            Heater = parameter ?? new HeaterInfoModel(null);
            IsReLinkUp = Heater.UserDeviceId != 0;
            HeaterName = Heater.Name;
            Title = Strings.TitleConfigureDevice;
            // Setting the first page runs the page setter, which sets CanProceed to true and the
            // button text to Next.
            CurrentPage = (int)PageName.WifiInfoPage;

            // Reads the phone's network now so the first page can show it; leaving that page reads
            // it again.
            await LoadWifiAsync();
        }

        #region Properties

        /// <summary>The heater linked up: a new one carrying its group, or an existing one.</summary>
        public HeaterInfoModel Heater
        {
            get { return GetValue<HeaterInfoModel>(); }
            set { SetValue(value); }
        }

        /// <summary>Whether an existing heater is linked up again (it keeps its name and cloud device).</summary>
        public bool IsReLinkUp
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>The cloud device created for a new heater.</summary>
        public DeviceModel CurrentDevice
        {
            get { return GetValue<DeviceModel>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Kept once obtained, so a retry after a cancel, failure or timeout reuses it instead of
        /// creating another cloud device.
        /// </summary>
        public string DeviceToken
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string CurrentWifiSSID
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Computed on each read from CurrentWifiSSID, which the DependsOn attribute ties it to.
        /// </summary>
        [DependsOn(nameof(CurrentWifiSSID))]
        public string CurrentWifiSSIDLabel => string.Format(Strings.FormatSSIDLabel, CurrentWifiSSID);

        public string CurrentWifiBSSID
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string CurrentWifiHostAddress
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Used to name a new cloud device and in the progress and failure texts; an empty name
        /// blocks the name page.
        /// </summary>
        public string HeaterName
        {
            get { return GetValue<string>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        public string Password
        {
            get { return GetValue<string>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        /// <summary>
        /// When set, an empty password is sent and the password page can be left without typing
        /// one.
        /// </summary>
        public bool HasNoPassword
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); CheckIfCanProceed(); }
        }

        /// <summary>
        /// The progress line on the link-up page: the token step first, then the texts set by the
        /// state event.
        /// </summary>
        public string RegistrationProgress
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// True only while RunSmartLinkUpAsync is between its start and its result.
        /// </summary>
        public bool IsConfiguringDevice
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>The page shown (a PageName); setting it updates NextButtonText and CanProceed.</summary>
        public int CurrentPage
        {
            // Until it is first set, the page reads as WifiInfoPage.
            get { return GetValue(() => (int)PageName.WifiInfoPage); }
            set
            {
                // Stored first so that CheckIfCanProceed and the label switch below both see the
                // new page.
                SetValue(value);
                CheckIfCanProceed();

                switch ((PageName)value)
                {
                    case PageName.NameHeaterPage:
                        NextButtonText = Strings.ButtonSave.ToUpper();
                        break;
                    // During the link-up the next button acts as cancel, because NextCommand calls
                    // CancelLinkUpAsync on this page.
                    case PageName.LinkUpPage:
                        NextButtonText = Strings.ButtonCancel.ToUpper();
                        break;
                    case PageName.ResultPage:
                        NextButtonText = Strings.ButtonGoToDashboard.ToUpper();
                        break;
                    default:
                        NextButtonText = Strings.ButtonNext.ToUpper();
                        break;
                }
            }
        }

        public string NextButtonText
        {
            get { return GetValue(() => Strings.ButtonNext.ToUpper()); }
            set { SetValue(value); }
        }

        public bool CanProceed
        {
            // True until a check says otherwise.
            get { return GetValue(() => true); }
            set { SetValue(value); }
        }

        /// <summary>Whether a running link-up may be cancelled (set when it is started).</summary>
        public bool CanCancel
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Acts on the hardware back button only when this wizard's view is the current page and
        /// BackCommand may run.
        /// </summary>
        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
        {
            if (arg.CurrentPage is SmartLinkUpView && BackCommand.CanExecute(null))
                BackCommand.Execute(null);
        });

        /// <summary>
        /// Next step; on the connect page it starts the link-up (without waiting for it, so that
        /// the same button cancels it on the link-up page), on the result page it closes the
        /// wizard with success.
        /// </summary>
        [DependsOn(nameof(CanProceed))]
        public AsyncCommandBase NextCommand => GetOrCreateCommandAsync(async obj =>
        {
            switch ((PageName)CurrentPage)
            {
                case PageName.WifiInfoPage:
                    await LoadWifiAsync();
                    // A re-link-up keeps its name, so it goes straight to the password page.
                    CurrentPage = (int)(IsReLinkUp ? PageName.PasswordPage : PageName.NameHeaterPage);
                    break;

                case PageName.NameHeaterPage:
                    CurrentPage = (int)PageName.PasswordPage;
                    break;

                case PageName.PasswordPage:
                    CurrentPage = (int)PageName.ConnectHeaterPage;
                    break;

                case PageName.ConnectHeaterPage:
                    CanCancel = true;
                    // RunSmartLinkUpAsync switches to LinkUpPage before its first await, so the
                    // page has changed by the time this returns. CanCancel is set first so that
                    // this page change leaves the button, now labelled Cancel, enabled. The task's
                    // errors are handled inside it.
                    var linkUp = RunSmartLinkUpAsync();
                    break;

                case PageName.LinkUpPage:
                    // This only asks the manager to stop; the page then changes through
                    // RunSmartLinkUpAsync's handling of the result.
                    await CancelLinkUpAsync();
                    break;

                case PageName.ResultPage:
                    // The heater is linked up, so the wizard closes with success.
                    await CloseAsync(true);
                    break;
            }
        }, obj => CanProceed);

        /// <summary>One step back; on the first page it closes the wizard, during the link-up it cancels it.</summary>
        [DependsOn(nameof(CurrentPage))]
        public AsyncCommandBase BackCommand => GetOrCreateCommandAsync(async obj =>
        {
            switch ((PageName)CurrentPage)
            {
                case PageName.WifiInfoPage:
                    // Leaving from the first page closes the wizard without success.
                    await CloseAsync(false);
                    break;

                case PageName.NameHeaterPage:
                    CurrentPage = (int)PageName.WifiInfoPage;
                    break;

                case PageName.PasswordPage:
                    // Mirrors the skip in NextCommand: a re-link-up never visits the name page.
                    CurrentPage = (int)(IsReLinkUp ? PageName.WifiInfoPage : PageName.NameHeaterPage);
                    break;

                case PageName.ConnectHeaterPage:
                    CurrentPage = (int)PageName.PasswordPage;
                    break;

                case PageName.LinkUpPage:
                    await CancelLinkUpAsync();
                    break;

                case PageName.ResultPage:
                    // Back on the result page also reports success, because the link-up has
                    // already happened.
                    await CloseAsync(true);
                    break;
            }
        });

        #endregion

        #region Link-up

        /// <summary>
        /// Fills the three Wi-Fi values that are sent with the token. When no network is reported
        /// or the lookup throws, the previous values stay, and these are null before the first
        /// successful read.
        /// </summary>
        async Task LoadWifiAsync()
        {
            try
            {
                var carrier = await FenlaRoManager.Current.GetCurrentWifiNetworkAsync();
                if (carrier != null)
                {
                    CurrentWifiSSID = carrier.NetworkSSID;
                    CurrentWifiBSSID = carrier.NetworkBSSID;
                    CurrentWifiHostAddress = carrier.HostAddress;
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Warning, this, () => $"No Wi-Fi network: {ex.Message}");
            }
        }

        /// <summary>
        /// Gets the device token and runs SmartLinkUp. Success shows the result page; cancel and
        /// failure go back to the connect page and a timeout to the password page, each failure
        /// with its message. An error is shown and closes the wizard without success.
        /// </summary>
        async Task RunSmartLinkUpAsync()
        {
            // Shown before any await. Because CanCancel is already true, the check run by this
            // page change keeps the button enabled.
            CurrentPage = (int)PageName.LinkUpPage;
            IsConfiguringDevice = true;
            // Attached before the try, so the finally detaches it on every exit, including the
            // early return and the catch.
            FenlaRoManager.Current.SmartLinkUpStateChanged += SmartLinkUpStateChanged;

            try
            {
                RegistrationProgress = Strings.ProgressRetrievingToken;

                // A token from an earlier attempt is reused.
                if (string.IsNullOrEmpty(DeviceToken))
                    DeviceToken = await GetDeviceTokenAsync();

                // No token: GetDeviceTokenAsync has already shown why, so the wizard returns to
                // the connect page for another try.
                if (string.IsNullOrEmpty(DeviceToken))
                {
                    IsConfiguringDevice = false;
                    CanCancel = false;
                    CurrentPage = (int)PageName.ConnectHeaterPage;
                    return;
                }

                // The password is sent empty when HasNoPassword is set or nothing was typed. Only
                // the whole-hour part of the local standard offset is sent, without daylight
                // saving: UTC+5:30 sends 5 and UTC-3:30 sends -3.
                var result = await FenlaRoManager.Current.SmartLinkUpDeviceAsync(
                    DeviceToken,
                    CurrentWifiSSID,
                    CurrentWifiBSSID,
                    HasNoPassword ? string.Empty : Password ?? string.Empty,
                    CurrentWifiHostAddress,
                    60, TimeZoneInfo.Local.BaseUtcOffset.Hours, DayLightSavingTimeZone.NONE);

                // Cleared before any message is awaited or the page is changed.
                IsConfiguringDevice = false;
                CanCancel = false;

                switch (result.Result)
                {
                    case SmartLinkUpResult.Success:
                        CurrentPage = (int)PageName.ResultPage;
                        break;

                    case SmartLinkUpResult.Cancelled:
                        CurrentPage = (int)PageName.ConnectHeaterPage;
                        break;

                    // A timeout returns to the password page, so the password can be changed
                    // before the next try.
                    case SmartLinkUpResult.Timeout:
                        await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                            string.Format(Strings.LabelSmartConfigTimedOut, HeaterName), Strings.ButtonOk);
                        CurrentPage = (int)PageName.PasswordPage;
                        break;

                    default:
                        await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                            string.Format(Strings.LabelSmartConfigFailed, HeaterName, HeaterName), Strings.ButtonOk);
                        CurrentPage = (int)PageName.ConnectHeaterPage;
                        break;
                }
            }
            catch (Exception e)
            {
                IsConfiguringDevice = false;
                CanCancel = false;

                // Gives the outer message followed, on a new line, by the inner exception's
                // message; deeper inner exceptions are not added.
                var message = e.Message;
                if (e.InnerException != null)
                    message += Environment.NewLine + e.InnerException.Message;

                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, message, Strings.ButtonOk);
                // An unexpected error ends the wizard without success.
                await CloseAsync(false);
            }
            finally
            {
                FenlaRoManager.Current.SmartLinkUpStateChanged -= SmartLinkUpStateChanged;
            }
        }

        /// <summary>
        /// The token of the existing heater's cloud device, or of a new cloud device named
        /// HeaterName and added to the heater's group. Null, after a message, when the cloud gives
        /// none.
        /// </summary>
        async Task<string> GetDeviceTokenAsync()
        {
            try
            {
                // For a re-link-up, the token comes from the heater's own model, or else from the
                // cached device with the same UserDeviceId. If both are empty, a new cloud device
                // is created below, as for a new heater.
                if (IsReLinkUp)
                {
                    var token = Heater.ToModel().Token;
                    if (string.IsNullOrEmpty(token))
                    {
                        var cached = (await FenlaRoManager.Current.GetCachedDevicesAsync())
                            .FirstOrDefault(d => d.UserDeviceId == Heater.UserDeviceId);
                        token = cached?.Token;
                    }
                    if (!string.IsNullOrEmpty(token))
                        return token;
                }

                // Uses Heater.Name when HeaterName is empty.
                var device = await FenlaRoManager.Current.CreateNewDevice(string.IsNullOrEmpty(HeaterName) ? Heater.Name : HeaterName);
                if (device == null || string.IsNullOrEmpty(device.Token))
                {
                    await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                        Strings.ErrorCouldNotRegisterDeviceWithCloud, Strings.ButtonOk);
                    return null;
                }

                // Stored before the group step, so it stays set even if adding to the group
                // throws.
                CurrentDevice = device;

                if (Heater.GroupId.HasValue)
                {
                    var groupId = Heater.GroupId.Value;
                    // When the group isn't cached, a minimal GroupModel carrying only the id, as
                    // text and as a number, is passed instead.
                    var group = await FenlaRoManager.Current.GetCachedGroupAsync(groupId)
                        ?? new GroupModel { Id = groupId.ToString(), GroupId = groupId };
                    await FenlaRoManager.Current.AddDeviceToGroupAsync(group, device);
                }

                return device.Token;
            }
            catch (Exception e)
            {
                // Any failure, including one in the group step, shows the same message plus the
                // exception text, and returns null.
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                    Strings.ErrorCouldNotRegisterDeviceWithCloud + Environment.NewLine + e.Message, Strings.ButtonOk);
                return null;
            }
        }

        /// <summary>
        /// Does nothing unless CanCancel is set. A failure to cancel is only logged, not shown.
        /// </summary>
        async Task CancelLinkUpAsync()
        {
            try
            {
                if (CanCancel)
                    await FenlaRoManager.Current.CancelSmartLinkupAsync();
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, () => $"Could not cancel the link-up: {e.Message}");
            }
        }

        /// <summary>
        /// Clears the link-up flags, then dismisses this wizard in its presentation mode and passes
        /// success to the presenter.
        /// </summary>
        async Task CloseAsync(bool success)
        {
            IsConfiguringDevice = false;
            CanCancel = false;
            await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode, success);
        }

        /// <summary>
        /// Only runs while RunSmartLinkUpAsync has it attached; other states leave
        /// RegistrationProgress as it was.
        /// </summary>
        void SmartLinkUpStateChanged(object sender, SmartLinkUpStateChangedEventArgs e)
        {
            switch (e.State)
            {
                case SmartLinkUpState.Broadcasting:
                    RegistrationProgress = Strings.ProgressBroadcasting;
                    break;

                case SmartLinkUpState.PassingToken:
                    RegistrationProgress = string.Format(Strings.ProgressPassingToken, HeaterName);
                    break;

                case SmartLinkUpState.Cancelling:
                    RegistrationProgress = Strings.ProgressCanceling;
                    break;
            }
        }

        /// <summary>
        /// Called by the page setter and by the setters of HeaterName, Password and HasNoPassword.
        /// A change of CanCancel does not call it, so on the link-up page CanProceed reflects
        /// CanCancel as it was at the page change.
        /// </summary>
        void CheckIfCanProceed()
        {
            switch ((PageName)CurrentPage)
            {
                case PageName.NameHeaterPage:
                    CanProceed = !string.IsNullOrEmpty(HeaterName);
                    break;

                case PageName.PasswordPage:
                    // For example, an empty password with HasNoPassword false blocks the page,
                    // while either a typed password or the no-password option allows it.
                    CanProceed = !string.IsNullOrEmpty(Password) || HasNoPassword;
                    break;

                case PageName.LinkUpPage:
                    CanProceed = CanCancel;
                    break;

                default:
                    CanProceed = true;
                    break;
            }
        }

        #endregion
    }
}
