using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenlaRo.SDK.Droid
{
    /// <summary>Runs the SDK's main-thread work on the UI thread.</summary>
    public class DroidTaskProvider : ITaskProvider
    {
        public Task ExecuteOnMainThreadAsync(Func<Task> action) => Device.InvokeOnMainThreadAsync(action);

        public Task ExecuteOnMainThreadAsync(Action action) => Device.InvokeOnMainThreadAsync(action);
    }
}
