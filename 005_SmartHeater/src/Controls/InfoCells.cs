using NControl.Controls;
using NControl.Mvvm;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Base of the list rows of places, rooms and heaters: a name over a status line on the left,
    /// a temperature on the right, an arrow at the end, and a border line under the row.
    /// </summary>
    public abstract class InfoCell : ViewCell
    {
        protected InfoCell()
        {
            NameLabel = new AppLabelMedium
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = ColorConstants.BlueTextColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            InfoLabel = new AppLabelSmall
            {
                TextColor = ColorConstants.TextColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            TemperatureLabel = new AppTemperatureLabel
            {
                TextColor = ColorConstants.BlueTextColor,
                FontSize = SizeConstants.TemperatureFontSizeSmall,
                VerticalOptions = LayoutOptions.Center
            };

            var arrow = new FontAwesomeLabel
            {
                Text = FontAwesomeLabel.FAAngleRight,
                TextColor = ColorConstants.TextColor,
                FontSize = SizeConstants.IconFontSize,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            Details = new HorizontalStackLayout { Padding = 0, Spacing = SizeConstants.DefaultSmallSpacing };

            var texts = new VerticalStackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Children = { NameLabel, InfoLabel, Details }
            };

            var content = new Grid
            {
                Padding = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DayCellPadding),
                ColumnSpacing = SizeConstants.DefaultSpacing,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                }
            };
            content.Children.Add(texts, 0, 0);
            content.Children.Add(TemperatureLabel, 1, 0);
            content.Children.Add(arrow, 2, 0);

            View = new Grid
            {
                Children =
                {
                    new CellGradient(),
                    new VerticalStackLayout
                    {
                        Spacing = 0,
                        Children = { content, new VerticalBorder() }
                    }
                }
            };
        }

        protected AppLabelMedium NameLabel { get; }

        protected AppLabelSmall InfoLabel { get; }

        protected AppTemperatureLabel TemperatureLabel { get; }

        /// <summary>Row under the status line for figures (counts with their icons).</summary>
        protected HorizontalStackLayout Details { get; }

        /// <summary>Adds an icon and a number bound to the item's path to the details row.</summary>
        protected void AddFigure(string icon, string path)
        {
            Details.Children.Add(new AppIcon
            {
                HeightRequest = SizeConstants.SmallIconSize / 2,
                SvgResource = ResourceLoader.GetResourcePath(icon)
            });
            Details.Children.Add(new AppLabelSmall { FontAttributes = FontAttributes.Bold }.BindTo(Label.TextProperty, path));
        }
    }

    /// <summary>
    /// Row of a place (PlaceInfoModel) in the place list: its name, its week program, its figures
    /// (rooms and heaters) and its average temperature.
    /// </summary>
    public class PlaceCell : InfoCell
    {
        public PlaceCell()
        {
            NameLabel.BindTo(Label.TextProperty, PropertyNameHelper.GetPropertyName<PlaceInfoModel>(m => m.Name), new ToUpperConverter());
            InfoLabel.BindTo(Label.TextProperty, PropertyNameHelper.GetPropertyName<PlaceInfoModel>(m => m.CurrentWeekProgramName), new WeekProgramNameConverter());
            TemperatureLabel.BindTo(AppTemperatureLabel.TemperatureProperty, PropertyNameHelper.GetPropertyName<PlaceInfoModel>(m => m.AverageTemperature), new TemperatureConverter());
            AddFigure("RoomIcon", PropertyNameHelper.GetPropertyName<PlaceInfoModel>(m => m.NumberOfRooms));
            AddFigure("HeaterIcon", PropertyNameHelper.GetPropertyName<PlaceInfoModel>(m => m.NumberOfHeaters));
        }
    }

    /// <summary>
    /// Row of a room (RoomInfoModel): its name, its week program, its number of heaters and its
    /// average temperature.
    /// </summary>
    public class RoomCell : InfoCell
    {
        public RoomCell()
        {
            NameLabel.BindTo(Label.TextProperty, PropertyNameHelper.GetPropertyName<RoomInfoModel>(m => m.Name), new ToUpperConverter());
            InfoLabel.BindTo(Label.TextProperty, PropertyNameHelper.GetPropertyName<RoomInfoModel>(m => m.CurrentWeekProgramName), new WeekProgramNameConverter());
            TemperatureLabel.BindTo(AppTemperatureLabel.TemperatureProperty, PropertyNameHelper.GetPropertyName<RoomInfoModel>(m => m.AverageTemperature), new TemperatureConverter());
            AddFigure("HeaterIcon", PropertyNameHelper.GetPropertyName<RoomInfoModel>(m => m.NumberOfHeaters));
        }
    }

    /// <summary>
    /// Row of a heater (HeaterInfoModel): its name, its mode, its target and its current
    /// temperature.
    /// </summary>
    public class HeaterCell : InfoCell
    {
        public HeaterCell()
        {
            NameLabel.BindTo(Label.TextProperty, PropertyNameHelper.GetPropertyName<HeaterInfoModel>(m => m.Name), new ToUpperConverter());
            InfoLabel.BindTo(Label.TextProperty, PropertyNameHelper.GetPropertyName<HeaterInfoModel>(m => m.HeaterMode), new HeaterModeConverter());
            TemperatureLabel.BindTo(AppTemperatureLabel.TemperatureProperty, PropertyNameHelper.GetPropertyName<HeaterInfoModel>(m => m.CurrentTemperature), new TemperatureConverter());

            var target = new AppTemperatureLabel { FontAttributes = FontAttributes.Bold, TextColor = ColorConstants.LightBlueTextColor };
            target.BindTo(AppTemperatureLabel.TemperatureProperty, PropertyNameHelper.GetPropertyName<HeaterInfoModel>(m => m.TargetTemperature), new TemperatureConverter());
            Details.Children.Add(new AppLabelSmall { Text = Localization.Strings.LabelTargetTemperature });
            Details.Children.Add(target);
        }

        public HeaterInfoModel Heater => BindingContext as HeaterInfoModel;
    }

    /// <summary>
    /// Row of a heater in a room's list: a tap publishes EditHeaterInvokedMessage for the row's
    /// heater, which the room's view model answers by showing the heater.
    /// </summary>
    public class SmallHeaterCell : HeaterCell
    {
        public SmallHeaterCell()
        {
            Height = SizeConstants.HeaterListItemHeight + SizeConstants.DefaultPadding + 8;
            Tapped += (sender, e) => OpenHeater();
        }

        public void OpenHeater()
        {
            if (Heater != null)
                MvvmApp.Current?.MessageHub?.Publish(new EditHeaterInvokedMessage(Heater));
        }
    }

    /// <summary>
    /// Chooses the row of a place's list item: RoomCell for a room, HeaterCell for a heater.
    /// </summary>
    public class RoomOrHeaterTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate _room = new DataTemplate(typeof(RoomCell));
        readonly DataTemplate _heater = new DataTemplate(typeof(HeaterCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is RoomInfoModel ? _room : _heater;
        }
    }
}
