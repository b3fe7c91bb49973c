/*
 * Draws one day row of a week program. The row shows a bold day name, a thin vertical separator,
 * the day's program name through DayProgramNameConverter and a right-arrow icon, with a border
 * along the bottom. The DayModel arrives as the cell's BindingContext, and the handler copies it
 * into the WeekDay bindable property. The WeekDay setter then binds the name label and sets the
 * day text from DayIndex.
 */
using NControl.Controls;
using Xamarin.Forms;

namespace SmartHeater
{
    public class WeekDayCell : ViewCell
    {
		private readonly AppLabelMedium _dayLabel;
		private readonly AppLabelMedium _nameLabel;

		public WeekDayCell()
		{
			// The direct cast throws InvalidCastException for any non-null context that is not a
			// DayModel. A null context passes and leaves the labels unchanged.
			BindingContextChanged += (sender, e) =>
			{
				WeekDay = (DayModel)BindingContext;
			};

			_dayLabel = new AppLabelMedium()
			{
				FontAttributes = FontAttributes.Bold,
				TextColor = ColorConstants.BlueTextColor,
				VerticalTextAlignment = TextAlignment.Center
			};

			_nameLabel = new AppLabelMedium()
			{
				VerticalTextAlignment = TextAlignment.Center
			};

            var arrow = new FontAwesomeLabel()
            {
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Text = FontAwesomeLabel.FAAngleRight,
                TextColor = ColorConstants.TextColor,
                FontSize = SizeConstants.IconFontSize
            };

			// The separator line is centred in its narrow column and is DefaultBorderSize wide.
			var separator = new Grid
			{
				HorizontalOptions = LayoutOptions.Center,
				Children =
				{
					new HorizontalSeparator()
					{
						WidthRequest = SizeConstants.DefaultBorderSize,
						Color = ColorConstants.BorderColor
					}
				}
			};

			// The columns share the width in the ratio 1 : 0.2 : 4 : 1, which totals 6.2. With 310
			// units left after the outer padding, the day label gets 50, the separator 10, the
			// name 200 and the arrow 50.
			var content = new Grid
			{
				Padding = new Thickness(0, SizeConstants.DayCellPadding * 2),
				ColumnDefinitions =
				{
					new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)},
					new ColumnDefinition{ Width = new GridLength(0.2,GridUnitType.Star)},
					new ColumnDefinition{ Width = new GridLength(4,GridUnitType.Star)},
					new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)}
				},
				Children = {
					{_dayLabel,0,0},
					{separator,1,0},
					{_nameLabel,2,0},
					{arrow,3,0}
				}
			};

			var cellContent = new Grid
			{
				Padding = new Thickness(SizeConstants.DayCellPadding,0),
				Children =
				{
					content,
					new VerticalBorder
					{
						BackgroundColor = ColorConstants.BorderColor,
						VerticalOptions = LayoutOptions.End
					}
				}
			};

			View = cellContent;
        }

        public DayModel WeekDay
        {
			get => (DayModel)GetValue(WeekDayProperty);
            // Storing a new value fires the propertyChanged callback, which calls this setter
            // again with the same value. That second SetValue sees no change, so the chain stops.
            set
            {
                SetValue(WeekDayProperty, value);

				if (value != null)
				{
					// The binding has no Source, so Name is resolved against the label's inherited
					// BindingContext, which is the same DayModel.
					_nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(DayModel.Name),converter: new DayProgramNameConverter()));
					_dayLabel.Text = GetDayName(WeekDay.DayIndex);
				}
			}
        }

		/// <summary>
		/// Index 0 maps to Monday through 5 for Saturday. Every other value, including 6, negative
		/// numbers or 7, falls through to Sunday.
		/// </summary>
		private string GetDayName(int index)
		{
			switch (index)
			{
				case 0:
					return Localization.Strings.LabelDayMonday;
				case 1:
					return Localization.Strings.LabelDayTuesday;
				case 2:
					return Localization.Strings.LabelDayWedesday;
				case 3:
					return Localization.Strings.LabelDayThursday;
				case 4:
					return Localization.Strings.LabelDayFriday;
				case 5:
					return Localization.Strings.LabelDaySaturday;
				default:
					return Localization.Strings.LabelDaySunday;
			}
		}

		/// <summary>
		/// The property is TwoWay by default. Its change callback sends every new value through the
		/// WeekDay setter, so values set by a binding also update the labels.
		/// </summary>
		public static BindableProperty WeekDayProperty = BindableProperty.Create(
			propertyName: "WeekDay",
			returnType: typeof(DayModel),
			declaringType: typeof(WeekDayCell),
			defaultValue: default(DayModel),
			defaultBindingMode: BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) =>
			{
				((WeekDayCell)bindable).WeekDay = (DayModel)newValue;
			});
    }
}
