/*
 * Repository record that stores one preference value as a JSON string, keyed by the inherited Id.
 */
namespace FenlaRo.SDK.Contracts
{
	public class PreferenceModel : RepositoryModel
	{
		public string ValueAsJSON { get; set; }

		public PreferenceModel ()
		{
		}
	}
}
