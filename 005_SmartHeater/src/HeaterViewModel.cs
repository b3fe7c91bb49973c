/*
 * Drives the detail screen for one heater: it shows the heater's state, sends temperature and
 * power changes to the heater service, and opens the edit and week program screens.
 * InitializeAsync stores the heater, decides whether a week program may be set, and subscribes to
 * SDK and place manager events. Those handlers keep the heater in sync, close the screen when the
 * heater is deleted, and show a banner while devices load or refresh. Choosing a program sets
 * WeekProgramActive, which publishes a message that OnProgramInvoked handles by sending the
 * program to the heater.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using FenlaRo.SDK;
using NControl.Mvvm;
using SmartHeater.Localization;
using SmartHeater.Services;

using Xamarin.Forms;

namespace SmartHeater
{
    public class HeaterViewModel : BaseViewModel<HeaterInfoModel>
    {
        private IHeaterService _heaterService;

        public HeaterViewModel(IHeaterService heaterService)
        {
            _heaterService = heaterService;
        }

        public override async Task InitializeAsync(HeaterInfoModel parameter)
        {
            await base.InitializeAsync(parameter);

            // Heater must be assigned before the check below, because that check reads
            // Heater.GroupId.
            Heater = parameter;

            CanSetWeekProgram = await CheckIfHeaterIsIndependentAsync();

            // Each subscription here is paired with an unsubscribe in DetachHandlers, which runs
            // on close and on deletion of this heater.
            FenlaRoManager.Current.StateChanged += OnSdkStateChanged;
            PlaceManager.Current.HeaterUpdated += OnHeaterUpdated;
            PlaceManager.Current.HeaterDeleted += OnHeaterDeleted;
        }

        public HeaterInfoModel Heater
        {
            get { return GetValue<HeaterInfoModel>(); }
            set { SetValue(value); }
        }

        public bool IsNotificationVisible
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string NotificationText
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool CanSetWeekProgram
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        [DependsOn("Heater")]
        public bool WeekProgramActive
        {
            get { return GetValue<bool>(); }

            // Setting true publishes the send message before storing the value, so the program is
            // sent again even when the flag is already true; setting false only stores the flag
            // and sends nothing.
            set
            {
                if (value)
                {
                    var message = new SendProgramToHeaterInvokedMessage(Heater);
                    MvvmApp.Current.MessageHub.Publish(message);
                }

                SetValue(value);
            }
        }

        #region Messages/Commands

        [OnMessage(typeof(ProgramSelectedMessage))]
        public ICommand OnProgramSelected
        {
            get
            {
                return GetOrCreateCommand<ProgramSelectedMessage>(message =>
                {
                    // Selections whose context is not a heater are ignored and leave the current
                    // program untouched.
                    if (!(message.Context is HeaterInfoModel))
                    {
                        return;
                    }

                    Heater.CurrentWeekProgramId = message.SelectedProgram.Id;
                    Heater.CurrentWeekProgramName = message.SelectedProgram.Name;

                    // Going through the property setter, not a plain field, is what triggers the
                    // send message to the heater.
                    WeekProgramActive = true;
                });
            }
        }

        [OnMessage(typeof(SendProgramToHeaterInvokedMessage))]
        public AsyncCommandBase OnProgramInvoked
        {
            get
            {
                return GetOrCreateCommandAsync<SendProgramToHeaterInvokedMessage>(async message =>
                {
                    // The heater comes from the message, not from this screen's Heater property;
                    // the cast throws if the context is another type.
                    var heater = (HeaterInfoModel)message.Context;
                    await PlaceManager.Current.SendProgramToHeaterAsync(heater);
                });
            }
        }

        // Closing the screen also detaches its handlers from the managers, which outlive it.
        public override ICommand CloseCommand => GetOrCreateCommandAsync(async arg =>
        {
            // The screen is dismissed first, and only then are its event handlers removed.
            await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            DetachHandlers();
        });

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed
        {
            get
            {
                return GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
                {
                    // Back presses from other pages are ignored, so only the heater page closes
                    // this screen.
                    if (arg.CurrentPage is HeaterView && CloseCommand.CanExecute(null))
                    {
                        CloseCommand.Execute(null);
                    }
                });
            }
        }

        public AsyncCommandBase ShowMiniMenu
        {
            get
            {
                return GetOrCreateCommandAsync(async (arg) =>
                {
                    await MvvmApp.Current.Presenter.ShowViewModelAsync<EditHeaterViewModel>(Heater, true);
                });
            }
        }

        public Command<double> SetTargetTemperatureCommandAsync
        {
            get
            {
                return GetOrCreateCommand<double>(async (arg) =>
                {
                    Extensions.getNextMessageId();
                    await _heaterService.SetTargetTemperatureAsync(Heater.ToModel(), arg);
                });
            }
        }

        public Command<string> TurnOffOnCommand
        {
            get
            {
                return GetOrCreateCommand<string>(async (arg) =>
                {
                    // The argument holds the current power state as text; Convert.ToBoolean
                    // accepts "True" or "False" in any case and throws on other text. For example,
                    // "True" gives powerOn false, so the heater is switched off.
                    bool powerOn = !Convert.ToBoolean(arg);
                    await _heaterService.TurnOffHeaterAsync(Heater.ToModel(), powerOn);
                });
            }
        }

        public AsyncCommandBase EditWeekProgramCommandAsync
        {
            get
            {
                return GetOrCreateCommandAsync(async (arg) =>
                {
                    await MvvmApp.Current.Presenter.ShowViewModelAsync<SelectWeekProgramViewModel>(Heater, true);
                });
            }
        }

        #endregion

        #region Private methods

        private void OnHeaterUpdated(object sender, HeaterUpdatedEventArgs e)
        {
            // The managers raise these events for every heater, so matching on Id limits the
            // update to the one this screen shows.
            if (e.Heater.Id == Heater.Id)
            {
                // The existing object is updated in place rather than replaced, so the Heater
                // property keeps the same instance.
                Heater.UpdateFromModel(e.Heater);
            }
        }

        private void OnHeaterDeleted(object sender, HeaterDeletedEventArgs e)
        {
            if (e.Heater.Id == Heater.Id)
            {
                // Handlers are removed before the dismiss, so this screen stops reacting to
                // further manager events.
                DetachHandlers();
                MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            }
        }

        private void DetachHandlers()
        {
            FenlaRoManager.Current.StateChanged -= OnSdkStateChanged;
            PlaceManager.Current.HeaterUpdated -= OnHeaterUpdated;
            PlaceManager.Current.HeaterDeleted -= OnHeaterDeleted;
        }

        private void OnSdkStateChanged(object sender, StateChangedEventArgs e)
        {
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

                // Every other state hides the banner and clears its text.
                default:
                    IsNotificationVisible = false;
                    NotificationText = string.Empty;
                    break;
            }
        }

        private async Task<bool> CheckIfHeaterIsIndependentAsync()
        {
            // A heater with no GroupId is looked up as group 0. The heater counts as independent
            // only when its group is found and that group has no parent; a null result or a nested
            // group gives false, which disables setting a week program.
            var parentGroup = await FenlaRoManager.Current.GetCachedGroupAsync(Heater.GroupId.GetValueOrDefault());
            return parentGroup != null && parentGroup.ParentId == null;
        }

        #endregion
    }
}
