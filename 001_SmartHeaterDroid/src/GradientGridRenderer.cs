[assembly: Xamarin.Forms.ExportRenderer(typeof(SmartHeater.Controls.GradientGrid), typeof(SmartHeater.Droid.GradientGridRenderer))]
namespace SmartHeater.Droid
{
    using System;

    using Android.Graphics;

    using SmartHeater.Controls;

    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;

    /// <summary>
    /// Defines the <see cref="GradientGridRenderer" />.
    /// </summary>
    public class GradientGridRenderer : VisualElementRenderer<GradientGrid>
    {
        /// <summary>
        /// Gets or sets the StartColor.
        /// </summary>
        Xamarin.Forms.Color StartColor { get; set; }

        /// <summary>
        /// Gets or sets the EndColor.
        /// </summary>
        Xamarin.Forms.Color EndColor { get; set; }

        /// <summary>
        /// The DispatchDraw.
        /// </summary>
        /// <param name="canvas">The canvas<see cref="Canvas"/>.</param>
        protected override void DispatchDraw(Canvas canvas)
        {
            // One end coordinate is zeroed so the gradient runs along a single axis. For LeftRight
            // it runs from (0,0) to (Width,0), otherwise from (0,0) to (0,Height). For example, a
            // 300x600 view with LeftRight gets (0,0)-(300,0).
            var height = Height;
            var width = Width;
            if (Element.Orientation == GradientOrientation.LeftRight)
                height = 0;
            else
                width = 0;
            // Mirror only affects points past the end of the gradient line, which here spans a
            // full side of the view.
            LinearGradient gradient = new LinearGradient(0, 0, width, height, StartColor.ToAndroid(), EndColor.ToAndroid(), Shader.TileMode.Mirror);
            Paint paint = new Paint
            {
                Dither = true
            };
            paint.SetShader(gradient);
            // The gradient fills the whole canvas before the base draws the children, so the
            // children stay on top.
            canvas.DrawPaint(paint);
            base.DispatchDraw(canvas);
        }

        /// <summary>
        /// The OnElementChanged.
        /// </summary>
        /// <param name="e">The e<see cref="ElementChangedEventArgs{GradientGrid}"/>.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<GradientGrid> e)
        {
            base.OnElementChanged(e);
            // Colours are copied only when an element is first attached; later changes arrive
            // through OnElementPropertyChanged.
            if (e.OldElement != null || Element == null) return;
            try
            {
                // Any exception here is swallowed, leaving the colours unset.
                var element = e?.NewElement;
                StartColor = element.StartColor;
                EndColor = element.EndColor;
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The OnElementPropertyChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="System.ComponentModel.PropertyChangedEventArgs"/>.</param>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Matched by string literal, so renaming these GradientGrid properties silently stops
            // the updates; Invalidate forces a redraw with the new colour.
            if (e.PropertyName == "StartColor")
            {
                StartColor = Element.StartColor;
                Invalidate();
            }
            else if (e.PropertyName == "EndColor")
            {
                EndColor = Element.EndColor;
                Invalidate();
            }
        }
    }
}
