/*
 * Failure kinds for LinkUpException; Unknown is the zero value.
 */
namespace LinkUp.SDK.Xamarin
{
	public enum LinkUpErrorType
	{
		Unknown,
		ConnectionFailed,
		NoApFound,
		WrongPassword
	}
}
