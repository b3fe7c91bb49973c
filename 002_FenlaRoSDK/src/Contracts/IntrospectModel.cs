/*
 * Repository record that adds nothing to RepositoryModel beyond its inherited Id key.
 */
namespace FenlaRo.SDK.Contracts
{
	public class IntrospectModel : RepositoryModel
	{
		public IntrospectModel ()
		{
		}
	}
}
