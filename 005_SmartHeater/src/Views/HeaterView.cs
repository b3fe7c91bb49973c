/*
 * Builds the heater screen as layers in an AppMainGrid. The layers are the background; a stack
 * holding the toolbar, the uppercased name header, the current temperature with an off switch, a
 * large target-temperature selector and a scrolling program section; and a notification band on
 * top. Values come from bindings to the view model's Heater and to its own properties, and the
 * actions are view-model commands. Both controls in the program section are bound to
 * CanSetWeekProgram, so they appear or hide together.
 */
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// A heater's screen: its name (the menu opens the heater's edit screen), its temperature
    /// and off switch, the target temperature (drag to set), its week program (the switch sends
    /// it, the edit button chooses another; shown for a heater outside a room) and the
    /// notification band.
    /// </summary>
    public class HeaterView : BaseContentsView<HeaterViewModel>
    {
        public HeaterView()
        {
            // MiniToolbar supplies the back and menu buttons.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override View CreateContents()
        {
            // The off switch shows IsOff, derived from HeaterMode through IsOffConverter, and runs
            // TurnOffOnCommand; the selector reports a new target through
            // SetTargetTemperatureCommandAsync. The band slides in from the bottom while
            // IsNotificationVisible is true and shows NotificationText beside a spinner that keeps
            // running.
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
                                // Back runs CloseCommand; the header's menu button runs
                                // ShowMiniMenu.
                                HasBackButton = true,
                                HasMenuButton = true,
                                BackCommand = ViewModel.CloseCommand
                            },
                            new HeaderControl
                            {
                                HasMenu = true,
                                MenuCommand = ViewModel.ShowMiniMenu
                            }.BindTo(HeaderControl.TitleProperty, NameOf(vm => vm.Heater.Name), new ToUpperConverter()),
                            new RoomPropertyControl
                            {
                                SwitchToggledCommand = ViewModel.TurnOffOnCommand,
                                OnText = Strings.LabelTurnOffHeaters.ToUpper()
                            }.BindTo(RoomPropertyControl.TemperatureProperty, NameOf(vm => vm.Heater.CurrentTemperature))
                            .BindTo(RoomPropertyControl.IsOffProperty, NameOf(vm => vm.Heater.HeaterMode), new IsOffConverter()),
                            new TemperatureSelector
                            {
                                MinimumWidthRequest = SizeConstants.TemperatureSelectorSizeBig,
                                HeightRequest = SizeConstants.TemperatureSelectorSizeBig,
                                IsTransparent = false,
                                FontSize = SizeConstants.TemperatureFontSizeExtreme,
                                TargetChanged = ViewModel.SetTargetTemperatureCommandAsync
                            }.BindTo(TemperatureSelector.TargetTemperatureProperty, NameOf(vm => vm.Heater.TargetTemperature)),
                            new ScrollView
                            {
                                Content = new VerticalStackLayout
                                {
                                    Padding = 0,
                                    Spacing = 0,
                                    Children =
                                    {
                                        new ProgramControl
                                        {
                                            // The program row shows the week program's name and a
                                            // status text made from HeaterMode; its own switch and
                                            // update label are hidden. The separate program switch
                                            // passes its state as a string to Convert.ToBoolean:
                                            // True or False, in any letter case, sets
                                            // WeekProgramActive, and a null value sets false.
                                            EditCommand = ViewModel.EditWeekProgramCommandAsync,
                                            // The program is sent through WeekProgramActive below.
                                            ProgramSwitchIsVisible = false,
                                            LastUpdateLabelIsVisible = false
                                        }.BindTo(ProgramControl.WeekProgramNameProperty, NameOf(vm => vm.Heater.CurrentWeekProgramName), new WeekProgramNameConverter())
                                        .BindTo(ProgramControl.StatusStringProperty, NameOf(vm => vm.Heater.HeaterMode), new HeaterModeConverter())
                                        .BindTo(IsVisibleProperty, NameOf(vm => vm.CanSetWeekProgram)),
                                        new HeaterFunctionControl
                                        {
                                            Name = Strings.LabelProgram,
                                            IconResource = "ProgramIcon",
                                            // Switching on sends the program (WeekProgramActive's setter).
                                            SwitchToggledCommand = new Command<string>(on => ViewModel.WeekProgramActive = System.Convert.ToBoolean(on))
                                        }.BindTo(HeaterFunctionControl.IsOnProperty, NameOf(vm => vm.WeekProgramActive))
                                        .BindTo(IsVisibleProperty, NameOf(vm => vm.CanSetWeekProgram))
                                    }
                                }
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
