using System.Threading.Tasks;
using Android.App;
using Android.Content;
using FenlaRo.SDK.Contracts;
using FenlaRo.SignIn;

namespace FenlaRo.SDK.Droid
{
    /// <summary>
    /// The SDK's Android platform: InitializeAsync registers the Android providers in FenlaRoManager's container.
    /// Sign-in runs through the sign-in stand-in, which replaces the phone's sign-in service.
    /// </summary>
    public class FenlaRoDroidPlatform : IFenlaRoPlatform
    {
        /// <summary>The activity that hosts the app, set before the platform is initialized.</summary>
        public static Activity MainActivity { get; private set; }

        public static void SetMainActivity(Activity activity)
        {
            MainActivity = activity;
        }

        /// <summary>
        /// Activity results of sign-in flows come back here. The sign-in stand-in starts no activity, so it has
        /// no result to take.
        /// </summary>
        public static void HandleOnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public Task InitializeAsync()
        {
            var container = FenlaRoManager.Current.Container;
            var network = new DroidNetworkProvider();
            container.RegisterInstance<IAuthenticationProvider>(new SignInStandIn());
            container.RegisterInstance<IReachabilityProvider>(network);
            container.RegisterInstance<INetworkProvider>(network);
            container.RegisterInstance<ITaskProvider>(new DroidTaskProvider());
            container.RegisterInstance<IRepositoryDictionaryProvider>(new DroidRepositoryDictionaryProvider());
            container.RegisterInstance<ILoggingProvider>(new DroidConsoleOutLoggingProvider());
            return Task.CompletedTask;
        }
    }
}
