using System;
using System.Threading.Tasks;

namespace FenlaRo.SDK
{
    /// <summary>
    /// When both overloads fit, an async lambda binds to Func&lt;Task&gt;, so its awaited body is
    /// not lost.
    /// </summary>
    public interface ITaskProvider
    {
        /// <summary>
        /// Executes a task on the main thread.
        /// </summary>
        /// <returns>An awaitable task.</returns>
        /// <param name="action">Action.</param>
        Task ExecuteOnMainThreadAsync(Func<Task> action);

        /// <summary>
        /// Executes a task on the main thread.
        /// </summary>
        /// <returns>An awaitable task.</returns>
        /// <param name="action">Action.</param>
        Task ExecuteOnMainThreadAsync(Action action);
    }

}
