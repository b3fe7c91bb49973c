/*
 * Builds the day-program editor as layers in an AppMainGrid. The layers are the background; a
 * stack with the toolbar, a header titled by the day's name through DayProgramNameConverter, and
 * the list of entries; and a Save and Cancel row laid over the bottom. The list shows
 * ViewModel.Entries through DayEntryCell, and each cell is given the view model's increase and
 * decrease commands. The toolbar's back button and the Cancel button both run CloseCommand, and
 * Save runs SaveCommand.
 */
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Edits a day program's entries: the day's name as title (the add button adds an entry),
    /// one row per entry with its time and temperature, and Save / Cancel.
    /// </summary>
    public class EditDayProgramView : BaseContentsView<EditDayProgramViewModel>
    {
        public EditDayProgramView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
            // Each row runs the view model's temperature commands with its entry.
            var template = new DataTemplate(typeof(DayEntryCell));
            // Setting source to ViewModel makes these bindings read from the view model. A list
            // cell's own binding context is its entry, so without a source the command paths would
            // be looked up on the entry.
            template.SetBinding(DayEntryCell.IncreaseCommandProperty, new Binding(nameof(EditDayProgramViewModel.IncreaseTemperatureCommand), source: ViewModel));
            template.SetBinding(DayEntryCell.DecreaseCommandProperty, new Binding(nameof(EditDayProgramViewModel.DecreaseTemperatureCommand), source: ViewModel));

            return new AppMainGrid
            {
                Children =
                {
                    new AppBackground(),
                    new VerticalStackLayout
                    {
                        Spacing = 0,
                        Padding = 0,
                        Children =
                        {
                            new MiniToolbar
                            {
                                // Back runs the same CloseCommand as the Cancel button.
                                HasBackButton = true,
                                HasMenuButton = true,
                                BackCommand = ViewModel.CloseCommand
                            },
                            new HeaderControl
                            {
                                HasAdd = true,
                                HasMenu = false,
                                AddCommand = ViewModel.AddEntryCommand
                            }.BindTo(HeaderControl.TitleProperty, NameOf(vm => vm.Day.Name), new DayProgramNameConverter()),
                            new ListViewEx
                            {
                                HeightRequest = 500,
                                ItemsSource = ViewModel.Entries,
                                ItemTemplate = template,
                                SeparatorVisibility = SeparatorVisibility.None,
                                HasUnevenRows = true,
                            },
                            new BoxView
                            {
                                HeightRequest = SizeConstants.SubButtonHeight
                            }
                        }
                    },
                    CreateSubButtons()
                }
            };
        }

        private Grid CreateSubButtons()
        {
            // Two equal star columns split the row's width between Save and Cancel.
            var grid = new Grid
            {
                Margin = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.End,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            grid.Children.Add(new SubButton { Text = Strings.ButtonSave.ToUpper(), Command = ViewModel.SaveCommand }, 0, 0);
            grid.Children.Add(new SubButton { Text = Strings.ButtonCancel.ToUpper(), Command = ViewModel.CloseCommand }, 1, 0);

            return grid;
        }
    }
}
