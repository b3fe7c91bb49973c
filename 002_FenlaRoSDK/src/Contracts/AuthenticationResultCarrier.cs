/*
 * Plain mutable holder for the outcome of authentication: the token and its type, expiry, tenant,
 * auth header, user info, and an error code with its message.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class AuthenticationResultCarrier
	{
		public string Token { get; set; }

		public string TokenType { get; set; }

		public DateTimeOffset ExpiresOn { get; set; }

		public string TenantId { get; set; }

		public string AuthHeader { get; set; }

		public AuthenticationUserInfoCarrier UserInfo { get; set; }

		public int ErrorCode { get; set; }

		public string ErrorMessage { get; set; }
	}
}
