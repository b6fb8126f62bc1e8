// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, Forms.Init and a headless
// platform in place of the renderers. Platform services run on HeadlessDevice's UI thread
// (dispatcher, timers, ticker); the shown page is worked out after every UI work item (Shell
// content realized when current, pushed and modal pages, MainPage changes): it gets
// IsPlatformEnabled, a layout and appearing, the page it replaces disappearing, and one line
// "PAGE: <type>" on stdout. DisplayAlert is answered from HeadlessDevice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Both arguments are ignored here; Xamarin.Forms keeps the activity as its context and
        /// sets up its Android services from it.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
            => Platform.Android.HeadlessPlatform.Init();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started, stopped;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            HeadlessPlatform.Show(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null) return;
            if (!started) { started = true; application.SendStart(); }
            else if (stopped) { stopped = false; application.SendResume(); }
        }

        protected override void OnStop()
        {
            base.OnStop();
            stopped = true;
            application?.SendSleep();
        }
    }

    internal static class HeadlessPlatform
    {
        // The screen of a typical terminal, in device-independent units.
        internal static readonly Size Screen = new Size(360, 640);
        static readonly object subscriber = new object();
        static bool initialized;
        static Application app;
        static Page shownRoot, shown;

        internal static void Init()
        {
            if (initialized) return;
            initialized = true;
            Device.Info = new ScreenInfo();
            // The idiom is fixed at Phone here; Xamarin.Forms on Android picks Tablet when the
            // smallest screen width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
            {
                bool yes = HeadlessDevice.Answer(a.Title, a.Message, a.Accept, a.Cancel);
                HeadlessDevice.Post(() => a.SetResult(yes));
            });
            HeadlessDevice.AfterEachItem += Update;
        }

        internal static void Show(Application application)
        {
            app = application;
            HeadlessDevice.Post(() => { });   // the update after it shows the main page
        }

        internal static Page ShownPage => shown;

        static void Update()
        {
            var root = app?.MainPage;
            var page = Visible(root);
            if (root == shownRoot && page == shown) return;
            var oldRoot = shownRoot;
            var old = shown;
            shownRoot = root;
            shown = page;
            old?.SendDisappearing();
            if (oldRoot != root) oldRoot?.SendDisappearing();
            if (page == null) return;
            Enable(root);
            Enable(page);
            HeadlessDevice.Print("PAGE: " + page.GetType().FullName);
            page.Layout(new Rectangle(Point.Zero, Screen));
            root.SendAppearing();
            page.SendAppearing();
        }

        // The page on screen: the top modal page, else the page the root shows.
        static Page Visible(Page root)
        {
            if (root == null) return null;
            var modals = root is Shell shell ? shell.CurrentItem?.CurrentItem?.Navigation.ModalStack : root.Navigation.ModalStack;
            return Inner(modals?.Count > 0 ? modals[modals.Count - 1] : root);
        }

        static Page Inner(Page page)
        {
            switch (page)
            {
                case Shell shell:
                    // What the Shell renderer does for the current item: create its page.
                    if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                        content.GetOrCreateContent();
                    return shell.CurrentPage;
                case NavigationPage nav: return Inner(nav.CurrentPage);
                case FlyoutPage flyout: return Inner(flyout.Detail);
                case IPageContainer<Page> container: return Inner(container.CurrentPage);
                default: return page;
            }
        }

        // As each renderer does for its element: the page and every element in it, now and later.
        static void Enable(Page page)
        {
            if (page.IsPlatformEnabled) return;
            EnableTree(page);
            page.DescendantAdded += (s, e) => EnableTree(e.Element);
        }

        static void EnableTree(Element element)
        {
            foreach (var e in new[] { element }.Concat(element.Descendants()))
                if (e is VisualElement v) v.IsPlatformEnabled = true;
        }

        sealed class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(Screen.Width * 2, Screen.Height * 2);
            public override Size ScaledScreenSize => Screen;
            public override double ScalingFactor => 2;
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                Style Text(double size) => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
                return new ResourceDictionary
                {
                    [Device.Styles.TitleStyleKey] = Text(24),
                    [Device.Styles.SubtitleStyleKey] = Text(16),
                    [Device.Styles.BodyStyleKey] = Text(14),
                    [Device.Styles.CaptionStyleKey] = Text(12),
                    [Device.Styles.ListItemTextStyleKey] = Text(16),
                    [Device.Styles.ListItemDetailTextStyleKey] = Text(14),
                };
            }
        }

        // Animation frames every 16 ms on the UI thread while an animation runs.
        sealed class FrameTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer()
            {
                HeadlessDevice.TickerRunning = true;
                timer = new Timer(_ => HeadlessDevice.Post(() => SendSignals(-1)), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
                HeadlessDevice.TickerRunning = false;
            }
        }

        sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !HeadlessDevice.IsUiThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Fixed at Light whatever the system setting, where Xamarin.Forms on Android follows
            /// the device's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => HeadlessDevice.Post(action);

            public Ticker CreateTicker() => new FrameTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
                => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            // Android's text sizes in sp.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body => 16,
                NamedSize.Caption => 12,
                NamedSize.Header => 96,
                NamedSize.Subtitle => 16,
                NamedSize.Title => 24,
                _ => 14,
            };

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using var client = new HttpClient(HeadlessDevice.HttpHandler, false);
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }

            /// <summary>
            /// Throws here, where Xamarin.Forms on Android hands back the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the headless device");

            /// <summary>
            /// Only prints the line; Xamarin.Forms on Android starts an activity with the VIEW
            /// action for the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) => HeadlessDevice.Print("INTENT: android.intent.action.VIEW " + uri);

            public void QuitApplication() => HeadlessDevice.Print("QUIT");

            /// <summary>Text measured at 0.55 em a character on one line (as much as fits), else 40x40.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                string text = view switch
                {
                    Label l => l.Text ?? l.FormattedText?.ToString(),
                    Button b => b.Text,
                    Entry e => string.IsNullOrEmpty(e.Text) ? e.Placeholder : e.Text,
                    _ => null,
                };
                double fontSize = view switch { Label l => l.FontSize, Button b => b.FontSize, Entry e => e.FontSize, _ => 14 };
                // No native view is measured here. A Label reading "Salva" at font size 14 asks
                // for 5*14*0.55+16 = 54.5 by 21, and a Button with the same text asks for the same
                // width by 37. The width stops at the constraint, and text never wraps to a second
                // line, unlike Android's measuring.
                var size = text == null
                    ? new Size(40, 40)
                    : new Size(Math.Min(widthConstraint, text.Length * fontSize * 0.55 + 16), fontSize * 1.5 + (view is Label ? 0 : 16));
                return new SizeRequest(size);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Run(async () =>
                {
                    var again = true;
                    while (again)
                    {
                        await Task.Delay(interval);
                        var tick = new TaskCompletionSource<bool>();
                        HeadlessDevice.Post(() =>
                        {
                            try { tick.SetResult(callback()); }
                            catch { tick.SetResult(false); throw; }
                        });
                        again = await tick.Task;
                    }
                });
            }
        }
    }
}
