using System;
using System.Windows.Input;
using FenlaRo.SDK.Contracts;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
    /// <summary>
    /// Adds a place (a top-level group) under the name typed in; what AddRoomViewModel does for a
    /// room. The place list learns of the new place through PlaceManager's HouseUpdated.
    /// </summary>
    public class AddPlaceViewModel : BaseViewModel
    {
        private readonly ILoggingService _logger;

        public AddPlaceViewModel(ILoggingService logger)
        {
            _logger = logger;
        }

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>((arg) =>
        {
            // Every open screen hears the back button; only this one, when showing, closes.
            if (arg.CurrentPage is AddPlaceView && CloseCommand.CanExecute(null))
            {
                CloseCommand.Execute(null);
            }
        });

        public string Name
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Enabled once a name is typed. Creates the place, then closes; on a failure the error is
        /// shown before the screen closes.
        /// </summary>
        [DependsOn(nameof(Name))]
        public AsyncCommandBase CreatePlaceCommandAsync => GetOrCreateCommandAsync(async arg =>
        {
            try
            {
                IsBusy = true;

                await PlaceManager.Current.CreatePlace(Name);

                IsBusy = false;
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            }
            catch (Exception ex)
            {
                IsBusy = false;

                _logger.Log(LogLevel.Error, this, () => ex.Message);

                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, ex.Message, Strings.ButtonOk);

                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            }
        }, arg => !string.IsNullOrEmpty(Name));
    }
}
