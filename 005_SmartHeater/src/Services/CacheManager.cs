using System;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	/// <summary>
	/// Empties PlaceManager's heater and group stores (when PlaceManager is initialized), then raises
	/// CacheCleanupRequested. The week programs stay, as they exist only here, and so do the SDK's
	/// own caches, which the SDK replaces from the cloud on the next load.
	/// </summary>
	public class CacheManager : ICacheManager
	{
		public event EventHandler CacheCleanupRequested;

		public async Task ClearCacheAsync()
		{
			var container = PlaceManager.Current.Container;
			if (PlaceManager.Current.IsInitialized && container != null)
			{
				await container.GetInstance<IAsyncRepository<HeaterModel>>().CleanUpCache();
				await container.GetInstance<IAsyncRepository<BrasaviaGroupModel>>().CleanUpCache();
			}

			CacheCleanupRequested?.Invoke(this, EventArgs.Empty);
		}
	}
}
