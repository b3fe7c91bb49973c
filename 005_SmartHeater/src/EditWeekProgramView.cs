/*
 * Builds the screen for editing one week program. A background sits under a vertical stack that
 * holds three parts: a toolbar whose back button runs the view model's close command, a header
 * whose title is the program name passed through WeekProgramNameConverter, and a list with one row
 * per day. The list shows the view model's WeekDays collection through WeekDayCell, and tapping a
 * row hands its DayModel to WeekDaySelectedCommand.
 */
using NControl.Controls;
using NControl.Mvvm;
using Xamarin.Forms;

namespace SmartHeater
{
    public class EditWeekProgramView : BaseContentsView<EditWeekProgramViewModel>
    {
        public EditWeekProgramView()
        {
            // The platform navigation bar is hidden, and the MiniToolbar below supplies the back
            // button in its place.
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
                                HasMenu = false
                            }.BindTo(HeaderControl.TitleProperty,NameOf(vm => vm.Program.Name),new WeekProgramNameConverter()),
                            new ListViewEx
                            {
                                HeightRequest = 500,
                                ItemsSource = ViewModel.WeekDays,
                                ItemTemplate = new DataTemplate(typeof(WeekDayCell)),
                                ItemSelectedCommand = ViewModel.WeekDaySelectedCommand,
                                SeparatorVisibility =  SeparatorVisibility.None,
                                HasUnevenRows = true,
                            }
                        }
                    }
                }
            };
        }
    }
}
