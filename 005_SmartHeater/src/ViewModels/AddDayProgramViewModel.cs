using System;
using System.Threading.Tasks;
using System.Windows.Input;
using NControl.Mvvm;
using SmartHeater.Localization;

namespace SmartHeater
{
    /// <summary>
    /// Adds a day program under the name typed in to a zone (the week program's ZoneId, the
    /// parameter). The new program starts with PlaceManager.AddDayProgram's default entries and
    /// is handed to the day program list through AddDayProgramToListMessage once this screen is
    /// closed.
    /// </summary>
    public class AddDayProgramViewModel : BaseViewModel<string>
    {
        public override async Task InitializeAsync(string parameter)
        {
            await base.InitializeAsync(parameter);
            ZoneId = parameter;
        }

        public string Name
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>The zone the day program belongs to.</summary>
        public string ZoneId
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
        {
            if (arg.CurrentPage is AddDayProgramView && CloseCommand.CanExecute(null))
            {
                CloseCommand.Execute(null);
            }
        });

        /// <summary>
        /// Enabled once a name is typed and the zone is known. Stores the day program, closes,
        /// then publishes it for the list; a failure is shown and nothing is published.
        /// </summary>
        [DependsOn(nameof(Name), nameof(ZoneId))]
        public AsyncCommandBase CreateDayProgramCommand => GetOrCreateCommandAsync(async arg =>
        {
            ZoneDayProgram program;
            try
            {
                IsBusy = true;
                program = await PlaceManager.Current.AddDayProgram(Name, ZoneId);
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
                MvvmApp.Current.MessageHub.Publish(new AddDayProgramToListMessage(program));
        }, arg => !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(ZoneId));
    }
}
