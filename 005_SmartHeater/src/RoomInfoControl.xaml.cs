/*
 * Vertical stack showing, top to bottom, a row of child-lock and frost icons, a fixed upper-case
 * program caption, the program name and a status line. Bindable properties copy each new value
 * into the matching label or icon visibility, and the getters read back from those views. Both
 * icons start hidden and appear only when ShowChildSafe or ShowFrost is set to true.
 */
using System;
using SmartHeater.Localization;
using SmartHeater.Services;
using Xamarin.Forms;

namespace SmartHeater
{
	public class RoomInfoControl : VerticalStackLayout
	{
		private readonly AppLabelLarge programNameLabel;
		private readonly AppLabel statesLabel;

		private readonly AppIcon childSafeIcon;
		private readonly AppIcon frostProtectIcon;

		/// <summary>
		/// One-way binding, unlike the other properties here. The callback writes the name into the
		/// large label.
		/// </summary>
		public static BindableProperty ProgramNameProperty =
			BindableProperty.Create(
				"ProgramName",
				typeof(string),
				typeof(RoomInfoControl),
				string.Empty,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) => {
					((RoomInfoControl)bindable).ProgramName = (string)newValue;
				});

        public static BindableProperty StatusTextProperty =
            BindableProperty.Create(
                "StatusText",
                typeof(string),
                typeof(RoomInfoControl),
                string.Empty,
                BindingMode.Default,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ((RoomInfoControl)bindable).StatusText = (string)newValue;
                });

        public static BindableProperty ShowFrostProperty =
            BindableProperty.Create(
                "ShowFrost",
                typeof(bool),
                typeof(RoomInfoControl),
                false,
                BindingMode.Default,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ((RoomInfoControl)bindable).ShowFrost = (bool)newValue;
                });

        public static BindableProperty ShowChildSafeProperty =
            BindableProperty.Create(
                "ShowChildSafe",
                typeof(bool),
                typeof(RoomInfoControl),
                false,
                BindingMode.Default,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ((RoomInfoControl)bindable).ShowChildSafe = (bool)newValue;
                });

        public RoomInfoControl()
		{
			HorizontalOptions = LayoutOptions.Start;
			VerticalOptions = LayoutOptions.End;
			Spacing = 0;
			// The caption text is fixed at construction from the localized string and upper-cased
			// with the current culture, so it does not follow later bindings.
			var programLabel = new AppLabel
			{
				HorizontalTextAlignment = TextAlignment.Start,
				Text = Strings.LabelProgram.ToUpper(),
				TextColor = ColorConstants.BlueTextColor
			};
			programNameLabel = new AppLabelLarge
			{
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = ColorConstants.BlueTextColor
			};
			statesLabel = new AppLabel
			{
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = ColorConstants.BlueTextColor
			};

			// The icons load their SVGs by resource name through ResourceLoader. They begin hidden
			// to match the false defaults of ShowChildSafe and ShowFrost, whose callbacks do not
			// run for defaults.
			childSafeIcon = new AppIcon { HeightRequest = SizeConstants.SmallIconSize, SvgResource = ResourceLoader.GetResourcePath("ChildLockIcon", "svg"), IsVisible = false };
			frostProtectIcon = new AppIcon { HeightRequest = SizeConstants.SmallIconSize, SvgResource = ResourceLoader.GetResourcePath("FrostIcon", "svg"), IsVisible = false };

			// The child-lock icon is added before the frost icon, so when both are shown it
			// appears first in the row.
			var iconsStack = new HorizontalStackLayout
			{
				Padding = 0,
				Margin = 0,
				HorizontalOptions = LayoutOptions.Start,
				Children =
				{
					childSafeIcon, frostProtectIcon
				}
			};

			// The order of these adds sets the vertical order: icons, caption, program name,
			// status.
			Children.Add(iconsStack);
			Children.Add(programLabel);
			Children.Add(programNameLabel);
			Children.Add(statesLabel);
		}

		public string ProgramName
		{
			get
			{
				return programNameLabel.Text;
			}
			set
			{
				programNameLabel.Text = value;
			}
		}

		/// <summary>
		/// Writes straight into the status label; ProgramControl's StatusString setter feeds this
		/// property.
		/// </summary>
		public string StatusText
		{
			get => statesLabel.Text;
			set
			{
				statesLabel.Text = value;
			}
		}

		/// <summary>
		/// The getter reads the icon's visibility rather than the bindable store.
		/// </summary>
		public bool ShowFrost
		{
			get => frostProtectIcon.IsVisible;
			set => frostProtectIcon.IsVisible = value;
		}

		public bool ShowChildSafe
		{
			get => childSafeIcon.IsVisible;
			set => childSafeIcon.IsVisible = value;
		}

	}
}
