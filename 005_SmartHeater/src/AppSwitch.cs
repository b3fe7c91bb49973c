/*
 * Switch subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace SmartHeater
{
	public class AppSwitch : Switch
	{
		public AppSwitch()
		{
		}
	}
}
