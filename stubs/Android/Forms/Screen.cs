// Stand-in of the phone's screen and finger, and of the Xamarin.Forms activity that hosts the app (no
// rendering): after each change the shown page is written as text, and typed commands, one a line, tap,
// type, toggle, pick, drag, answer alerts and press the host's keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using NControl.Abstractions;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Kept but never read here, where Xamarin.Forms inflates the tab and tool bars from these
        /// layouts.
        /// </summary>
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        Application _application;
        bool _paused;

        /// <summary>Shows the app's pages and starts it.</summary>
        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.Current = application;
            Forms.Load(application);
            application.SendStart();
        }

        protected override void OnPause()
        {
            _paused = true;
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            if (_paused)
                _application?.SendResume();
            _paused = false;
        }
    }

    /// <summary>
    /// The screen: Run reads commands until its input ends or says quit, and writes the shown page once it has
    /// settled after each command, and whenever it changes in between. Commands: tap TEXT, type NAME: TEXT,
    /// toggle NAME, pick NAME: ITEM (a time as hh:mm), drag NAME DY (drag list: pull the list to refresh), accept,
    /// cancel, back, menu, sleep, resume, wait TEXT (until it is shown), quit. A command waits until what it names is shown.
    /// </summary>
    public class Screen
    {
        static readonly Dictionary<Type, Type> Renderers = new Dictionary<Type, Type>();

        public static Screen Current { get; private set; }

        /// <summary>How long a command waits for what it names, or the page for its changes to settle.</summary>
        public static int TimeoutMs = 15000;

        readonly global::Android.App.Activity _activity;
        readonly ConditionalWeakTable<Element, IVisualElementRenderer> _renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();
        readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        List<Shown> _shown = new List<Shown>();
        string _written;

        class Shown
        {
            public string Kind, Name;
            public object Target, Owner;
            public int Index;
        }

        public Screen(global::Android.App.Activity activity)
        {
            _activity = activity;
        }

        public static void RegisterRenderers()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var export in assembly.GetCustomAttributes<ExportRendererAttribute>())
                    Renderers[export.Target] = export.Handler;
        }

        public void Run(TextReader input)
        {
            Current = this;
            using (new Timer(_ => Write(Snapshot()), null, 1000, 1000))
            {
                Show();
                string line;
                while ((line = input.ReadLine()?.Trim()) != null && line != "quit")
                    if (line.Length > 0 && !line.StartsWith("#"))
                        Command(line);
                Current = null;
            }
        }

        /// <summary>Runs one command, waits for the page to settle, writes it and returns it.</summary>
        public string Command(string line)
        {
            Current = this;
            lock (this)
                Forms.Out.WriteLine("> " + line);
            try
            {
                Do(line);
            }
            catch (Exception e)
            {
                lock (this)
                    Forms.Out.WriteLine("! " + e.Message);
            }
            return Show();
        }

        /// <summary>Waits for the page to settle, writes it if it changed and returns it.</summary>
        public string Show()
        {
            var text = Settle();
            Write(text);
            return text;
        }

        internal void Raise(AlertArguments alert)
        {
            lock (_alerts)
                _alerts.Add(alert);
        }

        void Do(string line)
        {
            var verb = line.Split(' ')[0];
            var rest = line.Substring(verb.Length).Trim();
            var name = rest.Split(':')[0].Trim();
            var value = rest.Contains(":") ? rest.Substring(rest.IndexOf(':') + 1).Trim() : "";
            switch (verb)
            {
                case "tap":
                    var tap = Find(rest, "button", "item", "toolbar", "icon", "label");
                    UiThread.Run(() => Tap(tap));
                    break;
                case "type":
                    var entry = (Entry)Find(name, "entry").Target;
                    UiThread.Run(() =>
                    {
                        entry.Text = value;
                        entry.SendCompleted();
                    });
                    break;
                case "toggle":
                    var toggle = (Switch)Find(rest, "switch").Target;
                    UiThread.Run(() => toggle.IsToggled = !toggle.IsToggled);
                    break;
                case "pick":
                    var pick = Find(name, "picker", "time");
                    if (pick.Target is TimePicker time)
                        UiThread.Run(() => time.Time = TimeSpan.Parse(value));
                    else if (((Picker)pick.Target).Items.IndexOf(value) is int index && index >= 0)
                        UiThread.Run(() => ((Picker)pick.Target).SelectedIndex = index);
                    else
                        throw new InvalidOperationException($"{value} is not in {name}");
                    break;
                case "wait":
                    Find(rest, "label", "item", "button", "entry", "switch", "picker", "icon", "drawn", "web");
                    break;
                case "drag" when rest.StartsWith("list"):
                    var pulled = (ListView)Find("list", "list").Target;
                    UiThread.Run(pulled.BeginRefresh);
                    break;
                case "drag":
                    var dy = double.Parse(rest.Split(' ').Last(), System.Globalization.CultureInfo.InvariantCulture);
                    var drawn = (NControlView)Find(rest.Substring(0, rest.LastIndexOf(' ') + 1).Trim(), "drawn").Target;
                    var start = new NGraphics.Point(drawn.Width / 2, drawn.Height / 2);
                    var end = new NGraphics.Point(start.X, start.Y + dy);
                    UiThread.Run(() => drawn.TouchesBegan(new[] { start }));
                    UiThread.Run(() => drawn.TouchesMoved(new[] { end }));
                    UiThread.Run(() => drawn.TouchesEnded(new[] { end }));
                    break;
                case "accept":
                case "cancel":
                    var alert = Wait(() => { lock (_alerts) return _alerts.FirstOrDefault(); }, "alert");
                    lock (_alerts)
                        _alerts.Remove(alert);
                    UiThread.Run(() => alert.SetResult(verb == "accept" || alert.Cancel == null));
                    break;
                case "back":
                    _activity.PerformBackPressed();
                    break;
                case "menu":
#pragma warning disable CS0618
                    UiThread.Run(() => ((MasterDetailPage)Application.Current.MainPage).IsPresented = true);
#pragma warning restore CS0618
                    break;
                case "sleep":
                    _activity.PerformPause();
                    break;
                case "resume":
                    _activity.PerformResume();
                    break;
                default:
                    throw new InvalidOperationException("unknown command: " + verb);
            }
        }

        static void Tap(Shown shown)
        {
            switch (shown.Target)
            {
                case Button button:
                    button.SendClicked();
                    return;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    return;
                case Cell cell:
                    ((ListView)shown.Owner).NotifyRowTapped(shown.Index, cell);
                    return;
            }
            for (var element = shown.Target as Element; element != null; element = element.Parent)
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
            throw new InvalidOperationException($"{shown.Kind} {shown.Name} takes no tap");
        }

        Shown Find(string name, params string[] kinds) => Wait(() =>
        {
            Snapshot();
            var candidates = _shown.Where(s => kinds.Contains(s.Kind) && s.Name != null).ToList();
            return candidates.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(s => s.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
        }, $"{string.Join("/", kinds)} {name}");

        static T Wait<T>(Func<T> find, string what) where T : class
        {
            var end = DateTime.UtcNow.AddMilliseconds(TimeoutMs);
            for (; ; Thread.Sleep(100))
            {
                var found = find();
                if (found != null)
                    return found;
                if (DateTime.UtcNow > end)
                    throw new InvalidOperationException($"no {what} is shown");
            }
        }

        /// <summary>Waits until the page has not changed for a while.</summary>
        string Settle()
        {
            string last = null;
            var since = DateTime.UtcNow;
            var end = since.AddMilliseconds(TimeoutMs);
            while (DateTime.UtcNow < end && (last == null || DateTime.UtcNow - since < TimeSpan.FromMilliseconds(700)))
            {
                Thread.Sleep(100);
                var text = Snapshot();
                if (text != last)
                {
                    last = text;
                    since = DateTime.UtcNow;
                }
            }
            return last;
        }

        void Write(string text)
        {
            lock (this)
                if (text != null && text != _written)
                    Forms.Out.Write(_written = text);
        }

        /// <summary>The shown page as text, read on the UI thread, or null while it changes under the reading.</summary>
        string Snapshot() => UiThread.Run(ReadPage);

        string ReadPage()
        {
            try
            {
                var main = Application.Current?.MainPage;
                var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
#pragma warning disable CS0618
                if (page is MasterDetailPage flyout)
                    page = flyout.IsPresented ? flyout.Master : flyout.Detail;
#pragma warning restore CS0618
                if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                var shown = new List<Shown>();
                var text = new StringBuilder($"=== {page?.Title} ===\n");
                if (page != null)
                {
                    // Pages are laid out at a fixed 360 x 640, the scaled size of ScreenInfo,
                    // where a device lays them out in the activity's own size.
                    page.Layout(new Rectangle(0, 0, 360, 640));
                    foreach (var item in page.ToolbarItems)
                        Add(shown, text, "toolbar", item.Text, "", item);
                    string label = null;
                    Walk(page, shown, text, ref label, null);
                }
                lock (_alerts)
                    foreach (var alert in _alerts)
                        text.AppendLine($"alert: {alert.Title}: {alert.Message} [{alert.Accept}|{alert.Cancel}]");
                _shown = shown;
                return text.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        static void Add(List<Shown> shown, StringBuilder text, string kind, string name, string value, object target, object owner = null, int index = 0)
        {
            shown.Add(new Shown { Kind = kind, Name = name, Target = target, Owner = owner, Index = index });
            text.AppendLine($"{kind}: {name}{value}");
        }

        /// <summary>
        /// Writes an element and what it holds. A control without a name of its own is named by the label before
        /// it (a switch by a label beside it, if there is one); inside a list item (cells is not null) the labels make up the item's text.
        /// </summary>
        void Walk(Element element, List<Shown> shown, StringBuilder text, ref string label, List<string> cells)
        {
            if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity == 0))
                return;
            if (element is VisualElement rendered && Renderers.Keys.FirstOrDefault(t => t.IsInstanceOfType(element)) is Type target
                && !_renderers.TryGetValue(element, out _))
            {
                // Made with no arguments, whereas Xamarin.Forms Android renderers are built with a
                // Context.
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(Renderers[target]);
                _renderers.Add(element, renderer);
                lock (this)
                    Forms.Out.WriteLine($"render {element.GetType().Name} with {renderer.GetType().Name}");
                renderer.SetElement(rendered);
            }
            switch (element)
            {
                case Label text1 when !string.IsNullOrWhiteSpace(text1.Text ?? text1.FormattedText?.ToString()):
                    label = text1.Text ?? text1.FormattedText.ToString();
                    if (cells != null)
                        cells.Add(label);
                    else
                        Add(shown, text, "label", label, "", text1);
                    break;
                case Entry entry:
                    Add(shown, text, "entry", entry.Placeholder ?? label ?? entry.Text, " = " + entry.Text, entry);
                    break;
                case Button button:
                    var glyph = button.Text?.Length == 1 && button.Text[0] >= '\ue000' && button.Text[0] <= '\uf8ff';
                    Add(shown, text, "button", glyph ? $"U+{(int)button.Text[0]:X4}" : button.Text, button.IsEnabled ? "" : " (disabled)", button);
                    break;
                case Switch toggle:
                    var beside = ((IElementController)toggle.Parent)?.LogicalChildren.OfType<Label>().FirstOrDefault(l => l.IsVisible)?.Text;
                    Add(shown, text, "switch", beside ?? label, toggle.IsToggled ? " = on" : " = off", toggle);
                    break;
                case Picker picker:
                    Add(shown, text, "picker", picker.Title ?? label, $" = {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} [{string.Join(", ", picker.Items)}]", picker);
                    break;
                case TimePicker time:
                    Add(shown, text, "time", label, " = " + time.Time.ToString(@"hh\:mm"), time);
                    break;
                case ActivityIndicator busy when busy.IsRunning:
                    Add(shown, text, "busy", "", "", busy);
                    break;
                case WebView web when web.Source is HtmlWebViewSource html:
                    Add(shown, text, "web", Regex.Replace(Regex.Replace(html.Html ?? "", "<[^>]*>", " "), @"\s+", " ").Trim(), "", web);
                    break;
                case NControlView drawn:
                    Add(shown, text, "drawn", drawn.GetType().Name, "", drawn);
                    break;
                case ListView list:
                    shown.Add(new Shown { Kind = "list", Name = "list", Target = list });
                    var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var i = 0; i < items.Count; i++)
                        WalkCell(items[i], shown, text, list, i);
                    return;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                                    && !((IElementController)view).LogicalChildren.OfType<Label>().Any():
                    var resource = view.GetType().GetProperty("SvgResource")?.GetValue(view) as string;
                    Add(shown, text, "icon", resource?.Split('.').Reverse().Skip(1).FirstOrDefault() ?? view.GetType().Name, "", view);
                    break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, shown, text, ref label, cells);
        }

        /// <summary>
        /// Writes a list item as the text of its labels. A control in it is named with the row's number (from 1),
        /// e.g. "icon: Pencil 2", and written indented below it.
        /// </summary>
        void WalkCell(Cell cell, List<Shown> shown, StringBuilder text, ListView owner, int index)
        {
            var parts = new List<string>();
            var controls = new List<Shown>();
            var inner = new StringBuilder();
            string label = null;
            if (cell is TextCell textCell)
                parts.AddRange(new[] { textCell.Text, textCell.Detail }.Where(s => !string.IsNullOrEmpty(s)));
            else if (cell is ViewCell viewCell && viewCell.View != null)
                Walk(viewCell.View, controls, inner, ref label, parts);
            Add(shown, text, "item", string.Join(" | ", parts), "", cell, owner, index);
            var lines = inner.ToString().Split('\n').Where(l => l.Length > 0).ToList();
            for (var i = 0; i < controls.Count; i++)
            {
                var named = $"{controls[i].Name ?? controls[i].Kind} {index + 1}";
                text.AppendLine($"  {controls[i].Kind}: {named}{lines[i].Substring(controls[i].Kind.Length + 2 + (controls[i].Name?.Length ?? 0))}");
                controls[i].Name = named;
            }
            shown.AddRange(controls);
        }
    }
}
