/*
 * Empty message that serves only as a signal that a day entry was edited.
 */
namespace SmartHeater
{
	public class DayEntryEditedMessage
	{
		public DayEntryEditedMessage()
		{
		}
	}
	
}
