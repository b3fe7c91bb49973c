using System;
using Xamarin.Forms;

namespace SmartHeater.Views.Custom
{
    /// <summary>
    /// Time picker of the day-program entries, in 24-hour format. Android draws it with
    /// DroidTimePickerRenderer (no background, centred blue text). TimeChanged reports each new
    /// time, whether picked by the user or set from a binding.
    /// </summary>
    public class CustomTimePicker : TimePicker
    {
        public CustomTimePicker()
        {
            Format = "HH:mm";
            TextColor = ColorConstants.BlueTextColor;
            FontFamily = Fonts.Standard;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;

            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == TimeProperty.PropertyName)
                    TimeChanged?.Invoke(this, Time);
            };
        }

        public event EventHandler<TimeSpan> TimeChanged;
    }
}
