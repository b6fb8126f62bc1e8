using System;
using System.Linq;
using System.Reflection;
using Android.App;
using LorsaLin.Droid;
using Rg.Plugins.Popup.Services;
using Server;
using Xamarin.Forms;
using Xunit;

namespace LorsaLin.Tests
{
    /// <summary>
    /// Drives the app as a user would, on the headless device, against the backend replacement.
    /// </summary>
    public static class Driver
    {
        public static BackendServer Server { get; private set; }

        static bool launched;

        /// <summary>
        /// A new empty device and fresh server data; the app is then started.
        /// </summary>
        public static Page StartClean(string manufacturer = "Zebra Technologies")
        {
            EndProcess();
            TestData.UseTempFolder();
            SessionManager.Instance.CleanUserData();
            Environment.SetEnvironmentVariable("LORSALIN_MANUFACTURER", manufacturer);
            Server?.Stop();
            Server = BackendServer.Start(0);
            SessionManager.ServerIP = "127.0.0.1";
            SessionManager.ServerPort = Server.Port;
            RemoteDataManager.NewInstance();
            return Launch();
        }

        /// <summary>
        /// What Android does when the app is started again: a new MainActivity.
        /// </summary>
        public static Page Restart()
        {
            EndProcess();
            return Launch();
        }

        /// <summary>
        /// What the end of the app's process takes with it: its popups, its activities and its
        /// scanner manager, whose service forgets it.
        /// </summary>
        static void EndProcess()
        {
            HeadlessDevice.WaitIdle();
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                HeadlessDevice.RunOnUiThread(() => PopupNavigation.Instance.PopAsync());
            if (!launched)
                return;
            while (HeadlessDevice.CurrentActivity != null)
            {
                HeadlessDevice.CurrentActivity.Finish();
                HeadlessDevice.WaitIdle();
            }
            HeadlessDevice.RunOnUiThread(async () =>
            {
                await BarcodeManager.Instance.Dispose();
                if (App.MANUFACTORER == EN_MANUFACTORER.OPTICON)
                    DependencyService.Get<IBarcodeReaderService_OPT>().ScanDataCollected = null;
                else if (App.MANUFACTORER != EN_MANUFACTORER.HONEYWELL)
                    DependencyService.Get<IBarcodeScanService>().ScanDataCollected = null;
            });
        }

        static Page Launch()
        {
            HeadlessDevice.AlertAnswer = true;
            // A new process has no scanner manager yet: the app makes it when it resumes.
            typeof(BarcodeManager).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            launched = true;
            HeadlessDevice.Launch<MainActivity>();
            HeadlessDevice.WaitIdle();
            return HeadlessDevice.CurrentPage;
        }

        public static T WaitForPage<T>() where T : Page
        {
            Assert.True(HeadlessDevice.WaitFor(() => HeadlessDevice.CurrentPage is T), "expected " + typeof(T).Name + ", shown " + HeadlessDevice.CurrentPage?.GetType().Name);
            return (T)HeadlessDevice.CurrentPage;
        }

        public static HomePage Login(string user = "mario", string password = "mario1", string manufacturer = "Zebra Technologies")
        {
            var page = StartClean(manufacturer) as LoginPage ?? WaitForPage<LoginPage>();
            TypeCredentials(page, user, password);
            return WaitForPage<HomePage>();
        }

        public static void TypeCredentials(LoginPage page, string user, string password)
        {
            Ui(() =>
            {
                var binder = (LoginPageViewBinder)page.BindingContext;
                binder.LoginUser = user;
                binder.LoginPassword = password;
                binder.LoginCommand.Execute(null);
            });
        }

        /// <summary>
        /// Taps an entry of the flyout menu.
        /// </summary>
        public static void OpenFromFlyout(string title)
        {
            Ui(() =>
            {
                var shell = Shell.Current;
                var content = shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items).Single(c => c.Title == title);
                ((IShellController)shell).OnFlyoutItemSelected(content);
            });
        }

        /// <summary>
        /// Taps a row of the list on the page.
        /// </summary>
        public static void Tap(Element page, object item)
        {
            Ui(() => page.Descendants().OfType<ListView>().First(l => l.IsVisible).SelectedItem = item);
        }

        /// <summary>
        /// Taps the button with that text.
        /// </summary>
        public static void Click(Element page, string text)
        {
            Ui(() => page.Descendants().OfType<Button>().Single(b => b.Text == text && b.IsVisible).SendClicked());
        }

        /// <summary>
        /// Opens a page from the list and leaves it by its "&lt;" and then by the device's back key:
        /// each time the list is shown again, with no error on the UI thread.
        /// </summary>
        public static void GoBackTwiceTo<TPage>(Page list, Action open, Func<TPage, System.Windows.Input.ICommand> backCommand) where TPage : Page
        {
            var errors = HeadlessDevice.Errors.Count;
            foreach (Action back in new Action[] { () => backCommand((TPage)HeadlessDevice.CurrentPage).Execute(null), () => Shell.Current.SendBackButtonPressed() })
            {
                open();
                WaitForPage<TPage>();
                Ui(back);
                Wait(() => HeadlessDevice.CurrentPage == list, "the list to show again");
            }
            Assert.Equal(errors, HeadlessDevice.Errors.Count);
        }

        public static void Ui(Action action) => HeadlessDevice.RunOnUiThread(action);

        public static T Ui<T>(Func<T> func) => HeadlessDevice.RunOnUiThread(func);

        public static void Wait(Func<bool> condition, string what)
        {
            Assert.True(HeadlessDevice.WaitFor(condition), "timed out waiting for " + what + "; last lines: " + string.Join(" | ", HeadlessDevice.Output.Skip(Math.Max(0, HeadlessDevice.Output.Count - 8)))
                + "; errors: " + string.Join(" | ", HeadlessDevice.Errors));
        }

        /// <summary>
        /// How many lines the device has printed so far, to look only at what follows.
        /// </summary>
        public static int Mark() => HeadlessDevice.Output.Count;

        public static bool Printed(string text, int from = 0) => HeadlessDevice.Output.Skip(from).Any(l => l.Contains(text));

        /// <summary>
        /// A scan as the DataWedge service of a Zebra-like terminal broadcasts it.
        /// </summary>
        public static void ScanZebra(string data)
        {
            HeadlessDevice.ScanDataWedge(data);
            HeadlessDevice.WaitIdle();
        }

        public static T TopPopup<T>() where T : Page
        {
            Wait(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is T, typeof(T).Name);
            return (T)(Page)PopupNavigation.Instance.PopupStack.Last();
        }

        /// <summary>
        /// Taps OK (or Sì) on the message popup on top and gives its text.
        /// </summary>
        public static string AnswerMessage(bool yes = true)
        {
            var popup = TopPopup<PopUpMsg>();
            var text = popup.Question;
            Ui(() => (yes ? popup.OkCommand : popup.CancelCommand).Execute(null));
            Wait(() => !PopupNavigation.Instance.PopupStack.Contains(popup), "the message to close");
            return text;
        }
    }
}
