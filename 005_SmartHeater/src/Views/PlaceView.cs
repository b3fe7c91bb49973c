/*
 * Builds the screen of one place over PlaceViewModel. The header title and the program control
 * follow the view model's Place through bindings, some with converters, while the
 * rooms-and-heaters collection and the commands are read once when CreateContents runs. The
 * add-room button lies in its own bottom-aligned grid outside the vertical stack. The stack ends
 * in a spacer of the same height, so the list's last rows can sit above the button. The
 * notification overlay comes last and is drawn above both.
 */
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// A place's screen: its name (the menu edits the place), its week program (the switch sends
    /// it to the rooms, the edit button chooses another), its rooms and heaters (tap to open,
    /// pull to refresh), the add-room button and the notification band.
    /// </summary>
    public class PlaceView : BaseContentsView<PlaceViewModel>
    {
        public PlaceView()
        {
            // MiniToolbar supplies the back and menu buttons.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Reads ViewModel while building, so it must be set first. ItemsSource is assigned, not
        /// bound, so a new RoomsAndHeaters collection object assigned later leaves the list on the
        /// old one.
        /// </summary>
        protected override View CreateContents()
        {
            // The program control takes four bindings. The week program name passes through
            // WeekProgramNameConverter and AgreedMode through HeaterModeConverter, while Place and
            // ProgramButtonState are passed unchanged. The title's binding path runs through
            // vm.Place.Name, so a changed Place or a changed Name both reach it when notified. The
            // list's template selector picks a template for each item, because rooms and heaters
            // share one list.
            return new AppMainGrid
            {
                Children =
                {
                    new AppBackground(),
                    new VerticalStackLayout
                    {
                        Padding = 0,
                        Spacing = 0,
                        Children =
                        {
                            new MiniToolbar
                            {
                                // The back button runs the view model's CloseCommand, so leaving
                                // this screen goes through the view model.
                                HasBackButton = true,
                                HasMenuButton = true,
                                BackCommand = ViewModel.CloseCommand
                            },
                            new HeaderControl
                            {
                                HasMenu = true,
                                MenuCommand = ViewModel.EditPlaceCommand
                            }.BindTo(HeaderControl.TitleProperty, NameOf(vm => vm.Place.Name), new ToUpperConverter()),
                            new ProgramControl
                            {
                                EditCommand = ViewModel.SelectProgramCommand,
                                LastUpdateLabelIsVisible = false
                            }.BindTo(ProgramControl.WeekProgramNameProperty, NameOf(vm => vm.Place.CurrentWeekProgramName), new WeekProgramNameConverter())
                            .BindTo(ProgramControl.PlaceProperty, NameOf(vm => vm.Place))
                            .BindTo(ProgramControl.StatusStringProperty, NameOf(vm => vm.Place.AgreedMode), new HeaterModeConverter())
                            .BindTo(ProgramControl.ProgramButtonStateProperty, NameOf(vm => vm.ProgramButtonState)),
                            new ListViewEx
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                ItemsSource = ViewModel.RoomsAndHeaters,
                                ItemTemplate = new RoomOrHeaterTemplateSelector(),
                                ItemSelectedCommand = ViewModel.SelectRoomOrHeaterCommand,
                                SeparatorVisibility = SeparatorVisibility.None,
                                HasUnevenRows = true,
                                IsPullToRefreshEnabled = true,
                                RefreshCommand = ViewModel.RefreshCommand,
                            }.BindTo(ListView.IsRefreshingProperty, NameOf(vm => vm.IsBusy)),
                            // Keeps the last rows clear of the add-room button.
                            new BoxView
                            {
                                HeightRequest = SizeConstants.SubButtonHeight
                            }
                        }
                    },
                    new Grid
                    {
                        HeightRequest = SizeConstants.SubButtonHeight,
                        VerticalOptions = LayoutOptions.End,
                        Children =
                        {
                            new SubButton
                            {
                                // ToUpper uses the current culture, so the label is upper-cased by
                                // the rules of the device language. The icon is given by resource
                                // name.
                                Text = Strings.LabelAddRoom.ToUpper(),
                                Command = ViewModel.AddRoomCommand,
                                IconName = "PlussIcon"
                            }
                        }
                    },
                    new SlideInOverlay
                    {
                        HeightRequest = SizeConstants.NotificationHeight,
                        Content = new SpinnerLabel
                        {
                            IsRunning = true
                        }.BindTo(SpinnerLabel.TextProperty, NameOf(vm => vm.NotificationText)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        Direction = SlideInDirection.Bottom
                    }.BindTo(SlideInOverlay.IsShowingProperty, NameOf(vm => vm.IsNotificationVisible))
                }
            };
        }
    }
}
