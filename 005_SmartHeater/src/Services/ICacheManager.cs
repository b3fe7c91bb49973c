using System;
using System.Threading.Tasks;

namespace SmartHeater
{
	/// <summary>
	/// Empties what the app has stored of the signed-in user's heaters and groups, so that the next
	/// user starts without them.
	/// </summary>
	public interface ICacheManager
	{
		/// <summary>
		/// Raised after the stores are emptied; lists showing their contents clear themselves.
		/// </summary>
		event EventHandler CacheCleanupRequested;

		Task ClearCacheAsync();
	}
}
