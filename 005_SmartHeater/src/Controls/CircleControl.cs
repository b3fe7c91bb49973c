/*
 * Draws a bordered, filled circle centred in its bounds, using separate disabled brush and pen
 * when IsEnabled is false. Each colour and width is a bindable property whose setter caches an
 * NGraphics brush or pen in a private field that Draw reads. The property-changed callbacks call
 * those setters again, so bound values also reach the cache. A redraw is requested on size
 * allocation and on some property changes.
 */
using System;
using NControl.Abstractions;
using NGraphics;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Color = NGraphics.Color;
using Rect = NGraphics.Rect;
using Brush = NGraphics.Brush;

namespace SmartHeater.Controls
{
	public class CircleControl:NControlView
	{
		public CircleControl (Color? border = null, Color? foreground = null, Color? borderDisabled = null, Color? foregroundDisabled = null)
		{
			this.IsClippedToBounds = true;
			this._borderColor = border ?? Colors.Gray;
			this._borderDisabledColor = borderDisabled ?? Colors.DarkGray;
			// Assigning through the property, not a field, is what creates both pens, so the two
			// colour fields must be set before this line.
			BorderWidth = SizeConstants.DefaultBorderSize;
			this._foreground = new SolidBrush(foreground ?? Colors.LightGray);
			this._foregroundDisabled = new SolidBrush(foregroundDisabled ?? Colors.Gray);
		}

		public Color? ForegroundColor {
			get { return (Color?)GetValue (ForegroundColorProperty); }
			set { 
				SetValue (ForegroundColorProperty, value); 
				// Setting null stores null but keeps the previous brush, so Draw keeps using the
				// old colour.
				if (value.HasValue) {
					this._foreground = new SolidBrush (value.Value);
				}
			}
		}

		public Color? ForegroundDisabledColor {
			get { return (Color?)GetValue (ForegroundDisabledColorProperty); }
			set { 
				SetValue (ForegroundDisabledColorProperty, value);
				if (value.HasValue) {
					this._foregroundDisabled = new SolidBrush (value.Value);
				}
			}
		}

		public Color? BorderColor {
			get { return (Color?)GetValue (BorderColorProperty); }
			set { 
				SetValue (BorderColorProperty, value); 
				if (value.HasValue) {
					this._border = new Pen (value.Value, BorderWidth);
				}
			}
		}

		public Color? BorderColorDisabled {
			get { return (Color?)GetValue (BorderColorDisabledProperty); }
			set { 
				SetValue (BorderColorDisabledProperty, value);
				if (value.HasValue) {
					this._borderDisabled = new Pen (value.Value, BorderWidth);
				}
			}
		}

		/// <summary>
		/// Both pens are rebuilt from the colours given to the constructor, so setting the width
		/// replaces a border colour set earlier through BorderColor.
		/// </summary>
		public double BorderWidth {
			get { return (double)GetValue (BorderWidthProperty); }
			set { 
				SetValue (BorderWidthProperty, value);
				this._border = new Pen (_borderColor, BorderWidth);
				this._borderDisabled = new Pen (_borderDisabledColor, BorderWidth);
			}
		}

		/// <summary>
		/// Only IsEnabled, ForegroundColor and BorderWidth trigger a redraw. Other colour changes
		/// show up at the next draw.
		/// </summary>
		protected override void OnPropertyChanged ([CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged (propertyName);

			if (propertyName.Equals ("IsEnabled") || propertyName.Equals ("ForegroundColor") || propertyName.Equals ("BorderWidth")) {
				Invalidate ();
			}
		}

		protected override void OnSizeAllocated (double width, double height)
		{
			base.OnSizeAllocated (width, height);
			this.Invalidate ();
		}

		public override void Draw (ICanvas canvas, Rect rect)
		{
			base.Draw (canvas, rect);
			var fillBrush = this._foreground;
			var borderPen = this._border;

			if (!IsEnabled) {
				fillBrush = this._foregroundDisabled;
				borderPen = this._borderDisabled;
			}

			// The rect is shrunk to a centred square. For example, 100 by 60 becomes x 20 with
			// size 60 by 60.
			if (rect.Width > rect.Height) {
				rect = new Rect ((rect.Width - rect.Height) / 2, rect.Y, rect.Height, rect.Height);
			} else if (rect.Height > rect.Width) {
				rect = new Rect (rect.X, (rect.Height - rect.Width) / 2, rect.Width, rect.Width);
			}

			// Insetting by 2 on each side keeps the stroke inside the clipped bounds.
			rect.Inflate (-2, -2);
			canvas.DrawEllipse (rect, borderPen, fillBrush);
		}

		/// <summary>
		/// The callback re-enters the setter, and that setter is where the cached brush is updated.
		/// </summary>
		public static BindableProperty ForegroundColorProperty = BindableProperty.Create ("ForegroundColor",
			                                                        typeof(Color?),
			                                                        typeof(CircleControl), null,
			                                                        BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {
				var circle = (CircleControl)bindable;
				circle.ForegroundColor = (Color?)newValue;
			});

		public static BindableProperty ForegroundDisabledColorProperty = BindableProperty.Create ("ForegroundDisabledColor",
			                                                                 typeof(Color?),
			                                                                 typeof(CircleControl), null,
			                                                                 BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {
				var circle = (CircleControl)bindable;
				circle.ForegroundDisabledColor = (Color?)newValue;
			});

		public static BindableProperty BorderColorProperty = BindableProperty.Create ("BorderColor", 
			                                                     typeof(Color?), 
			                                                     typeof(CircleControl), null, 
			                                                     BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {
				var circle = (CircleControl)bindable;
				circle.BorderColor = (Color?)newValue;
			});

		public static BindableProperty BorderColorDisabledProperty = BindableProperty.Create ("BorderColorDisabled", 
			                                                              typeof(Color?), 
			                                                              typeof(CircleControl), null, 
			                                                              BindingMode.TwoWay, null, (bindable, oldValue, newValue) => {
				var circle = (CircleControl)bindable;
				circle.BorderColorDisabled = (Color?)newValue;
			});

		public static BindableProperty BorderWidthProperty = BindableProperty.Create ("BorderWidth", 
			                                                     typeof(double), 
			                                                     typeof(CircleControl), defaultValue: SizeConstants.DefaultBorderSize, 
			                                                     defaultBindingMode: BindingMode.TwoWay, validateValue: null, 
			                                                     propertyChanged: (bindable, oldValue, newValue) => {
				var circle = (CircleControl)bindable;
				circle.BorderWidth = (double)newValue;
			});

		/// <summary>
		/// These cached drawing objects are read by Draw and replaced only by the property setters
		/// and the constructor.
		/// </summary>
		private Brush _foreground;
		private Brush _foregroundDisabled;

		private Pen _border;
		private Pen _borderDisabled;
		/// <summary>
		/// These are the constructor colours, which BorderWidth uses when it rebuilds the pens.
		/// </summary>
		private Color _borderColor;
		private Color _borderDisabledColor;
	}
}
