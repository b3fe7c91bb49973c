// Stand-in of the Xamarin.Forms Android renderer bases and of the Android views, widgets and graphics types
// they use. Nothing draws pixels: a renderer's DispatchDraw gets a Canvas that records what is drawn, and
// colours and looks set on the widgets are written to the host's output.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static implicit operator int(Color color) => color.A << 24 | color.R << 16 | color.G << 8 | color.B;

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Shader
    {
        public enum TileMode { Clamp, Repeat, Mirror }
    }

    public class LinearGradient : Shader
    {
        readonly string _text;

        public LinearGradient(float x0, float y0, float x1, float y1, int color0, int color1, TileMode tile)
        {
            _text = $"linear gradient ({x0},{y0})-({x1},{y1}) #{color0:X8} to #{color1:X8} {tile}";
        }

        public override string ToString() => _text;
    }

    public class Paint
    {
        public bool Dither { get; set; }

        Shader _shader;

        public void SetShader(Shader shader) => _shader = shader;

        public override string ToString() => $"{_shader}{(Dither ? ", dither" : "")}";
    }

    /// <summary>Records what is drawn on it.</summary>
    public class Canvas
    {
        public List<string> Drawn { get; } = new List<string>();

        public void DrawPaint(Paint paint) => Drawn.Add("paint " + paint);
    }

    public static class PorterDuff
    {
        public enum Mode { SrcAtop, SrcIn, Multiply }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        readonly string _name;

        public Drawable(string name) { _name = name; }

        /// <summary>
        /// Writes the colour and mode instead of tinting the drawable.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) =>
            Xamarin.Forms.Forms.Out.WriteLine($"  {_name}: colour {color} {mode}");
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        public ColorStateList(int[][] states, int[] colors)
        {
            Text = string.Join(", ", states.Select((s, i) => $"[{string.Join(" ", s)}] #{colors[i]:X8}"));
        }

        public string Text { get; }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }
}

namespace Android.Views
{
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4 }

    /// <summary>Width and Height in pixels; Invalidate draws the view on a recording canvas and writes it.</summary>
    public class ViewGroup : Java.Lang.Object
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }

        /// <summary>
        /// Draws and writes at once, where Android only marks the view to be drawn later.
        /// </summary>
        public void Invalidate()
        {
            var canvas = new Canvas();
            DispatchDraw(canvas);
            Xamarin.Forms.Forms.Out.WriteLine($"  draw {GetType().Name} {Width}x{Height}: {string.Join("; ", canvas.Drawn)}");
        }

        /// <summary>
        /// Records only the word children, where Android's ViewGroup draws its child views.
        /// </summary>
        protected virtual void DispatchDraw(Canvas canvas) => canvas.Drawn.Add("children");
    }
}

namespace Android.Widget
{
    /// <summary>The text field of a TimePickerRenderer; its look is written as it is set.</summary>
    public class EditText
    {
        Drawable _background = new Drawable("background");
        Views.TextAlignment _alignment;

        public string Text { get; set; }

        public Drawable Background
        {
            get => _background;
            set { _background = value; Write("background " + (value == null ? "none" : "set")); }
        }

        public Views.TextAlignment TextAlignment
        {
            get => _alignment;
            set { _alignment = value; Write("text alignment " + value); }
        }

        public void SetTextSize(ComplexUnitType unit, float size) => Write($"text size {size} {unit}");

        public void SetTextColor(ColorStateList colors) => Write("text colours " + colors.Text);

        static void Write(string text) => Xamarin.Forms.Forms.Out.WriteLine("  time picker: " + text);
    }

    public class Switch
    {
        public bool Checked { get; set; }
        public Drawable ThumbDrawable { get; } = new Drawable("switch thumb");
        public Drawable TrackDrawable { get; } = new Drawable("switch track");
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>The tab bar that Resource.Layout.Tabbar holds.</summary>
    public class TabLayout : Views.ViewGroup
    {
    }
}

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer for an element type; the host creates it for shown elements of that type.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        /// <summary>The element type first, then its renderer (as Xamarin.Forms' own HandlerAttribute takes them).</summary>
        public ExportRendererAttribute(Type target, Type handler) : base(target, handler)
        {
            Target = target;
            Handler = handler;
        }

        public Type Handler { get; }
        public Type Target { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color) =>
            new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TElement : VisualElement
    {
        public TElement Element { get; private set; }

        /// <summary>What the platform does when the renderer gets its element: change, follow and draw it.</summary>
        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TElement)element;
            Width = (int)Math.Max(0, element.Width);
            Height = (int)Math.Max(0, element.Height);
            // The handler is added on every call and never removed from the old element, unlike
            // Xamarin.Forms, which detaches it.
            element.PropertyChanged += (sender, e) => OnElementPropertyChanged(sender, e);
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
            Invalidate();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class ViewRenderer<TView, TControl> : VisualElementRenderer<TView>
        where TView : View
        where TControl : class, new()
    {
        public TControl Control { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            // The control is made here with its parameterless constructor; in Xamarin.Forms a
            // renderer makes its own control and hands it to SetNativeControl.
            if (Control == null && e.NewElement != null)
                Control = new TControl();
        }
    }

    public class TimePickerRenderer : ViewRenderer<TimePicker, global::Android.Widget.EditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Text = e.NewElement.Time.ToString(@"hh\:mm");
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                Control.Text = Element.Time.ToString(@"hh\:mm");
        }
    }

    public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Checked = e.NewElement.IsToggled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Switch.IsToggledProperty.PropertyName)
                Control.Checked = Element.IsToggled;
        }
    }
}
