using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NControl.Mvvm;
using SmartHeater.Localization;
using SmartHeater.Models.WeekPrograms;

namespace SmartHeater
{
    /// <summary>
    /// Edits the entries of a day program (the DayModel parameter): each entry is a time from
    /// which the heater holds a temperature. Entries are added, changed in their rows
    /// (DayEntryEditedMessage keeps them in time order) and deleted (DayEntryDeleteRequestMessage;
    /// the last entry stays). Save stores the day program and closes.
    /// </summary>
    public class EditDayProgramViewModel : BaseViewModel<DayModel>
    {
        public const double MinimumTemperature = 5;
        public const double MaximumTemperature = 30;
        public const double DefaultTemperature = 20;

        public override async Task InitializeAsync(DayModel parameter)
        {
            await base.InitializeAsync(parameter);

            Day = parameter;
            var entries = (parameter?.Entries ?? new List<DayProgramEntry>())
                .Select(entry => new DayEntryModel(entry))
                .OrderBy(entry => entry.Time);
            Entries.ReplaceRange(entries);
        }

        public DayModel Day
        {
            get { return GetValue<DayModel>(); }
            set { SetValue(value); }
        }

        /// <summary>The entries being edited, in time order.</summary>
        public ObservableCollectionWithAddRange<DayEntryModel> Entries =>
            GetValue(() => new ObservableCollectionWithAddRange<DayEntryModel>());

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>(arg =>
        {
            if (arg.CurrentPage is EditDayProgramView && CloseCommand.CanExecute(null))
            {
                CloseCommand.Execute(null);
            }
        });

        /// <summary>An entry's time or temperature was changed: the entries are put back in time order.</summary>
        [OnMessage(typeof(DayEntryEditedMessage))]
        public ICommand OnDayEntryEdited => GetOrCreateCommand<DayEntryEditedMessage>(message => SortEntries());

        /// <summary>Deletes the requested entry; a day keeps at least one entry.</summary>
        [OnMessage(typeof(DayEntryDeleteRequestMessage))]
        public ICommand OnDayEntryDeleteRequested => GetOrCreateCommand<DayEntryDeleteRequestMessage>(message =>
        {
            if (message?.DayEntry == null || Entries.Count <= 1)
                return;

            Entries.Remove(message.DayEntry);
        });

        /// <summary>
        /// Adds an entry an hour after the last one (at most 23:00) with the last entry's
        /// temperature, or 00:00 at DefaultTemperature for an empty day.
        /// </summary>
        public ICommand AddEntryCommand => GetOrCreateCommand(obj =>
        {
            var last = Entries.OrderBy(entry => entry.Time).LastOrDefault();
            var time = last == null ? TimeSpan.Zero : last.Time.Add(TimeSpan.FromHours(1));
            if (time >= TimeSpan.FromHours(24))
                time = TimeSpan.FromHours(23);

            var entry = new DayEntryModel(new DayProgramEntry(
                time.ToString(@"hh\:mm", CultureInfo.InvariantCulture),
                last?.Temperature ?? DefaultTemperature));

            Entries.Add(entry);
            SortEntries();
        });

        /// <summary>Raises an entry's temperature by half a degree (up to MaximumTemperature).</summary>
        public ICommand IncreaseTemperatureCommand => GetOrCreateCommand<DayEntryModel>(entry =>
        {
            if (entry != null)
                entry.Temperature = Math.Min(MaximumTemperature, entry.Temperature + 0.5);
        });

        /// <summary>Lowers an entry's temperature by half a degree (down to MinimumTemperature).</summary>
        public ICommand DecreaseTemperatureCommand => GetOrCreateCommand<DayEntryModel>(entry =>
        {
            if (entry != null)
                entry.Temperature = Math.Max(MinimumTemperature, entry.Temperature - 0.5);
        });

        /// <summary>
        /// Stores the entries in time order (of entries at the same time the last one counts) in
        /// the day program and closes; a failure is shown and the screen stays.
        /// </summary>
        public AsyncCommandBase SaveCommand => GetOrCreateCommandAsync(async obj =>
        {
            if (Day == null)
                return;

            try
            {
                IsBusyText = Strings.LabelUpdating;
                IsBusy = true;

                Day.Entries = Entries
                    .GroupBy(entry => new TimeSpan(entry.Time.Hours, entry.Time.Minutes, 0))
                    .Select(group => group.Last().ToModel())
                    .OrderBy(entry => entry.Time, StringComparer.Ordinal)
                    .ToList();

                await PlaceManager.Current.UpdateDayProgram(Day);

                IsBusy = false;
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                PlaceManager.Current.Logging?.Log(FenlaRo.SDK.Contracts.LogLevel.Error, this, () => ex.Message);
                await MvvmApp.Current.Presenter.ShowMessageAsync(Strings.AppName, ex.Message, Strings.ButtonOk);
            }
        });

        void SortEntries()
        {
            var sorted = Entries.OrderBy(entry => entry.Time).ToList();
            if (!sorted.SequenceEqual(Entries))
                Entries.ReplaceRange(sorted);
        }
    }
}
