/*
 * Tests the settings page, the app update flow, the About link and remote data calls, each after
 * Driver.Login. HTTP is redirected by swapping HeadlessDevice.HttpHandler, and permission answers
 * are set through an environment variable. Both are restored in finally blocks so later tests see
 * the previous behaviour. Outcomes are read from device output lines marked with Driver.Mark and
 * from Xamarin.Essentials.Launcher.LastOpened.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using DalraRel;
using Xamarin.Forms;
using Xunit;

namespace LorsaLin.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Opens settings through the flyout item named "Impostazioni" and returns the page's
        /// binder.
        /// </summary>
        static SettingsPageViewBinder OpenSettings()
        {
            Driver.OpenFromFlyout("Impostazioni");
            return (SettingsPageViewBinder)Driver.WaitForPage<SettingsPage>().BindingContext;
        }

        [Fact]
        public void SettingsShowTheDeviceAndClearingDataLeadsToLogin()
        {
            Driver.Login();
            var binder = OpenSettings();
            Assert.True(IPAddress.TryParse(binder.DeviceIP, out _));
            var wifi = (Android.Net.Wifi.WifiManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.WifiService);
            // The Wi-Fi info's integer address is turned into bytes with BitConverter and then
            // into dotted text. INetworkService.GetIP must give the same text.
            Assert.Equal(new IPAddress(BitConverter.GetBytes(wifi.ConnectionInfo.IpAddress)).ToString(), DependencyService.Get<INetworkService>().GetIP());
            Assert.Equal("PRT01", binder.PrinterCode);

            // Clearing data logs the user out, empties the server address and leaves the port at
            // 15000. The next restart then shows login.
            Driver.Click(HeadlessDevice.CurrentPage, "CANCELLA DATI");
            Assert.False(SessionManager.Instance.IsUserLogged);
            Assert.Null(SessionManager.ServerIP);
            Assert.Equal(15000, SessionManager.ServerPort);
            Assert.IsType<LoginPage>(Driver.Restart());
        }

        /// <summary>
        /// Serves the update file at any address, as the download site would.
        /// </summary>
        sealed class UpdateSite : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
                => Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(new byte[] { 80, 75, 3, 4 }) });
        }

        [Fact]
        public void UpdateDownloadsThenInstallsOrOpensTheDownloadPage()
        {
            Driver.Login();
            var binder = OpenSettings();
            // The previous handler is kept so the finally block can put it back.
            var handler = HeadlessDevice.HttpHandler;
            HeadlessDevice.HttpHandler = new UpdateSite();
            try
            {
                var mark = Driver.Mark();
                Driver.Ui(() => binder.UpdateAppCommand.Execute(null));
                // The update is expected to show the ShowNote activity, then send a VIEW intent to
                // install. The DOWNLOAD output line records which file was fetched.
                Driver.Wait(() => Driver.Printed("ACTIVITY: LorsaLin.Droid.ShowNote", mark), "the update activity");
                Driver.Wait(() => Driver.Printed("INTENT: android.intent.action.VIEW", mark), "the install intent");
                Assert.True(Driver.Printed("DOWNLOAD: https://downloads.example/it.obteren.rlaclient.apk", mark));
            }
            finally
            {
                HeadlessDevice.HttpHandler = handler;
            }

            // This command opens the download page in the launcher. The wait matches the full
            // address.
            Driver.Ui(() => binder.OpenDownloadPageCommand.Execute(null));
            Driver.Wait(() => Xamarin.Essentials.Launcher.LastOpened?.ToString() == "https://www.updates.example/index_app.php?app=it.obteren.rlaclient.apk", "the download page");
        }

        [Fact]
        public void RefusedPermissionsOpenTheDownloadPage()
        {
            Driver.Login();
            var binder = OpenSettings();
            // With permissions reported as denied, the update falls back to the download page and
            // never shows the ShowNote activity.
            Environment.SetEnvironmentVariable("LORSALIN_PERMISSIONS", "Denied");
            try
            {
                var mark = Driver.Mark();
                Driver.Ui(() => binder.UpdateAppCommand.Execute(null));
                Driver.Wait(() => Xamarin.Essentials.Launcher.LastOpened?.Query == "?app=it.obteren.rlaclient.apk", "the download page");
                Assert.False(Driver.Printed("ACTIVITY: LorsaLin.Droid.ShowNote", mark));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORSALIN_PERMISSIONS", null);
            }
        }

        [Fact]
        public void AboutOpensTheWebSite()
        {
            Driver.Login();
            Driver.OpenFromFlyout("About");
            var page = Driver.WaitForPage<Views.AboutPage>();
            Driver.Ui(() => ((RLAClient.ViewModels.AboutViewModel)page.BindingContext).OpenWebCommand.Execute(null));
            // Only the host of the opened address is checked.
            Driver.Wait(() => Xamarin.Essentials.Launcher.LastOpened?.Host == "www.obteren.it", "the web site");
        }

        [Fact]
        public async Task RemoteCallsNoScreenMakesWork()
        {
            Driver.Login();
            // These services are called directly, with no page involved.
            var utl = RemoteDataManager.Instance.UtlDataService;
            var sent = await utl.SendDevInfo(new DevSysInfo { DevID = "dev-1", DevModel = "TC21", UserID = "1" });
            Assert.True(sent.Element.Success);

            var parameters = await utl.GetParameter(SessionManager.Instance.UserId);
            // The parameter comes back as a boxed long, so the expected value must be 1L for
            // Assert.Equal to match.
            Assert.Equal(1L, parameters.Element.Parameters["IdMag"]);

            var docs = RemoteDataManager.Instance.DocDataService;
            // Looking up by row id 1002 with the flag set returns trip 100 holding only that row.
            // Looking up by label text returns the trip of that label, 101.
            var byRow = await docs.GetTravel(1002L, true, EN_ARRDEP.ARR, SessionManager.IdMag);
            Assert.Equal(100, byRow.Element.Viaggio.IDViaggio);
            Assert.Equal(1002, byRow.Element.Viaggio.Rows.Single().IDDettViaggio);

            var byLabel = await docs.GetTravel("L1011A", false, EN_ARRDEP.ARR, SessionManager.IdMag);
            Assert.Equal(101, byLabel.Element.Viaggio.IDViaggio);
        }
    }
}
