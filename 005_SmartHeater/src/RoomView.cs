/*
 * Builds the screen for one room, bound to a RoomViewModel whose CurrentRoom supplies the name,
 * average and target temperature, agreed mode and week program. A toolbar, header, on/off row and
 * temperature selector sit above a scrolling area with the program row, frost-safe and child-proof
 * switches and the heater list. An add-heater button sits at the bottom and a slide-in
 * notification at the top. Taps go to view-model commands, while values come back through
 * bindings, several passed through converters such as upper-casing the room name.
 */
using NControl.Mvvm;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
	public class RoomView : BaseContentsView<RoomViewModel>
	{
		public RoomView()
		{
			// Hides the platform navigation bar; the MiniToolbar's back button, wired to
			// CloseCommand, takes its place.
			NavigationPage.SetHasNavigationBar (this, false);
		}

		/// <summary>
		/// Commands and the Heaters collection are assigned straight from ViewModel here, so they
		/// are read once at build time; only the BindTo targets follow later property changes.
		/// </summary>
		protected override View CreateContents ()
		{
			// Later children draw above earlier ones, so the background goes first and the
			// notification overlay last.
			var grid = new AppMainGrid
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
								// Back runs the view model's CloseCommand.
								HasBackButton = true,
								HasMenuButton = true,
								BackCommand = ViewModel.CloseCommand
							},
							new HeaderControl
							{
								HasMenu = true,
								MenuCommand = ViewModel.EditRoomCommand
							}.BindTo(HeaderControl.TitleProperty, this.NameOf((RoomViewModel vm) => vm.CurrentRoom.Name), new ToUpperConverter()),
							new RoomPropertyControl
							{
								SwitchToggledCommand = ViewModel.TurnOffOnCommand,
								OnText = Strings.LabelTurnOffHeaters.ToUpper()
							}.BindTo(RoomPropertyControl.TemperatureProperty, this.NameOf((RoomViewModel vm) => vm.CurrentRoom.AverageTemperature))
							.BindTo(RoomPropertyControl.IsOffProperty, this.NameOf((RoomViewModel vm) => vm.CurrentRoom.AgreedMode), new IsOffConverter()),
							new TemperatureSelector
							{
								MinimumWidthRequest = SizeConstants.TemperatureSelectorSizeBig,
								HeightRequest = SizeConstants.TemperatureSelectorSizeBig,
								IsTransparent = false,
								FontSize = SizeConstants.TemperatureFontSizeExtreme,
								TargetChanged = ViewModel.SetTargetTemperatureCommandAsync
							}.BindTo(TemperatureSelector.TargetTemperatureProperty, this.NameOf((RoomViewModel vm) => vm.CurrentRoom.TargetTemperature)),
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
											// Editing the week program goes through an async
											// command. The row receives the whole CurrentRoom as
											// Place, and its status text and button state come
											// from AgreedMode and ProgramButtonState. In the
											// heater list below, IsBusy drives the refresh spinner
											// and, negated, turns off pull-to-refresh, so no
											// second refresh can start while one runs.
											EditCommand = ViewModel.EditWeekProgramCommandAsync
										}.BindTo(ProgramControl.WeekProgramNameProperty, this.NameOf((RoomViewModel vm) => vm.CurrentRoom.CurrentWeekProgramName), new WeekProgramNameConverter())
										.BindTo(ProgramControl.PlaceProperty, this.NameOf((RoomViewModel vm) => vm.CurrentRoom))
										.BindTo(ProgramControl.StatusStringProperty, this.NameOf((RoomViewModel vm) => vm.CurrentRoom.AgreedMode), new HeaterModeConverter())
										.BindTo(ProgramControl.ProgramButtonStateProperty, this.NameOf((RoomViewModel vm) => vm.ProgramButtonState)),
										new HeaterFunctionControl
										{
											Name = Strings.LabelFrostSafe,
											IconResource = "FrostIcon",
											SwitchToggledCommand = ViewModel.FrostSafeChangedCommand
										}.BindTo(HeaterFunctionControl.IsOnProperty, this.NameOf((RoomViewModel vm) => vm.AllFrostMode)),
										new HeaterFunctionControl
										{
											Name = Strings.LabelChildProof,
											IconResource = "ChildLockIcon",
											SwitchToggledCommand = ViewModel.ChildProofChangedCommand
										}.BindTo(HeaterFunctionControl.IsOnProperty, this.NameOf((RoomViewModel vm) =>vm.AllChildLock)),
										new ListViewEx
										{
											VerticalOptions = LayoutOptions.Start,
											ItemsSource = ViewModel.Heaters,
											ItemTemplate = new DataTemplate (typeof(SmallHeaterCell)),
											SeparatorVisibility =  SeparatorVisibility.None,
											IsPullToRefreshEnabled = true,
											HasUnevenRows = true,
											RefreshCommand = ViewModel.RefreshCommand,
										}.BindTo(VisualElement.HeightRequestProperty, this.NameOf((RoomViewModel vm) => vm.ListViewHeight))
										 .BindTo(ListView.IsRefreshingProperty, this.NameOf((RoomViewModel vm) => vm.IsBusy))
										 .BindTo(ListView.IsPullToRefreshEnabledProperty, this.NameOf((RoomViewModel vm) => vm.IsBusy), new BoolNegateConverter())
									}
								}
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
								// The label is upper-cased once from the localized string. Its
								// grid is SubButtonHeight tall and aligned to the bottom edge.
								Text = Strings.ButtonAddHeater.ToUpper(),
								Command = ViewModel.AddHeaterCommand,
								IconName = "PlussIcon",
							}
						}
					},
					new SlideInOverlay
					{
						HeightRequest = SizeConstants.NotificationHeight,
						Content = new SpinnerLabel
						{
							IsRunning = true
						}.BindTo(SpinnerLabel.TextProperty, this.NameOf((RoomViewModel vm) => vm.NotificationText)),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Start,
						Direction = SlideInDirection.Bottom
					}.BindTo(SlideInOverlay.IsShowingProperty, this.NameOf((RoomViewModel vm) => vm.IsNotificationVisible))
				}
			};

			// The overlay slides in while IsNotificationVisible is true, showing NotificationText
			// beside a spinner that is always running.
			return grid;
		}
	}
}
