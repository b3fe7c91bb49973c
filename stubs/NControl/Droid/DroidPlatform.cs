// Replacement of NControl.Mvvm.Droid written for this project (the package is not served by the registry): the
// Android platform part of the app.
using Android.App;

namespace NControl.Mvvm.Droid
{
    /// <summary>
    /// The Android head's platform: keeps the activity that hosts the app. Initialize, which MvvmApp calls once,
    /// is where a head registers its services in the Container.
    /// </summary>
    public class DroidPlatform : IMvvmPlatform
    {
        public DroidPlatform(Activity activity)
        {
            Activity = activity;
        }

        public Activity Activity { get; }

        public virtual void Initialize()
        {
        }
    }
}
