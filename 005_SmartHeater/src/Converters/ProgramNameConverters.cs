using System;
using System.Globalization;
using SmartHeater.Localization;

namespace SmartHeater
{
    /// <summary>
    /// Shows a program's name: the default programs are stored under resource keys
    /// ("DefaultDayNameWork", "DefaultWeekNameHome", ...) and are shown as the localized text of
    /// that key; any other name is shown as it is. Back, a shown default name returns to its key.
    /// </summary>
    public abstract class ProgramNameConverter : RoundTripConverter
    {
        /// <summary>The keys of the default names this converter translates.</summary>
        protected abstract string[] DefaultKeys { get; }

        public static string Translate(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            string text = null;
            try
            {
                text = Strings.ResourceManager.GetString(name, Strings.Culture);
            }
            catch (Exception)
            {
                // a name that is no resource key is shown as it is
            }
            return string.IsNullOrEmpty(text) ? name : text;
        }

        protected override string ConvertText(object value, CultureInfo culture)
        {
            return Translate(value as string) ?? value?.ToString();
        }

        protected override object ConvertBackText(string text, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            foreach (var key in DefaultKeys)
            {
                if (text == Translate(key))
                    return key;
            }
            return text;
        }
    }

    /// <summary>Names of day programs ("DefaultDayNameWork", "DefaultDayNameHome", "DefaultDayNameAway").</summary>
    public class DayProgramNameConverter : ProgramNameConverter
    {
        static readonly string[] Keys = { "DefaultDayNameWork", "DefaultDayNameHome", "DefaultDayNameAway" };

        protected override string[] DefaultKeys => Keys;
    }

    /// <summary>Names of week programs ("DefaultWeekNameWork", "DefaultWeekNameHome", "DefaultWeekNameAway").</summary>
    public class WeekProgramNameConverter : ProgramNameConverter
    {
        static readonly string[] Keys = { "DefaultWeekNameWork", "DefaultWeekNameHome", "DefaultWeekNameAway" };

        protected override string[] DefaultKeys => Keys;
    }
}
