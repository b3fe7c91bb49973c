/*
 * Restyles the native Android control behind each CustomTimePicker. When the renderer first gets
 * both an element and a control, it removes the background, centres the text, sizes it to the
 * platform's micro label size and applies a fixed text colour.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using SmartHeater.Views.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomTimePicker), typeof(SmartHeater.Droid.DroidTimePickerRenderer))]
namespace SmartHeater.Droid
{
    public class DroidTimePickerRenderer : TimePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);
            // Runs only when no previous element was attached, so a renderer reused for another
            // element keeps its first styling.
            if (e.OldElement == null && Control != null)
            {

                Control.Background = null;
                Control.TextAlignment = Android.Views.TextAlignment.Center;
                Control.SetTextSize(ComplexUnitType.Dip, (float)Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
                // Each state row is paired with the colour at the same index; both take the same
                // blue, so disabling the picker leaves its text colour unchanged.
                int[][] states = new int[][]
                {
                new int[] { Android.Resource.Attribute.StateEnabled }, // enabled
                new int[] { -Android.Resource.Attribute.StateEnabled }, // disabled
                };

                int[] colors = new int[] 
                {
                    ColorConstants.BlueTextColor.ToAndroid(),  // color for enabled state
                    ColorConstants.BlueTextColor.ToAndroid(), // color for disabled state
                };

                ColorStateList myColorStateList = new ColorStateList(states, colors);
                Control.SetTextColor(myColorStateList);
            }
        }

    }
}
