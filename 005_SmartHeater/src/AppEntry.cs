/*
 * Text entry preset to the app's text color and standard font.
 */
using Xamarin.Forms;

namespace SmartHeater
{
	public class AppEntry: Entry
	{
		public AppEntry ()
		{
			this.TextColor = ColorConstants.TextColor;
			this.FontFamily = Fonts.Standard;
		}
	}
}
