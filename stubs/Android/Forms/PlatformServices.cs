// Stand-in of the Xamarin.Forms Android platform (no rendering): Forms.Init installs platform services
// whose main-thread calls and timer callbacks run on the host's UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>Setting: the answer given to every alert (accept when true) while no screen runs.</summary>
        public static bool AlertAnswer = true;

        /// <summary>Where the host writes what is shown.</summary>
        public static System.IO.TextWriter Out = Console.Out;

        /// <summary>What MainActivity calls: the platform services and the renderers exported with ExportRenderer.</summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Init();
            Platform.Android.Screen.RegisterRenderers();
        }

        public static void Init()
        {
            Device.PlatformServices = new Platform.Android.PlatformServices();
            Device.Info = new Platform.Android.ScreenInfo();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Platform.Android.PropertiesStore>();
            ExpressionSearch.Default = new Platform.Android.ExpressionSearch();

            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) =>
            {
                // Where Android shows a dialog, an alert here is queued for the running screen's
                // accept or cancel command, or else answered at once from AlertAnswer; one with no
                // cancel button always gets true.
                if (Platform.Android.Screen.Current != null)
                {
                    Platform.Android.Screen.Current.Raise(alert);
                    return;
                }
                Out.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Accept}|{alert.Cancel}] -> {(AlertAnswer || alert.Cancel == null ? alert.Accept : alert.Cancel)}");
                alert.SetResult(AlertAnswer || alert.Cancel == null);
            });
            // Action sheets are never shown: each is answered at once with its cancel text.
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Forms), Page.ActionSheetSignalName, (page, sheet) =>
            {
                Out.WriteLine($"action sheet: {sheet.Title} -> {sheet.Cancel}");
                sheet.SetResult(sheet.Cancel);
            });
        }

        /// <summary>
        /// Shows the application's pages: every page in it or pushed modally on it, now and later, is enabled as a shown page.
        /// </summary>
        public static void Load(Application application)
        {
            application.DescendantAdded += (s, e) => Enable(e.Element);
            application.ModalPushed += (s, e) => Enable(e.Modal);
            Enable(application.MainPage);
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is IElementController controller)
                foreach (var child in controller.LogicalChildren)
                    Enable(child);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Finds the objects of type T that a layout constraint's lambda reads (its captured values).
    /// </summary>
    public class ExpressionSearch : System.Linq.Expressions.ExpressionVisitor, IExpressionSearch
    {
        private readonly List<object> _found = new List<object>();

        public List<T> FindObjects<T>(System.Linq.Expressions.Expression expression) where T : class
        {
            _found.Clear();
            Visit(expression);
            var result = new List<T>();
            foreach (var item in _found)
                if (item is T match)
                    result.Add(match);
            return result;
        }

        protected override System.Linq.Expressions.Expression VisitMember(System.Linq.Expressions.MemberExpression node)
        {
            if (node.Expression is System.Linq.Expressions.ConstantExpression constant && constant.Value != null)
            {
                var value = node.Member is FieldInfo field ? field.GetValue(constant.Value)
                    : node.Member is PropertyInfo property ? property.GetValue(constant.Value) : null;
                if (value != null)
                    _found.Add(value);
            }
            return base.VisitMember(node);
        }
    }

    /// <summary>A portrait phone screen of 360 x 640 units at 3 pixels a unit.</summary>
    public class ScreenInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>Keeps Application.Properties while the app runs.</summary>
    public class PropertiesStore : IDeserializer
    {
        static IDictionary<string, object> _properties = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult(_properties);

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            _properties = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !global::Android.App.UiThread.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always light, where Android follows the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => global::Android.App.UiThread.Post(action);

        /// <summary>
        /// Gives no ticker, where Android returns a working one.
        /// </summary>
        public Ticker CreateTicker() => null;

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => input.GetHashCode().ToString("x8");

        /// <summary>
        /// The same short string as GetHash, not an MD5 digest as on Android.
        /// </summary>
        public string GetMD5Hash(string input) => GetHash(input);

        /// <summary>
        /// Every named size is 14 here, whatever the size or element, unlike Android's per-size
        /// values.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);

        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                do
                {
                    await Task.Delay(interval);
                } while (global::Android.App.UiThread.Run(callback));
            });
        }
    }
}
