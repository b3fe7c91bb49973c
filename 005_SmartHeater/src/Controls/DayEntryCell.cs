/*
 * Builds a list row whose BindingContext is the day entry: the picker is bound two-way to Time and
 * the label to Temperature. User actions leave the cell in two ways. Time changes and delete
 * requests go out as messages through the app's message hub, while minus and plus run the bound
 * commands with the entry as argument. Each action first checks that the context is a
 * DayEntryModel, except the time message, which is published regardless.
 */
using System.Windows.Input;
using NControl.Mvvm;
using SmartHeater.Views.Custom;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// Row of a day program entry (DayEntryModel): a delete button, the time in a
    /// CustomTimePicker and the temperature between a minus and a plus button. A changed time
    /// publishes DayEntryEditedMessage, the delete button DayEntryDeleteRequestMessage; the
    /// buttons run DecreaseCommand and IncreaseCommand with the row's entry.
    /// </summary>
    public class DayEntryCell : ViewCell
    {
        /// <summary>
        /// When this is null, the plus button does nothing, because Run checks for it.
        /// </summary>
        public static readonly BindableProperty IncreaseCommandProperty = BindableProperty.Create(
            nameof(IncreaseCommand), typeof(ICommand), typeof(DayEntryCell), null);

        public static readonly BindableProperty DecreaseCommandProperty = BindableProperty.Create(
            nameof(DecreaseCommand), typeof(ICommand), typeof(DayEntryCell), null);

        readonly CustomTimePicker _timePicker;

        public DayEntryCell()
        {
            var deleteButton = new SvgIconButton
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = SizeConstants.IconSizeMedium,
                WidthRequest = SizeConstants.IconSizeMedium,
                SvgResource = ResourceLoader.GetResourcePath("DeleteIcon", "svg"),
                TapCommand = new Command(RequestDelete)
            };

            _timePicker = new CustomTimePicker { WidthRequest = 80 };
            // TwoWay writes a picked time back to the entry's Time.
            _timePicker.SetBinding(TimePicker.TimeProperty, nameof(DayEntryModel.Time), BindingMode.TwoWay);
            // This fires on every change of Time, including one set by the binding when the cell
            // gets a new context. The message carries no entry.
            _timePicker.TimeChanged += (sender, time) => Publish(new DayEntryEditedMessage());

            var minus = new FaButton { Text = "\uf068", FontSize = SizeConstants.IconSizeMedium, WidthRequest = SizeConstants.IconButtonWidth };
            // Clicks go through Run, so a missing command or a context of another type does
            // nothing.
            minus.Clicked += (sender, e) => Run(DecreaseCommand);

            var plus = new FaButton { Text = "\uf067", FontSize = SizeConstants.IconSizeMedium, WidthRequest = SizeConstants.IconButtonWidth };
            plus.Clicked += (sender, e) => Run(IncreaseCommand);

            var temperature = new AppTemperatureLabel
            {
                TextColor = ColorConstants.BlueTextColor,
                FontSize = SizeConstants.TemperatureFontSizeSmall,
                WidthRequest = 70
            };
            // This binding is one-way, so the label changes only when the entry reports a change
            // of Temperature.
            temperature.SetBinding(AppTemperatureLabel.TemperatureProperty, nameof(DayEntryModel.Temperature));

            // Column 1 is the only star column, so the time picker gets the spare width while the
            // button and label columns size to their content.
            var row = new Grid
            {
                Padding = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DefaultSmallSpacing),
                ColumnSpacing = SizeConstants.DefaultSpacing,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                }
            };
            // Column order: delete, time, minus, temperature, plus.
            row.Children.Add(deleteButton, 0, 0);
            row.Children.Add(_timePicker, 1, 0);
            row.Children.Add(minus, 2, 0);
            row.Children.Add(temperature, 3, 0);
            row.Children.Add(plus, 4, 0);

            View = new VerticalStackLayout
            {
                Spacing = 0,
                Children = { row, new VerticalBorder() }
            };
        }

        public ICommand IncreaseCommand
        {
            get { return (ICommand)GetValue(IncreaseCommandProperty); }
            set { SetValue(IncreaseCommandProperty, value); }
        }

        public ICommand DecreaseCommand
        {
            get { return (ICommand)GetValue(DecreaseCommandProperty); }
            set { SetValue(DecreaseCommandProperty, value); }
        }

        /// <summary>
        /// This is null when there is no context or the context is of another type.
        /// </summary>
        public DayEntryModel Entry => BindingContext as DayEntryModel;

        public void RequestDelete()
        {
            // With no entry, no delete request is sent.
            if (Entry != null)
                Publish(new DayEntryDeleteRequestMessage(Entry));
        }

        void Run(ICommand command)
        {
            // Entry is read once, so the check and the call use the same object.
            var entry = Entry;
            // CanExecute is asked with the same entry that Execute will receive, so the command
            // can refuse a given entry.
            if (entry != null && command != null && command.CanExecute(entry))
                command.Execute(entry);
        }

        static void Publish<TMessage>(TMessage message)
        {
            // If there is no current app or message hub, the message is dropped without an error.
            MvvmApp.Current?.MessageHub?.Publish(message);
        }
    }
}
