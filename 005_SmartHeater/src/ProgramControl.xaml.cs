/*
 * Toolbar-style grid showing a program switch and a RoomInfoControl on one side, and a
 * last-updated label above an edit button on the other. Bindable properties push their values into
 * these child views through change callbacks and property setters. When the user turns the switch
 * on, the control sets itself to ON_GREEN. It then either publishes a message to send the place's
 * current week program or, if the place has no program id, runs the edit command.
 * ProgramButtonState decides whether the switch shows on and whether the user may still touch it.
 */
using System;
using NControl.Mvvm;
using SmartHeater.Controls.SpecificControls;
using SmartHeater.Localization;
using Xamarin.Forms;

namespace SmartHeater
{
	public class ProgramControl : Grid
	{
		/// <summary>
		/// The change callback writes only into the label; the LastUpdatedText setter never calls
		/// SetValue, so the getter returns the label text.
		/// </summary>
		public static BindableProperty LastUpdatedTextProperty =
			BindableProperty.Create(
				"LastUpdatedText",
				typeof(string),
				typeof(ProgramControl),
				"",
				BindingMode.Default,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).LastUpdatedText = (string)newValue;
				});

		/// <summary>
		/// The default OFF_GRAY matches the switch's initial look (off, enabled, full opacity) even
		/// though the callback does not run for a default.
		/// </summary>
		public static BindableProperty ProgramButtonStateProperty =
			BindableProperty.Create(
				"ProgramButtonState",
				typeof(ButtonState),
				typeof(ProgramControl),
				ButtonState.OFF_GRAY,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).ProgramButtonState = (ButtonState)newValue;
				});

		public static BindableProperty EditProgramButtonIsVisibleProperty =
			BindableProperty.Create(
				"EditProgramButtonIsVisible",
				typeof(bool),
				typeof(ProgramControl),
				true,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).EditProgramButtonIsVisible = (bool)newValue;
				});

		public static BindableProperty ProgramSwitchIsVisibleProperty =
			BindableProperty.Create(
				"ProgramSwitchIsVisible",
				typeof(bool),
				typeof(ProgramControl),
				true,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).ProgramSwitchIsVisible = (bool)newValue;
				});

		public static BindableProperty LastUpdateLabelIsVisibleProperty =
			BindableProperty.Create(
				"LastUpdateLabelIsVisible",
				typeof(bool),
				typeof(ProgramControl),
				true,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).LastUpdateLabelIsVisible = (bool)newValue;
				});

		public static BindableProperty WeekProgramNameProperty =
			BindableProperty.Create(
				"WeekProgramName",
				typeof(string),
				typeof(ProgramControl),
				string.Empty,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).WeekProgramName = (string)newValue;
				});

		public static BindableProperty StatusStringProperty =
			BindableProperty.Create(
				"StatusString",
				typeof(string),
				typeof(ProgramControl),
				string.Empty,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).StatusString = (string)newValue;
				});

		public static BindableProperty PlaceProperty =
			BindableProperty.Create(
				"Place",
				typeof(BaseInfoModel),
				typeof(ProgramControl),
				null,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).Place = (BaseInfoModel)newValue;
				});

		public static BindableProperty EditCommandProperty =
			BindableProperty.Create(
				"EditCommand",
				typeof(IAsyncCommand),
				typeof(ProgramControl),
				null,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((ProgramControl)bindable).EditCommand = (IAsyncCommand)newValue;
				});

		/// <summary>
		/// Child views that the bindable properties write into; each is created once in the
		/// constructor.
		/// </summary>
		private readonly Switch _programSwitch;
		private readonly AppButtonSmall _editButton;
		private readonly RoomInfoControl _info;
		private readonly AppLabelSmall _lastUpdatedLabel;

		public ProgramControl()
		{
			BackgroundColor = ColorConstants.MiniToolbarColor;
			Padding = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DefaultPadding / 2);
			MinimumHeightRequest = 80;

			_programSwitch = new Switch { HeightRequest = 60, IsVisible = true, Opacity = 1 };
			// This handler catches user flips; the ProgramButtonState setter detaches it while it
			// sets IsToggled from code.
			_programSwitch.Toggled += HandleSwitchToggledByUser;
			_editButton = new AppButtonSmall
			{
				Text = Strings.ButtonEdit.ToUpper(),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};

			_info = new RoomInfoControl();

			var infoStack = new HorizontalStackLayout
			{
				Padding = 0,
				Children =
				{
					_programSwitch,
					_info
				}
			};

			_lastUpdatedLabel = new AppLabelSmall(
			)
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				VerticalTextAlignment = TextAlignment.End,
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = 0,
				FontAttributes = FontAttributes.Bold
			};

			var buttonStack = new VerticalStackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Padding = 0,
				Children =
				{
					_lastUpdatedLabel,
					_editButton
				}
			};

			var mainStack = new HorizontalStackLayout
			{
				Padding = 0,
				Spacing = 0,
				BackgroundColor = ColorConstants.MiniToolbarColor,
				Children =
				{
					infoStack,
					buttonStack
				}
			};

			Children.Add(mainStack);
		}

		public string LastUpdatedText
		{
			get
			{
				return _lastUpdatedLabel.Text;
			}
			set
			{
				_lastUpdatedLabel.Text = value;
			}
		}

		public ButtonState ProgramButtonState
		{
			get => (ButtonState)GetValue(ProgramButtonStateProperty);
			// SetValue raises the change callback, which re-enters this setter once with the same
			// value; the inner SetValue sees no change and the loop ends.
			set
			{
				SetValue(ProgramButtonStateProperty, value);
				// The handler is detached around the IsToggled write so a code-driven change to
				// ON_GREEN does not re-enter SwitchToggled and publish or edit again.
				_programSwitch.Toggled -= HandleSwitchToggledByUser;
				// Only ON_GREEN shows the switch on. OFF_YELLOW shows it off at 0.9 opacity, and
				// every other state at full opacity.
				_programSwitch.IsToggled = value == ButtonState.ON_GREEN;
				_programSwitch.Opacity = value == ButtonState.OFF_YELLOW ? 0.9 : 1;
				_programSwitch.Toggled += HandleSwitchToggledByUser;
				// The switch is enabled only while it is off (OFF_GRAY or OFF_YELLOW), so once
				// ON_GREEN the user cannot turn it off here. Any other state leaves it off and
				// disabled.
				_programSwitch.IsEnabled = value == ButtonState.OFF_GRAY || value == ButtonState.OFF_YELLOW;
			}
		}

		public bool EditProgramButtonIsVisible
		{
			get => (bool)GetValue(EditProgramButtonIsVisibleProperty);
			set
			{
				SetValue(EditProgramButtonIsVisibleProperty, value);
				_editButton.IsVisible = value;
			}
		}

		public bool ProgramSwitchIsVisible
		{
			get => (bool)GetValue(ProgramSwitchIsVisibleProperty);
			set
			{
				SetValue(ProgramSwitchIsVisibleProperty, value);
				_programSwitch.IsVisible = value;
			}
		}

		public bool LastUpdateLabelIsVisible
		{
			get => (bool)GetValue(LastUpdateLabelIsVisibleProperty);
			set
			{
				SetValue(LastUpdateLabelIsVisibleProperty, value);
				_lastUpdatedLabel.IsVisible = value;
			}
		}

		public string WeekProgramName
		{
			// Reads and writes the info control's program name directly. The setter never calls
			// SetValue, so the bindable store is not updated.
			get => _info.ProgramName;
			set
			{
				_info.ProgramName = value;
			}
		}

		public string StatusString
		{
			get => (string)GetValue(StatusStringProperty);
			set
			{
				SetValue(StatusStringProperty, value);
				_info.StatusText = value;
			}
		}

		/// <summary>
		/// The place whose program SwitchToggled sends. While it is null, turning the switch on
		/// only sets ON_GREEN.
		/// </summary>
		public BaseInfoModel Place
		{
			get => (BaseInfoModel)GetValue(PlaceProperty);
			set
			{
				SetValue(PlaceProperty, value);
			}
		}

		/// <summary>
		/// Stored and also handed to the edit button, so tapping Edit and an on toggle without a
		/// program id run the same command.
		/// </summary>
		public IAsyncCommand EditCommand
		{
			get => (IAsyncCommand)GetValue(EditCommandProperty);
			set
			{
				SetValue(EditCommandProperty, value);
				_editButton.Command = value;
			}
		}

		/// <summary>
		/// Only an on toggle acts and an off toggle is ignored. Toggles set by ProgramButtonState
		/// never reach this handler because it is detached then.
		/// </summary>
		private async void HandleSwitchToggledByUser(object sender, ToggledEventArgs e)
		{
			if (e.Value)
			{
				SwitchToggled();
			}
		}

		/// <summary>
		/// ON_GREEN is set first, which also disables the switch. The program id then decides the
		/// action: a non-null, non-empty CurrentWeekProgramId publishes
		/// SendProgramToGroupInvokedMessage for the place. For example, an id of "" or null runs
		/// EditCommand instead.
		/// </summary>
		private void SwitchToggled()
		{
			ProgramButtonState = ButtonState.ON_GREEN;
			if (Place != null)
			{
				if (Place.CurrentWeekProgramId != null && !Place.CurrentWeekProgramId.Equals(""))
				{
					// Trigger sending current program
					MvvmApp.Current.MessageHub.Publish(new SendProgramToGroupInvokedMessage(Place));
				}
				else
				{
					// EditCommand is called without a null check, so it must be set whenever Place
					// may lack a program id. The control itself is passed as the parameter.
					EditCommand.Execute(this);
				}
			}
		}
	}
}
