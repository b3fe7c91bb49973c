/*
 * Lets the user pick a week program for a place, room or heater passed in at initialization.
 * InitializeAsync stores that target, sets the edit, add and delete flags from its exact runtime
 * type, then loads the programs and marks the target's current one. Hub messages and bound
 * commands drive editing, deletion, adding and single selection over the shared Programs
 * collection and SelectedWeekProgram. SaveCommand dismisses the view and then publishes the chosen
 * program together with its target.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using NControl.Mvvm;
using Xamarin.Forms;

namespace SmartHeater
{
    public class SelectWeekProgramViewModel : BaseViewModel<BaseInfoModel>
    {
        public override async Task InitializeAsync(BaseInfoModel parameter)
        {
            await base.InitializeAsync(parameter);
            DeviceOrGroup = parameter;
            // The type is compared exactly, so a subclass of these models gets none of these
            // permissions.
            CanEditProgram = DeviceOrGroup.GetType() == typeof(RoomInfoModel) ||
                             DeviceOrGroup.GetType() == typeof(HeaterInfoModel);
            CanAddProgram = DeviceOrGroup.GetType() == typeof(PlaceInfoModel);
            CanDeleteProgram = DeviceOrGroup.GetType() == typeof(PlaceInfoModel);
            // ReloadPrograms reads DeviceOrGroup, so it must run after the assignment above.
            await ReloadPrograms();
        }

        #region PublicProperty

        public BaseInfoModel DeviceOrGroup
        {
            get => GetValue<BaseInfoModel>();
            set => SetValue(value);
        }

        public WeekProgramInfoModel SelectedWeekProgram
        {
            get => GetValue<WeekProgramInfoModel>();
            set => SetValue(value);
        }

        [DependsOn(nameof(SelectedWeekProgram))]
        public string SelectedId => GetValue<string>();

        public bool CanEditProgram
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool CanAddProgram
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool CanDeleteProgram
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsDeleting
        {
            // Reads as false until something sets it.
            get => GetValue(() => false);
            set => SetValue(value);
        }

        public ObservableCollectionWithAddRange<WeekProgramInfoModel> Programs =>
            GetValue(() => new ObservableCollectionWithAddRange<WeekProgramInfoModel>());

        #endregion

        #region Binding

        [OnMessage(typeof(EditProgramInvokedMessage))]
        public AsyncCommandBase OnEditProgramRequested => GetOrCreateCommandAsync<EditProgramInvokedMessage>(
            async message =>
            {
                await MvvmApp.Current.Presenter.ShowViewModelAsync<EditWeekProgramViewModel>(message.Program);
            }, m =>
            {
                // The message is acted on only when the target is exactly a room or heater.
                return CanEditProgram;
            });

        [OnMessage(typeof(DeleteWeekProgramInvokedMessage))]
        public AsyncCommandBase OnDeleteProgramRequested => GetOrCreateCommandAsync<DeleteWeekProgramInvokedMessage>(
            async message =>
            {
                // The list changes only if the manager reports success. On failure, delete mode
                // and every item's flags stay as they were.
                var deleted = await PlaceManager.Current.DeleteWeekProgram(message.Program.Id);
                if (deleted)
                {
                    WeekProgramInfoModel program = null;
                    foreach (var p in Programs)
                    {
                        // Every other item loses its delete flag and every item is deselected, so
                        // delete mode ends for the whole list, matching IsDeleting being reset
                        // below.
                        if (p.Id == message.Program.Id) program = p;
                        else p.CanDelete = false;
                        p.IsSelected = false;
                    }

                    if (program != null)
                        Programs.Remove(program);
                    // If the removed program was the selection, the selection is cleared, which
                    // disables SaveCommand.
                    if (SelectedWeekProgram == program)
                        SelectedWeekProgram = null;
                    IsDeleting = false;
                }
            }, m =>
            {
                return CanDeleteProgram;
            });

        [OnMessage(typeof(AddProgramFromListMessage))]
        public AsyncCommandBase OnProgramAdded => GetOrCreateCommandAsync<AddProgramFromListMessage>(
            async message =>
            {
                await Task.Delay(100);

                // The new entry is appended locally rather than by reloading from the manager, so
                // the current-program matching in ReloadPrograms is not applied to it.
                Programs.Add(new WeekProgramInfoModel(message.Program.Id, message.Program.Name, false,
                    message.Program.Id, message.Program.ZoneId, null));
            });

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>(
            arg =>
            {
                // The view closes only when it is the current page, so back presses on other pages
                // are ignored.
                if (arg.CurrentPage is SelectWeekProgramView && CloseCommand.CanExecute(null))
                {
                    CloseCommand.Execute(null);
                }
            });

        public ICommand ProgramSelectedCommand => GetOrCreateCommand(
            (WeekProgramInfoModel program) =>
            {
                // Keeps a single selection by clearing every flag before marking the chosen
                // program.
                foreach (var p in Programs)
                {
                    p.IsSelected = false;
                }

                program.IsSelected = true;
                SelectedWeekProgram = program;
            });

        /// <summary>
        /// Availability is re-evaluated whenever SelectedWeekProgram changes, and the command is
        /// enabled only while a program is selected.
        /// </summary>
        [DependsOn(nameof(SelectedWeekProgram))]
        public AsyncCommandBase SaveCommand => GetOrCreateCommandAsync(
            async obj =>
            {
                // The view is dismissed before publishing, so listeners receive the message after
                // it is gone.
                await MvvmApp.Current.Presenter.DismissViewModelAsync(PresentationMode);
                MvvmApp.Current.MessageHub.Publish(new ProgramSelectedMessage(DeviceOrGroup, SelectedWeekProgram));
            },
            _ => SelectedWeekProgram != null);

        public AsyncCommandBase AddWeekProgramCommand => GetOrCreateCommandAsync(
            async _ =>
            {
                // Each item's delete flag is cleared before navigating, but IsDeleting keeps its
                // value.
                foreach (var program in Programs)
                {
                    program.CanDelete = false;
                }

                await MvvmApp.Current.Presenter.ShowViewModelAsync<AddWeekProgramViewModel>(DeviceOrGroup);
            });

        public ICommand EnableDeleteProgramCommand => GetOrCreateCommand(
            obj =>
            {
                if (CanDeleteProgram)
                {
                    // This toggles delete mode, and every item's flag mirrors it. For example,
                    // false becomes true, so all items show delete.
                    IsDeleting = !IsDeleting;
                    foreach (var program in Programs)
                    {
                        program.CanDelete = IsDeleting;
                    }
                }
            });

        #endregion

        #region Private

        private async Task ReloadPrograms()
        {
            var programs = await PlaceManager.Current.GetWeekPrograms(DeviceOrGroup);
            // The existing collection instance is refilled rather than replaced.
            Programs.ReplaceRange(programs);
            foreach (var program in Programs)
            {
                // Because && binds tighter than ||, a place matches on PlaceWeekId, while a heater
                // or room matches on Id. Unlike the permission checks, `is` also accepts
                // subclasses. If several programs match, each stays marked, but the last one
                // becomes SelectedWeekProgram.
                if (DeviceOrGroup is PlaceInfoModel && program.PlaceWeekId == DeviceOrGroup.CurrentWeekProgramId ||
                    (DeviceOrGroup is HeaterInfoModel || DeviceOrGroup is RoomInfoModel) &&
                    program.Id == DeviceOrGroup.CurrentWeekProgramId)
                {
                    program.IsSelected = true;
                    SelectedWeekProgram = program;
                }
            }
        }

        #endregion
    }
}
