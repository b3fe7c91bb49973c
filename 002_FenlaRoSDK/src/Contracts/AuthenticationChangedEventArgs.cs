/*
 * Event arguments that report whether the user is now authenticated; the value is set once, in the
 * constructor.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class AuthenticationChangedEventArgs : EventArgs
	{
		public bool IsAuthenticated { get; private set; }

		public AuthenticationChangedEventArgs(bool isAuthenticated)
		{
			IsAuthenticated = isAuthenticated;
		}
	}
}
