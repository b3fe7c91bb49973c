// Stand-in of the Android host's application types (Mono.Android), no Java VM and no screen behind them:
// the activity and its lifecycle, the permission calls, the locale, the app's files folder and the Wi-Fi and
// connectivity managers. The device facts come from HostSettings, which the start and the tests set.
using System;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android
{
    /// <summary>Settings: the facts a phone would give (language, network, Wi-Fi, files folder).</summary>
    public static class HostSettings
    {
        public static string Language = "en";
        public static bool InternetAvailable = true;
        public static bool OnCellularNetwork = false;
        public static string WifiSsid = "HomeWifi";
        public static string WifiBssid = "02:00:00:00:00:01";
        public static string IpAddress = "127.0.0.1";
        public static string FilesDir = Path.Combine(Path.GetTempPath(), "smartheater-files");
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }

    public static class Resource
    {
        public static class Attribute
        {
            public const int StateEnabled = 16842910;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : System.Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public static class Application
    {
        /// <summary>The app's context: the activity the host created last.</summary>
        public static Context Context { get; internal set; }
    }

    /// <summary>
    /// The host calls the lifecycle methods; the permission calls write the request and answer granted.
    /// </summary>
    public class Activity : Context
    {
        public Activity()
        {
            Application.Context = this;
        }

        public Resources Resources { get; } = new Resources();

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnPause() { }

        protected virtual void OnResume() { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnBackPressed() { }

        /// <summary>The host's calls, each run on the UI thread.</summary>
        public void PerformCreate(Bundle savedInstanceState) => UiThread.Run(() => OnCreate(savedInstanceState));

        public void PerformPause() => UiThread.Run(OnPause);

        public void PerformResume() => UiThread.Run(OnResume);

        public void PerformBackPressed() => UiThread.Run(OnBackPressed);

        public Permission CheckSelfPermission(string permission) =>
            _granted.Contains(permission) ? Permission.Granted : Permission.Denied;

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Xamarin.Forms.Forms.Out.WriteLine($"permission request {requestCode}: {string.Join(", ", permissions)} -> granted");
            _granted.UnionWith(permissions);
        }

        readonly System.Collections.Generic.HashSet<string> _granted = new System.Collections.Generic.HashSet<string>();
    }
}

namespace Android.App
{
    /// <summary>
    /// The phone's UI thread: main-thread calls run on it one at a time, in order, and an await on it comes
    /// back to it. An exception that reaches it is written and the thread goes on.
    /// </summary>
    public sealed class UiThread : System.Threading.SynchronizationContext
    {
        static readonly System.Collections.Concurrent.BlockingCollection<Action> Queue = new System.Collections.Concurrent.BlockingCollection<Action>();
        static readonly UiThread Context = new UiThread();
        static readonly System.Threading.Thread Thread = Start();

        static System.Threading.Thread Start()
        {
            var thread = new System.Threading.Thread(() =>
            {
                SetSynchronizationContext(Context);
                foreach (var action in Queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Xamarin.Forms.Forms.Out.WriteLine("! " + e.Message);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            return thread;
        }

        public static bool IsCurrent => System.Threading.Thread.CurrentThread == Thread;

        public static void Post(Action action) => Queue.Add(action);

        public override void Post(System.Threading.SendOrPostCallback d, object state) => Queue.Add(() => d(state));

        /// <summary>Runs the function on the UI thread and waits for it; its exception is thrown here.</summary>
        public static T Run<T>(Func<T> function)
        {
            if (IsCurrent)
                return function();
            var done = new System.Threading.Tasks.TaskCompletionSource<T>();
            Queue.Add(() =>
            {
                try
                {
                    done.SetResult(function());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() => { action(); return true; });
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";

        public Java.IO.File FilesDir => new Java.IO.File(Directory.CreateDirectory(HostSettings.FilesDir).FullName);

        public object GetSystemService(string name) =>
            name == WifiService ? new Net.Wifi.WifiManager()
            : name == ConnectivityService ? new Net.ConnectivityManager()
            : (object)null;
    }

    public class Intent : Java.Lang.Object
    {
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Configuration Configuration { get; } = new Configuration();
    }

    public class Configuration
    {
        public Java.Util.Locale Locale => new Java.Util.Locale(HostSettings.Language);
    }
}

namespace Java.Util
{
    public class Locale
    {
        public Locale(string language) { Language = language; }

        public string Language { get; }
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { AbsolutePath = path; }

        public string AbsolutePath { get; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
        O = 26
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;
        }
    }
}

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1
    }

    public class NetworkInfo
    {
        public bool IsConnected => HostSettings.InternetAvailable;

        public ConnectivityType Type => HostSettings.OnCellularNetwork ? ConnectivityType.Mobile : ConnectivityType.Wifi;
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo
    {
        /// <summary>The SSID in quotes, as Android gives it.</summary>
        public string SSID => "\"" + HostSettings.WifiSsid + "\"";

        public string BSSID => HostSettings.WifiBssid;

        /// <summary>The IPv4 address, first byte lowest, as Android gives it.</summary>
        public int IpAddress => BitConverter.ToInt32(System.Net.IPAddress.Parse(HostSettings.IpAddress).GetAddressBytes(), 0);
    }

    public class WifiManager
    {
        public WifiInfo ConnectionInfo => new WifiInfo();
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>On a phone this rewrites the ids of library resources; here there are none.</summary>
        public static void UpdateIdValues() { }
    }
}
