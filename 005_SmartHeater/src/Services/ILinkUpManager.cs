using System.Threading.Tasks;

namespace SmartHeater
{
	/// <summary>
	/// Checks, and tells the user when not, that a heater can be linked up from here.
	/// </summary>
	public interface ILinkUpManager
	{
		Task<bool> CheckLinkUpPrerequisitesAsync();
	}
}
