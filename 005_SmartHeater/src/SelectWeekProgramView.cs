/*
 * Builds the list of the user's week programs with Save and Cancel buttons. A background sits
 * under a stack of toolbar, header, program list and a blank spacer, and a row of two buttons sits
 * at the bottom. The header's menu and add icons appear only while CanDeleteProgram and
 * CanAddProgram are true, and they run EnableDeleteProgramCommand and AddWeekProgramCommand. Each
 * row binds its selected state, its converted name and its edit and delete flags to its own
 * WeekProgramInfoModel. Tapping a row runs ProgramSelectedCommand.
 */
using NControl.Mvvm;
using Xamarin.Forms;

namespace SmartHeater
{
    public class SelectWeekProgramView : BaseContentsView<SelectWeekProgramViewModel>
    {
        public SelectWeekProgramView()
        {
            // The navigation bar is hidden, and the MiniToolbar supplies the back button instead.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
            // The stack ends with a BoxView as tall as a sub button, which keeps a blank strip the
            // same height as the button row. CreateSubButtons adds that row after the stack and
            // pins it to the bottom with VerticalOptions End.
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
                                // Back runs the same CloseCommand as the Cancel button, so both
                                // leave the screen the same way.
                                HasBackButton = true,
                                HasMenuButton = true,
                                BackCommand = ViewModel.CloseCommand
                            },
                            new HeaderControl
                            {
                                Title = Localization.Strings.LabelMyPrograms,
                                AddCommand = ViewModel.AddWeekProgramCommand,
                                MenuCommand = ViewModel.EnableDeleteProgramCommand
                            }.BindTo(HeaderControl.HasMenuProperty, NameOf(vm => vm.CanDeleteProgram))
                             .BindTo(HeaderControl.HasAddProperty, NameOf(vm => vm.CanAddProgram)),
                            new ListViewEx
                            {
                                HeightRequest = 500,
                                ItemsSource = ViewModel.Programs,
                                ItemTemplate = new DataTemplate(typeof(WeekProgramCell))
                                    .BindTo(SelectCell.IsSelectedProperty, PropertyNameHelper.GetPropertyName<WeekProgramInfoModel>(mn => mn.IsSelected))
                                    .BindTo(SelectCell.TextProperty, PropertyNameHelper.GetPropertyName<WeekProgramInfoModel>(mn => mn.Name), new WeekProgramNameConverter())
                                    .BindTo(SelectCell.IsEditableProperty, PropertyNameHelper.GetPropertyName<WeekProgramInfoModel>(mn => mn.CanEdit))
                                    .BindTo(SelectCell.IsDeletableProperty, PropertyNameHelper.GetPropertyName<WeekProgramInfoModel>(mn => mn.CanDelete)),
                                ItemSelectedCommand = ViewModel.ProgramSelectedCommand,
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

        /// <summary>
        /// Two columns of one star each split the width in half. At 360 wide, each button gets 180.
        /// </summary>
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
                    new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)}
                }
            };

            // The localized labels are upper-cased before they are shown.
            var saveButton = new SubButton
            {
                Text = Localization.Strings.ButtonSave.ToUpper(),
                Command = ViewModel.SaveCommand
            };

            var cancelButton = new SubButton
            {
                Text = Localization.Strings.ButtonCancel.ToUpper(),
                Command = ViewModel.CloseCommand
            };

            // Add takes the view, then the column, then the row, so Save sits in the left column
            // and Cancel in the right, both on row 0.
            grid.Children.Add(saveButton, 0, 0);
            grid.Children.Add(cancelButton, 1, 0);

            return grid;
        }
    }
}
