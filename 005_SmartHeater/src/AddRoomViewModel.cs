/*
 * View model for adding a room to a place. The place comes from the navigation parameter, and the
 * room name comes from the bound entry. Creating the room is allowed only when the name is
 * non-empty and a place is set. The view is dismissed after the attempt, whether it succeeds or
 * fails.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenlaRo.SDK.Contracts;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
    public class AddRoomViewModel : BaseViewModel<PlaceInfoModel>
    {
        private readonly ILoggingService _logger;

        public AddRoomViewModel(ILoggingService logger)
        {
            _logger = logger;
        }

        public override async Task InitializeAsync(PlaceInfoModel parameter)
        {
            // Place is set only after base initialization has finished.
            await base.InitializeAsync(parameter);
            this.Place = parameter;
        }

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>((arg) =>
        {
            // The back-button message is handled only while AddRoomView is the current page, and
            // only if closing is allowed.
            if (arg.CurrentPage is AddRoomView && CloseCommand.CanExecute(null))
            {
                CloseCommand.Execute(null);
            }
        });

        public string Name
        {
            get { return GetValue<string>();}
            set { SetValue(value);}
        }

        public PlaceInfoModel Place
        {
            get { return GetValue<PlaceInfoModel>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// The command depends on Name, so its can-execute check follows the text typed into the
        /// entry.
        /// </summary>
        [DependsOn(nameof(Name))]
        public AsyncCommandBase CreateRoomCommandAsync => GetOrCreateCommandAsync(async zone =>
        {
            try
            {
                // IsBusy is cleared on both paths before dismissing, so the busy state does not
                // outlive the view.
                IsBusy = true;

                await PlaceManager.Current.CreateRoom(Name, Place);

                IsBusy = false;
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            }
            catch (Exception ex)
            {
                IsBusy = false;

                // When room creation fails, the error is logged, shown to the user, and the view
                // is dismissed anyway.
                _logger.Log(LogLevel.Error, this, () => ex.Message);

                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName,
                    Strings.ErrorCouldNotAddRoom, Strings.ButtonOk);

                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            }
        }, arg => !string.IsNullOrEmpty(Name) && Place != null);
    }
}
