using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Chooses the day program of one weekday of a week program: the zone's day programs (tap
    /// to select; each row's pencil edits and, in delete mode, its button deletes), the header's
    /// add button adds a day program and its menu switches delete mode; Save stores the choice.
    /// </summary>
    public class SelectDayProgramView : BaseContentsView<SelectDayProgramViewModel>
    {
        public SelectDayProgramView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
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
                                HasBackButton = true,
                                HasMenuButton = true,
                                BackCommand = ViewModel.CloseCommand
                            },
                            new HeaderControl
                            {
                                Title = Strings.LabelMyPrograms,
                                HasAdd = true,
                                HasMenu = true,
                                AddCommand = ViewModel.AddDayProgramCommand,
                                MenuCommand = ViewModel.EnableDeleteProgramCommand
                            },
                            new ListViewEx
                            {
                                HeightRequest = 500,
                                ItemsSource = ViewModel.DayPrograms,
                                ItemTemplate = new DataTemplate(typeof(DayProgramCell)),
                                ItemSelectedCommand = ViewModel.ProgramSelectedCommand,
                                SeparatorVisibility = SeparatorVisibility.None,
                                HasUnevenRows = true,
                            },
                            // Keeps the last rows clear of the buttons.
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

            // Save is enabled once a day program is selected.
            grid.Children.Add(new SubButton { Text = Strings.ButtonSave.ToUpper(), Command = ViewModel.SaveCommand }, 0, 0);
            grid.Children.Add(new SubButton { Text = Strings.ButtonCancel.ToUpper(), Command = ViewModel.CloseCommand }, 1, 0);

            return grid;
        }
    }
}
