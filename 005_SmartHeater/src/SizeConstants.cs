/*
 * Central table of layout sizes, paddings, spacings and font sizes in Xamarin.Forms layout units.
 * Several values are derived from fields declared above them. NotificationHeight is worked out for
 * the current platform on every read.
 */
namespace SmartHeater
{
	public static class SizeConstants
	{
		/// <summary>
		/// Evaluated on each read: 64 when running on iOS, 32 on any other platform.
		/// </summary>
		public static double NotificationHeight
        {
            get
            {
                var platform = Xamarin.Forms.Device.RuntimePlatform;
                if (platform == Xamarin.Forms.Device.iOS)
                    return 64;
                
                return 32;
            }   
        }

		public static readonly double DefaultPadding = 14;
		public static readonly double DayCellPadding = 10;

		public static readonly double DefaultSpacing = 6;
		public static readonly double DefaultSmallSpacing = 4;
		public static readonly double DefaultBigSpacing = 14;

		public static readonly double DefaultBorderSize = 1;

		public static readonly double BigBorderSize = 2;

		public static readonly double WizardSpacing = 45;
		public static readonly double WizardPadding = 45;

		/// <summary>
		/// The float literal widens to double exactly, so ToolbarLogoHeight below is 20 × 0.8 = 16.
		/// </summary>
		public static readonly double ToolbarHeight = 20.0f;
		public static readonly double ToolbarWithoutMarginHeight = 48;
		public static readonly double ToolbarLogoHeight = ToolbarHeight * 0.8;
        public static readonly double DayCellHeight = 10;

	    public static readonly double GettingStartedIconSize = 150;
	    
		/// <summary>
		/// Static initializers run in textual order, so DefaultPadding must stay declared above
		/// this line; here 14 / 2 gives 7. If DefaultPadding were moved below, this field would
		/// read 0.
		/// </summary>
		public static readonly double BoxPadding = DefaultPadding / 2.0f;

		/// <summary>
		/// These two are not readonly, so they can be changed at run time, and later readers see
		/// the new value.
		/// </summary>
		public static double HeaderHeight = 30;
        public static double SubButtonHeight = 80;

		/// <summary>
		/// With BoxPadding at 7 this is 38, and HeaterDetailsHeight is three times that, 114.
		/// </summary>
		public static readonly double HouseBoxHeight = 45 - BoxPadding;
		public static readonly double HeaterDetailsHeight = 3 * HouseBoxHeight;
		public static readonly double MediumButtonHeight = 30;
		public static readonly double SmallButtonHeight = 20;
		public static readonly double ZoneBoxHeight = 95;
		public static readonly double SubMenuHeight = 30;

		/// <summary>
		/// 260 minus BoxPadding 7 gives 253.
		/// </summary>
		public static readonly double HouseBoxWidth = 260 - BoxPadding;
		public static readonly double HouseTitleSize = 32;
		public static readonly double CardPageTitleSize = 22;

		public static readonly double LogoHeight = 42;
		public static readonly double SmallLogoHeight = 32;

		public static readonly double IconButtonHeight = 40;
		public static readonly double IconButtonWidth = 40;

        public static readonly double IconFontSize = 30;
        public static readonly double IconSizeMedium = 22;
		public static readonly double IconSize = 32;
		public static readonly double SmallIconSize = 25;

		public static readonly double TemperatureSelectorSizeBig = 150;
		public static readonly double TemperatureFontSize = 32;
		public static readonly double TemperatureFontSizeBig = 52;
		public static readonly double TemperatureFontSizeExtreme = 72;
		public static readonly double TemperatureFontSizeSmall = 24;

        public static readonly int HeaterListItemHeight = 35;
    }
}
