/*
 * Tints the thumb and track of every Xamarin.Forms Switch. Colours are set when the renderer gets
 * a new element and again after any property change, so toggling recolours it. An unchecked switch
 * has a grey thumb at opacity 1 and an amber one otherwise, a checked switch has a green thumb,
 * and the track stays dark grey in both cases.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using SmartHeater.Droid.Renderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Switch = Xamarin.Forms.Switch;

[assembly: ExportRenderer(typeof(Switch), typeof(CustomSwitchRenderer))]
namespace SmartHeater.Droid.Renderers
{
    class CustomSwitchRenderer : SwitchRenderer
    {  
        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            
            if (e.NewElement == null)
                return;

            changeColor(e.NewElement.Opacity);
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Any property name triggers a recolour, not only a toggle; the sender is cast to
            // Switch.
            changeColor(((Switch)sender).Opacity);
        }
        /// <summary>
        /// Chnages the color of switch
        /// </summary>
        /// <param name="opacity"></param>
        private void changeColor(double opacity)
        {
            if (Control.Checked == false)
            {
                // Opacity is compared exactly with 1, so 0.99 already picks the amber thumb.
                Control.ThumbDrawable.SetColorFilter(opacity==1?new Color(140, 140, 140):new Color(244, 191, 66), PorterDuff.Mode.SrcAtop);
                Control.TrackDrawable.SetColorFilter(new Color(100, 100, 100), PorterDuff.Mode.SrcAtop);
            }
            else if (Control.Checked == true)
            {
                Control.ThumbDrawable.SetColorFilter(new Color(0, 102, 0), PorterDuff.Mode.SrcAtop);
                Control.TrackDrawable.SetColorFilter(new Color(100, 100, 100), PorterDuff.Mode.SrcAtop);
            }
               
        }
    }
}
