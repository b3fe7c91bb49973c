/*
 * Keeps the week program being edited and a list with one DayModel for each of its day entries.
 * InitializeAsync stores the program it is given and then fills WeekDays once PlaceManager has
 * populated the program's days. A WeekProgramChangedMessage swaps in the new program, empties the
 * list and fills it again. Choosing a day writes that day's index onto the program, then opens
 * SelectDayProgramViewModel with the same program object, and that is how the chosen day reaches
 * the next screen.
 */
using NControl.Mvvm;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SmartHeater
{
    public class EditWeekProgramViewModel : BaseViewModel<WeekProgramInfoModel>
    {
        public EditWeekProgramViewModel()
        {
        }

        public async override Task InitializeAsync(WeekProgramInfoModel parameter)
        {
            // The base setup runs before Program is assigned and before the days are loaded.
            await InitializeAsync();
            Program = parameter;
            await UpdateWeekDays();
        }

        public WeekProgramInfoModel Program 
        { 
            get => GetValue<WeekProgramInfoModel>();
            set => SetValue(value);
        }

        public ObservableCollectionWithAddRange<DayModel> WeekDays 
        { 
            get => GetValue(() => new ObservableCollectionWithAddRange<DayModel>());
        }

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed
        {
            get
            { 
                return GetOrCreateCommand<BackButtonInvokedMessage>(arg => 
                {
                    // The message can arrive while another page is showing. This check closes only
                    // when this edit view is the current page.
                    if (arg.CurrentPage is EditWeekProgramView && CloseCommand.CanExecute(null))
                    {
                        CloseCommand.Execute(null);
                    }
                });
            }
        }

        [OnMessage(typeof(WeekProgramChangedMessage))]
        public AsyncCommandBase OnWeekProgramChanged
        {
            get
            {
                return GetOrCreateCommandAsync<WeekProgramChangedMessage>(async arg => 
                {
                    Program = arg.Program;
                    // UpdateWeekDays only appends, so without this Clear every day would appear
                    // twice after a change.
                    WeekDays.Clear();
                    await UpdateWeekDays();
                });
            }
        }

        public ICommand WeekDaySelectedCommand 
        { 
            get 
            { 
                return GetOrCreateCommandAsync<DayModel>(async day => 
                {
                    Program.SelectedIndex = day.DayIndex;

                    await MvvmApp.Current.Presenter.ShowViewModelAsync<SelectDayProgramViewModel>(Program,true);
                });
            }
        }

        private async Task UpdateWeekDays()
        {
            await PlaceManager.Current.PopulateDays(Program);
            int index = 0;

            foreach (var weekDay in Program.DayEntries)
            {
                // The index is the entry's position in DayEntries, so the third entry gets 2,
                // which WeekDayCell shows as the Wednesday label.
                WeekDays.Add(new DayModel(weekDay, index));
                index++;
            }
        }
    }
}
