/*
 * Defines reusable spacer, border and stack layout types that preset sizes and colors from
 * SizeConstants and ColorConstants. Each type sets its values in its constructor. Because base
 * constructors run first, a derived type replaces any value its base also sets. A caller's object
 * initializer runs after both and can replace them again, as the views do.
 */
using Xamarin.Forms;

namespace SmartHeater
{
    public class HorizontalSeparator : Separator
    {
        public HorizontalSeparator ()
        {
            HeightRequest = SizeConstants.DefaultSpacing;
        }
    }

    /// <summary>
    /// The base constructor first sets DefaultSpacing, then this constructor replaces it with
    /// DefaultSmallSpacing.
    /// </summary>
    public class HorizontalSeparatorSmall : HorizontalSeparator
    {
        public HorizontalSeparatorSmall ()
        {
            HeightRequest = SizeConstants.DefaultSmallSpacing;
        }
    }

    public class HorizontalStackLayout : StackLayout
    {
        public HorizontalStackLayout ()
        {
            Padding = SizeConstants.DefaultPadding;
            Spacing = SizeConstants.DefaultSpacing;

            Orientation = StackOrientation.Horizontal;
        }
    }

    /// <summary>
    /// The two-argument Thickness sets the left and right edges to the first value and the top and
    /// bottom to the second. With a DefaultPadding of 8, that gives 16 on the sides and 8 above and
    /// below, replacing the uniform padding set by HorizontalStackLayout.
    /// </summary>
    public class HorizontalStackLayoutWithPadding : HorizontalStackLayout
    {
        public HorizontalStackLayoutWithPadding ()
        {
            Padding = new Thickness (SizeConstants.DefaultPadding * 2, SizeConstants.DefaultPadding);
        }
    }

    /// <summary>
    /// This type adds no members and is abstract, so it is only a shared base for the spacer and
    /// border types.
    /// </summary>
    public abstract class Separator : BoxView
    {

    }

    public class VerticalSeparator : Separator
    {
        public VerticalSeparator ()
        {
            WidthRequest = SizeConstants.DefaultSpacing;
        }
    }

    /// <summary>
    /// This type derives directly from Separator, not from VerticalSeparator, so only WidthRequest
    /// is set.
    /// </summary>
    public class VerticalSeparatorSmall : Separator
    {
        public VerticalSeparatorSmall ()
        {
            WidthRequest = SizeConstants.DefaultSmallSpacing;
        }
    }

    /// <summary>
    /// Sets a colored bar DefaultBorderSize tall that stretches across the available width.
    /// </summary>
    public class VerticalBorder : Separator
    {
        public VerticalBorder ()
        {
            HeightRequest = SizeConstants.DefaultBorderSize;
            BackgroundColor = ColorConstants.BorderColor;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }

    public class VerticalStackLayout : StackLayout
    {
        public VerticalStackLayout ()
        {
            Padding = 0;
            Spacing = SizeConstants.DefaultSpacing;

            Orientation = StackOrientation.Vertical;
        }
    }

    public class VerticalStackLayoutWithPadding : VerticalStackLayout
    {
        public VerticalStackLayoutWithPadding ()
        {
            // Passing the same value for both arguments gives DefaultPadding on all four sides.
            Padding = new Thickness (SizeConstants.DefaultPadding, SizeConstants.DefaultPadding);
        }
    }

    public class VerticalWizardStackLayout : VerticalStackLayout
    {
        /// <summary>
        /// The base constructor runs first, so these values replace its spacing and its zero
        /// padding.
        /// </summary>
        public VerticalWizardStackLayout()
        {
            VerticalOptions = LayoutOptions.Center;
            Spacing = SizeConstants.WizardSpacing;
            Padding = SizeConstants.WizardPadding;
        }
    }
}
