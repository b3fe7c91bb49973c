using System;
using System.Windows.Input;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
    /// <summary>
    /// Adds a week program under the name typed in to the place (or room or heater) the program
    /// list was opened for. The new program is stored with a zone program for each of the
    /// place's rooms (PlaceManager.AddWeekProgram) and handed to the program list through
    /// AddProgramFromListMessage once this screen is closed.
    /// </summary>
    public class AddWeekProgramViewModel : BaseViewModel<BaseInfoModel>
    {
        public override async System.Threading.Tasks.Task InitializeAsync(BaseInfoModel parameter)
        {
            await base.InitializeAsync(parameter);
            Place = parameter;
        }

        public string Name
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>The place, room or heater the program is added to.</summary>
        public BaseInfoModel Place
        {
            get { return GetValue<BaseInfoModel>(); }
            set { SetValue(value); }
        }

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
        {
            if (arg.CurrentPage is AddWeekProgramView && CloseCommand.CanExecute(null))
            {
                CloseCommand.Execute(null);
            }
        });

        /// <summary>
        /// Enabled once a name is typed and the place is known. Stores the program, closes, then
        /// publishes it for the list; a failure is shown and nothing is published.
        /// </summary>
        [DependsOn(nameof(Name), nameof(Place))]
        public AsyncCommandBase CreateWeekProgramCommand => GetOrCreateCommandAsync(async arg =>
        {
            PlaceWeekProgram program;
            try
            {
                IsBusy = true;
                program = await PlaceManager.Current.AddWeekProgram(Name, Place);
            }
            catch (Exception ex)
            {
                PlaceManager.Current.Logging?.Log(FenlaRo.SDK.Contracts.LogLevel.Error, this, () => ex.Message);
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, ex.Message, Strings.ButtonOk);
                return;
            }
            finally
            {
                IsBusy = false;
            }

            await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);

            if (program != null)
                MvvmApp.Current.MessageHub.Publish(new AddProgramFromListMessage(program));
        }, arg => !string.IsNullOrEmpty(Name) && Place != null);
    }
}
