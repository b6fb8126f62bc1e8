/*
 * Drives the login, settings and logout screens end to end through the Driver and HeadlessDevice
 * helpers, against a test server whose port comes from Driver.Server. Every test starts from
 * either Driver.StartClean or Driver.Login. Commands are run inside Driver.Ui, then
 * Driver.WaitForPage or Driver.Wait blocks until the app reaches the expected page or state.
 * Driver.Restart shows whether the server settings and the session survive an app restart.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.App;
using DalraRel;
using Xamarin.Forms;
using Xunit;

namespace LorsaLin.Tests
{
    public class LoginTests
    {
        [Fact]
        public void SettingsKeepTheServerAndTestTheConnection()
        {
            // Starting clean means no saved session, so the login page is shown. Its
            // SettingsCommand opens the settings page, whose binder the rest of the test drives
            // directly.
            var login = Driver.StartClean();
            Driver.Ui(() => ((LoginPageViewBinder)login.BindingContext).SettingsCommand.Execute(null));
            var binder = (SettingsPageViewBinder)Driver.WaitForPage<SettingsPage>().BindingContext;

            // Sets the address and port text on the binder and runs the check. CheckButtonEnabled
            // comes back on when the check has finished, so the caller can then read
            // CheckingServerState.
            void Test(string ip, int port)
            {
                Driver.Ui(() =>
                {
                    binder.ServerIp = ip;
                    binder.ServerPort = port.ToString();
                    binder.CheckServerCommand.Execute(null);
                });
                Driver.Wait(() => binder.CheckButtonEnabled, "the check to end");
            }

            Test("127.0.0.1", Driver.Server.Port);
            Assert.Equal("OK", binder.CheckingServerState);

            // Binding to port 0 lets the system pick a free port. Stopping the listener at once
            // leaves that port with nothing listening, so the check must end with some non-empty
            // text other than OK.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int deadPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Test("127.0.0.1", deadPort);
            Assert.False(string.IsNullOrWhiteSpace(binder.CheckingServerState));
            Assert.NotEqual("OK", binder.CheckingServerState);

            // An empty address is refused with the fixed message below, even though the port is
            // the live server's.
            Test("", Driver.Server.Port);
            Assert.Equal("Server non configurato!", binder.CheckingServerState);

            // The address is set back after the empty one. The port kept is the server's, from the
            // last Test call, so after a restart SessionManager must report both values.
            Driver.Ui(() => binder.ServerIp = "127.0.0.1");
            Driver.Restart();
            Assert.Equal("127.0.0.1", SessionManager.ServerIP);
            Assert.Equal(Driver.Server.Port, SessionManager.ServerPort);
        }

        [Fact]
        public void BackFromSettingsThenATileLeadsToLoginAndLoginOpensHome()
        {
            var login = (LoginPage)Driver.StartClean();
            Driver.Ui(() => ((LoginPageViewBinder)login.BindingContext).SettingsCommand.Execute(null));
            var settings = Driver.WaitForPage<SettingsPage>();
            Driver.Ui(() => settings.BackCommand.Execute(null));
            var home = Driver.WaitForPage<HomePage>();
            Driver.Ui(() => ((HomePageViewBinder)home.BindingContext).ArrParCommand.Execute(null));
            // Same instance: the tile goes back to the existing login page rather than a new one.
            // Valid credentials typed there then reach home.
            Assert.Same(login, Driver.WaitForPage<LoginPage>());
            Driver.TypeCredentials(login, "mario", "mario1");
            Driver.WaitForPage<HomePage>();
        }

        [Fact]
        public void LoginOpensHomeAndTheSessionOutlivesARestart()
        {
            // Logging in stores the user and an IdMag of 2 for this user. A restart then opens
            // home directly because the session was saved.
            Driver.Login("anna", "anna3");
            Assert.True(SessionManager.Instance.IsUserLogged);
            Assert.Equal("anna", SessionManager.Instance.Username);
            Assert.Equal(2, SessionManager.IdMag);

            Assert.IsType<HomePage>(Driver.Restart());
            Assert.Equal("anna", SessionManager.Instance.Username);
        }

        [Fact]
        public void WrongPasswordAndServerDownShowTheAppsAlerts()
        {
            var login = (LoginPage)Driver.StartClean();
            // Printed is given the mark taken just before this attempt, so only alerts written
            // after that point count.
            var mark = Driver.Mark();
            Driver.TypeCredentials(login, "mario", "wrong");
            Driver.Wait(() => Driver.Printed("ALERT: ERRORE: ", mark), "the login error");
            Assert.IsType<LoginPage>(HeadlessDevice.CurrentPage);
            Assert.False(SessionManager.Instance.IsUserLogged);

            // With the server stopped, correct credentials end in the alert titled by
            // GenericExceptionErrors.DeviceInternetConnectionErrorTitle, and the app stays on
            // login.
            Driver.Server.Stop();
            mark = Driver.Mark();
            Driver.TypeCredentials(login, "mario", "mario1");
            Driver.Wait(() => Driver.Printed("ALERT: ERRORE: " + GenericExceptionErrors.DeviceInternetConnectionErrorTitle, mark), "the connection error");
            Assert.IsType<LoginPage>(HeadlessDevice.CurrentPage);
        }

        [Fact]
        public void LogoutFromHomeAfterConfirmingAndFromTheFlyout()
        {
            var home = Driver.Login();
            // AlertAnswer sets how the logout confirmation is answered. False declines it, so the
            // user stays on home and logged in. WaitIdle is used here because there is no page
            // change to wait for.
            HeadlessDevice.AlertAnswer = false;
            Driver.Ui(() => home.LogoutCommand.Execute(null));
            HeadlessDevice.WaitIdle();
            Assert.IsType<HomePage>(HeadlessDevice.CurrentPage);
            Assert.True(SessionManager.Instance.IsUserLogged);

            HeadlessDevice.AlertAnswer = true;
            Driver.Ui(() => home.LogoutCommand.Execute(null));
            Driver.WaitForPage<LoginPage>();
            Assert.False(SessionManager.Instance.IsUserLogged);

            Driver.TypeCredentials((LoginPage)HeadlessDevice.CurrentPage, "mario", "mario1");
            Driver.WaitForPage<HomePage>();
            // Activates the shell's menu item as the flyout path to logout. Single fails unless
            // the shell has exactly one menu item.
            Driver.Ui(() => ((Shell)Xamarin.Forms.Application.Current.MainPage).Items.OfType<IMenuItemController>().Single().Activate());
            Driver.WaitForPage<LoginPage>();
            Assert.False(SessionManager.Instance.IsUserLogged);
            // A restart after logout opens login, so the saved session was cleared as well.
            Assert.IsType<LoginPage>(Driver.Restart());
        }
    }
}
