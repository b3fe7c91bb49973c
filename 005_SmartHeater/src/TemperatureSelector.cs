/*
 * Lets the user set a target temperature by dragging vertically, at one degree per 10 points. The
 * value is rounded to half degrees and kept between 5 and 30, and the bars scroll with the finger.
 * TouchesBegan records the start point, temperature and offset that TouchesMoved measures against,
 * and TouchesEnded hands the final value to the TargetChanged command. The view paints an optional
 * white background, a private TemperatureBars used only as a painter, and optional shadow bands,
 * with a centred label stack over them.
 */
namespace SmartHeater
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using NGraphics;
	using Xamarin.Forms;
	using NControl.Controls;
	using NControl.Abstractions;
	using Rect = NGraphics.Rect;
	using GradientStop = NGraphics.GradientStop;
	using LinearGradientBrush = NGraphics.LinearGradientBrush;

	public class TemperatureSelector : NControlView
	{

		#region Constructors and destructors

		public static BindableProperty TargetTemperatureProperty = BindableProperty.Create(
			nameof(TargetTemperature),
			typeof(double),
			typeof(TemperatureSelector),
			5d,
			BindingMode.TwoWay,
			null,
			(bindable, oldValue, newValue) =>
			{
				((TemperatureSelector)bindable).TargetTemperature = (double)newValue;
			});

		public static BindableProperty TargetChangedProperty = BindableProperty.Create(
			nameof(TargetChanged),
			typeof(Command<double>),
			typeof(TemperatureSelector),
			null,
			BindingMode.TwoWay,
			null,
			(bindable, oldValue, newValue) =>
			{
				((TemperatureSelector)bindable).TargetChanged = (Command<double>)newValue;
			});

		public static BindableProperty HasSubtitleProperty = BindableProperty.Create(
			nameof(HasSubtitle),
			typeof(bool),
			typeof(TemperatureSelector),
			true,
			BindingMode.TwoWay,
			null,
			(bindable, oldValue, newValue) =>
			{
				((TemperatureSelector)bindable).HasSubtitle = (bool)newValue;
			});

		public static BindableProperty HasShadowProperty = BindableProperty.Create(
			nameof(HasShadow),
			typeof(bool),
			typeof(TemperatureSelector),
			true,
			BindingMode.TwoWay,
			null,
			(bindable, oldValue, newValue) =>
			{
				((TemperatureSelector)bindable).HasShadow = (bool)newValue;
			});

		public static BindableProperty IsTransparentProperty = BindableProperty.Create(
			nameof(IsTransparent),
			typeof(bool),
			typeof(TemperatureSelector),
			true,
			BindingMode.TwoWay,
			null,
			(bindable, oldValue, newValue) =>
			{
				((TemperatureSelector)bindable).IsTransparent = (bool)newValue;
			});

		public static BindableProperty FontSizeProperty = BindableProperty.Create(
			nameof(FontSize),
			typeof(double),
			typeof(TemperatureSelector),
			SizeConstants.TemperatureFontSizeBig,
			BindingMode.TwoWay,
			null,
			(bindable, oldValue, newValue) =>
				{
					((TemperatureSelector)bindable).FontSize = (double)newValue;
				});

		private readonly AppTemperatureLabel _temperatureLabel;

		private readonly AppLabelCenter _targetLabel;

		private readonly TemperatureBars _bars;

		private NGraphics.Point StartTouch;

		private double _scrollOffset;

		public TemperatureSelector()
		{
			var layout = new RelativeLayout();

			IsClippedToBounds = true;
			ScrollOffset = 0;
		
			// _bars is never added to the layout. Draw copies the current values into it and calls
			// its Draw directly on this canvas.
			_bars = new TemperatureBars()
			{
				Temperature = TargetTemperature,
				ScrollOffset = ScrollOffset
			};

			_temperatureLabel = new AppTemperatureLabel()
					{
					       FontSize = SizeConstants.TemperatureFontSizeBig,
					       HorizontalOptions = LayoutOptions.Center,
					       TextColor = ColorConstants.BlueTextColor,
					       Temperature = this.TargetTemperature
					};

			_targetLabel = new AppLabelCenter()
			{
				Text = Localization.Strings.LabelTargetTemperature.ToUpper() 
			};

			VerticalStackLayout textLayout = new VerticalStackLayout()
			{
				VerticalOptions = LayoutOptions.Center
			};
			textLayout.Children.Add(_temperatureLabel);
			textLayout.Children.Add(_targetLabel);

			// The bounds constraint makes the text stack fill the whole layout, and its centred
			// vertical options place the labels mid-view.
			layout.Children.Add(textLayout,
				() => layout.Bounds);

			Content = layout;
		}

		#endregion

		#region Public properties

		public double TargetTemperature
		{
			get
			{
				return (double)GetValue(TargetTemperatureProperty);
			}
			set
			{
				//In order to get 0.5 steps rounding method is added
				double val = RoundToZeroPointFive(value);
				// Bound values also pass through here via the change callback, so a bound 21.3 is
				// stored as 21.5.
				SetValue(TargetTemperatureProperty, val);
			
				_temperatureLabel.Temperature = val;
				// An ObjectDisposedException from the redraw is swallowed, so the stored value and
				// the label stay updated.
				try
				{
					this.Invalidate();

				}
				catch (System.ObjectDisposedException)
				{}
			
			}
		}

		public Command<double> TargetChanged
		{
			get
			{
				return (Command<double>)GetValue(TargetChangedProperty);
			}
			set
			{
				SetValue(TargetChangedProperty, value);
			}
		}

		public bool HasSubtitle
		{
			get
			{
				return (bool)GetValue(HasSubtitleProperty);
			}
			set
			{
				SetValue(HasSubtitleProperty, value);
				// Shows or hides the target caption under the number.
				_targetLabel.IsVisible = value;
			}
		}

		public bool HasShadow
		{
			get
			{
				return (bool)GetValue(HasShadowProperty);
			}
			set
			{
				SetValue(HasShadowProperty, value);
			}
		}

		public bool IsTransparent
		{
			get
			{
				return (bool)GetValue(IsTransparentProperty);
			}
			set
			{
				SetValue(IsTransparentProperty, value);
				Invalidate();
			}
		}

		public double FontSize
		{
			get
			{
				return this._temperatureLabel.FontSize;
			}
			set
			{
				// The value is stored only on the label. The bindable default is the same big size
				// that the constructor gives the label.
				this._temperatureLabel.FontSize = value;
			}
		}

		public double ScrollOffset
		{
			get
			{
				return _scrollOffset;
			}
			set
			{
				// This is a plain field, not bindable, and each assignment triggers a redraw.
				_scrollOffset = value;
				Invalidate();
			}
		}

		public override bool TouchesBegan(IEnumerable<NGraphics.Point> points)
		{
			base.TouchesBegan(points);
			// With no points, FirstOrDefault yields the default point. The start values are
			// snapshotted so that each move is measured from the touch start, not from the
			// previous move.
			StartTouch = points.FirstOrDefault();
			this.StartTemp = this.TargetTemperature;
			this.StartOffset = this.ScrollOffset;
			return true;
		}

		public override bool TouchesMoved(IEnumerable<NGraphics.Point> points)
		{
			base.TouchesMoved(points);
			// Last throws on an empty sequence, so a move needs at least one point.
			var endTouch = points.Last();

			double sy = endTouch.Y - StartTouch.Y;  
			// Screen Y grows downward, so dragging down raises the value. Starting from 20, a
			// 35-point drag down gives 23.5, while a 160-point drag up gives 4, which is clamped
			// to 5.
			double val = sy / 10;

			double newTemperature = this.StartTemp + val;
			if (newTemperature < 5)
			{
				// The clamped branches leave ScrollOffset unchanged, so the bars stop moving once
				// a limit is reached.
				this.TargetTemperature = 5;
				return true;
			}
			else if (newTemperature > 30)
			{
				this.TargetTemperature = 30;
				return true;

			}
			else
			{
				this.TargetTemperature = this.StartTemp + val;
				// Bars move one point per point of drag, independent of the degree scale.
				this.ScrollOffset = StartOffset + sy;

				return true;
			}
		}

		private double StartTemp;
		private double StartOffset;

		public override bool TouchesEnded(IEnumerable<NGraphics.Point> points)
		{
			base.TouchesEnded(points);

			// Runs on every release, even without movement, but only when a command is set and
			// accepts the current value.
			if (TargetChanged != null && TargetChanged.CanExecute(TargetTemperature))
			{
				TargetChanged.Execute(TargetTemperature);
			}

			return true;
		}

		public override bool TouchesCancelled(IEnumerable<NGraphics.Point> points)
		{
			// A cancelled touch does not notify TargetChanged and keeps whatever value the drag
			// had reached.
			return base.TouchesCancelled(points);
		}

		public override void Draw(ICanvas canvas, NGraphics.Rect rect)
		{
			base.Draw(canvas, rect);
			if (!IsTransparent)
			{
				canvas.DrawRectangle(rect, new NGraphics.Size(0), null, Brushes.White);
			}

			// Values are copied just before drawing because _bars is not bound to this view.
			_bars.Temperature = TargetTemperature;
			_bars.ScrollOffset = ScrollOffset;

			_bars.Draw(canvas, rect);

			//Shadows
			if (HasShadow)
			{
				// The top band runs dark to light and the bottom band light to dark, each 20% of
				// the height, deepening the bars' fade toward the edges.
				GradientStop[] topStops =
				{
					new GradientStop(0, ColorConstants.ToNColor(ColorConstants.DarkShadow)),
					new GradientStop(0.4, ColorConstants.ToNColor(ColorConstants.MidShadow)),
					new GradientStop(1, ColorConstants.ToNColor(ColorConstants.LightShadow)),
				};

				GradientStop[] bottomStops =
				{
					new GradientStop(0, ColorConstants.ToNColor(ColorConstants.LightShadow)),
					new GradientStop(0.6, ColorConstants.ToNColor(ColorConstants.MidShadow)),
					new GradientStop(1, ColorConstants.ToNColor(ColorConstants.DarkShadow)),
				};

				var shadowbrushTop = new LinearGradientBrush(new NGraphics.Point(0, 0), new NGraphics.Point(0f, 1), topStops);
				var shadowbrushBottom = new LinearGradientBrush(new NGraphics.Point(0, 0), new NGraphics.Point(0f, 1), bottomStops);

				canvas.DrawRectangle(new NGraphics.Rect(0, 0, rect.Width, rect.Height * 0.2), new NGraphics.Size(0), null, shadowbrushTop);
				canvas.DrawRectangle(new Rect(0, rect.Height - (rect.Height * 0.2), rect.Width, rect.Height * 0.2), new NGraphics.Size(0), null, shadowbrushBottom);
			}
		}

		#endregion

		/// <summary>
		/// Doubles the value, rounds it to a whole number with midpoints away from zero, then
		/// halves it. For example, 21.3 becomes 42.6, then 43, then 21.5, and 21.25 becomes 42.5,
		/// then 43, then 21.5.
		/// </summary>
		private double RoundToZeroPointFive(double value)  
		{
			return Math.Round(2 * value, MidpointRounding.AwayFromZero) / 2;
		}

	}
}
