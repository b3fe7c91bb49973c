/*
 * Exception carrying a LinkUpErrorType; the message-only constructor sets Unknown.
 */
namespace LinkUp.SDK.Xamarin
{
	public class LinkUpException : System.Exception
	{
		public LinkUpException(string message)
			: base(message)
		{
			this.ErrorType = LinkUpErrorType.Unknown;
		}
		
		public LinkUpException(string message, LinkUpErrorType errorType)
			: base(message)
		{
			this.ErrorType = errorType;
		}

		#region Properties
		/// <summary>
		/// The private setter means only this class can assign it.
		/// </summary>
		public LinkUpErrorType ErrorType { get; private set; }
		#endregion
	}
}
