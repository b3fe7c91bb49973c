/*
 * Named time ranges, both current calendar periods and rolling spans.
 */
namespace FenlaRo.SDK
{
	public enum DateTimePeriod
    {
        CurrentDay,
        CurrentWeek,
        CurrentMonth,
        Last24Hour,
        Last30Days
    }
}
