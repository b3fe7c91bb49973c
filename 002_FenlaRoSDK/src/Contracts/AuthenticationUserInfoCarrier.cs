/*
 * Plain mutable holder for three strings that identify an authenticated user.
 */
namespace FenlaRo.SDK.Contracts
{
	public class AuthenticationUserInfoCarrier
	{
		public string DisplayableId { get; set; }

		public string Name { get; set; }

		public string UniqueId { get; set; }
	}
}
