/*
 * Grid that adds top padding on iOS only: 17 units normally, or 35 when the device-info service
 * reports an iPhone X device.
 */
using SmartHeater.Services;
using Xamarin.Forms;

namespace SmartHeater
{
	public class AppMainGrid : Grid
	{
		public AppMainGrid()
		{
			var padding = new Thickness(0);

			if (Device.RuntimePlatform == "iOS")
			{
				padding = new Thickness(0, 17, 0, 0);
				if (DependencyService.Get<IDeviceInfo>().IsIphoneXDevice())
				{
					padding = new Thickness(0, 35, 0, 0);
				}
			}

			Padding = padding;
		}
	}
}
