/*
 * Returns the device language code that the Android activity stores in a static field at startup.
 */
using SmartHeater.Services;

namespace SmartHeater.Droid
{
    public class CultureInfoService : ICultureInfo
    {

        public static string language;

        public CultureInfoService()
        {
        }

        public string GetLanguage()
        {
            return language;
        }
    }
}
