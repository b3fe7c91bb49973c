/*
 * AppLabel variant whose constructor switches the font to bold.
 */
using Xamarin.Forms;

namespace SmartHeater
{
	public class AppLabelBold: AppLabel
	{
		public AppLabelBold ()
		{
			this.FontAttributes = FontAttributes.Bold;
		}
	}
}
