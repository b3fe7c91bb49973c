/*
 * Message carrying the page that was showing when back was invoked.
 */
using Xamarin.Forms;

namespace SmartHeater
{
	public class BackButtonInvokedMessage
	{
		public Page CurrentPage {get; private set;}

		public BackButtonInvokedMessage(Page currentPage)
		{
			CurrentPage = currentPage;
		}
	}
}
