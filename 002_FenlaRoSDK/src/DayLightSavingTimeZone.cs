/*
 * Daylight saving choices; NONE is the default wherever this type is a parameter.
 */
namespace FenlaRo.SDK
{
	public enum DayLightSavingTimeZone
    {
        NONE     =    0,
        Europe   =    1
    }
}
