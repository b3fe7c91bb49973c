using System.Threading.Tasks;

namespace SmartHeater
{
	/// <summary>
	/// Registers the platform's storage for the app's repositories in PlaceManager's container;
	/// PlaceManager calls it before it creates any repository.
	/// </summary>
	public interface IRepositoryPlatform
	{
		Task InitializeAsync();
	}
}
