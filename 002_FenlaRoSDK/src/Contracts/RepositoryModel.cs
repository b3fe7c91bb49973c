/*
 * Base class for repository records, giving each one a string Id marked PrimaryKey.
 */
namespace FenlaRo.SDK.Contracts
{
	public class RepositoryModel
	{
		[PrimaryKey]
		public string Id {
			get;
			set;
		}

		public RepositoryModel ()
		{
		}
	}
}
