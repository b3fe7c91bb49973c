/*
 * Button drawn without a background: transparent fill, app button text color.
 */
using Xamarin.Forms;

namespace SmartHeater
{
	public class AppButtonWithoutBorder: Button
	{
		public AppButtonWithoutBorder ()
		{
			this.BackgroundColor = Color.Transparent;
			this.TextColor = ColorConstants.ButtonTextColor;
		}
	}
}
