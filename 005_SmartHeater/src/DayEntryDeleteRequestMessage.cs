/*
 * Message carrying the day entry for which deletion was requested.
 */
using SmartHeater.Localization;

namespace SmartHeater
{
	public class DayEntryDeleteRequestMessage
	{
		public DayEntryModel DayEntry { get; private set; }
		public DayEntryDeleteRequestMessage(DayEntryModel entry){
			this.DayEntry = entry;
		}
	}
}
