/*
 * Covers the home page and the printer association through Driver logins. The checks include the
 * logged-in user's printer, the tiles that open the arrivals pages, and a modal page that must not
 * open twice. ScanPrinterLabel runs one scenario for three manufacturers, varying only the scanner
 * call and the page that receives the scan. The last test checks that the settings page shows each
 * scan and that scanning still works after a barcode reset.
 */
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace LorsaLin.Tests
{
    public class HomeTests
    {
        static HomePageViewBinder Binder(HomePage home) => (HomePageViewBinder)home.BindingContext;

        [Fact]
        public void HomeShowsUserAndPrinterAndItsTilesOpenThePages()
        {
            var home = Driver.Login("mario", "mario1");
            Assert.Equal("PRT01", Binder(home).SelectedPrinterCode);
            Assert.Contains("[1]", home.TopBarTitle);

            Driver.Ui(() => Binder(home).ArrParCommand.Execute(null));
            var arrDep = Driver.WaitForPage<ArrDepPage>();
            Driver.Ui(() => arrDep.GoHomeCommand.Execute(null));
            Driver.WaitForPage<HomePage>();
            Driver.Ui(() => Binder(home).DirArrCommand.Execute(null));
            Driver.WaitForPage<DirArrPage>();

            // Login starts clean again. luca has no printer, so the code is null and the page's
            // indicator is off.
            home = Driver.Login("luca", "luca2");
            Assert.Null(Binder(home).SelectedPrinterCode);
            Assert.False(home.PrinterSet);
        }

        [Fact]
        public void AModalPageAlreadyShownIsNotOpenedAgain()
        {
            Driver.Login();
            // Navigation is read on the UI thread. Two PushModalSingleAsync calls with the same
            // page type must leave a single modal.
            var nav = Driver.Ui(() => Shell.Current.Navigation);
            for (int i = 0; i < 2; i++)
                Driver.Ui(() => nav.PushModalSingleAsync(new Views.AboutPage()));
            HeadlessDevice.WaitIdle();
            Assert.Single(nav.ModalStack);
        }

        /// <summary>
        /// luca has no printer; scanning a printer label on the page shown associates it, an unknown
        /// one leaves the association as it was.
        /// </summary>
        static void ScanPrinterLabel(string manufacturer, Action<string> scan, Func<HomePage, ContentBasePage> openPage)
        {
            // The manufacturer passed to Login is what the stubbed DeviceInfo reports, so the app
            // uses that maker's scanner path. openPage returns the page that should react to the
            // scan.
            var page = openPage(Driver.Login("luca", "luca2", manufacturer));
            scan("@PRPRT02");
            Driver.Wait(() => SessionManager.Instance.SelectedPrinterCode == "PRT02", "the printer to be associated");
            // The property is read by reflection because the page is typed only as
            // ContentBasePage.
            Driver.Wait(() => (bool)page.GetType().GetProperty("PrinterSet").GetValue(page), "the printer indicator");

            scan("@PRNOSUCH");
            // WaitIdle lets the unknown label be handled before checking that PRT02 is still set.
            Android.App.HeadlessDevice.WaitIdle();
            Assert.Equal("PRT02", SessionManager.Instance.SelectedPrinterCode);

            // Restart starts a new MainActivity without clearing the data folder, so the
            // association must survive and home is expected to show.
            var home = (HomePage)Driver.Restart();
            Driver.Wait(() => Binder(home).SelectedPrinterCode == "PRT02", "the printer after a restart");
        }

        [Fact]
        public void ZebraScanOnHomeAssociatesThePrinter()
        {
            ScanPrinterLabel("Zebra Technologies", Driver.ScanZebra, home => home);
        }

        [Fact]
        public void HoneywellScanOnArrivalsAssociatesThePrinter()
        {
            ScanPrinterLabel("Honeywell", data => Honeywell.AIDC.CrossPlatform.Device.Scan(data), home =>
            {
                Driver.Ui(() => Binder(home).ArrParCommand.Execute(null));
                return Driver.WaitForPage<ArrDepPage>();
            });
        }

        [Fact]
        public void OpticonScanOnDirectArrivalsAssociatesThePrinter()
        {
            // The Opticon stub device delivers the data as a CODE128 scan.
            ScanPrinterLabel("Opticon", data => Com.Extbcr.Scannersdk.ScannerDevice.Scan(data, Com.Extbcr.Scannersdk.CodeID.CODE128), home =>
            {
                Driver.Ui(() => Binder(home).DirArrCommand.Execute(null));
                return Driver.WaitForPage<DirArrPage>();
            });
        }

        [Fact]
        public void SettingsShowsEachScanAndResetKeepsScanning()
        {
            var home = Driver.Login();
            Driver.OpenFromFlyout("Impostazioni");
            var settings = Driver.WaitForPage<SettingsPage>();
            var entry = settings.FindByName<Entry>("bcEntry");
            Driver.ScanZebra("L1001B");
            Driver.Wait(() => entry.Text == "L1001B", "the scan in the test entry");

            // The button is looked up by text without the IsVisible check that Driver.Click adds.
            // Scans must still reach the entry after the reset.
            Driver.Ui(() => settings.Descendants().OfType<Button>().Single(b => b.Text == "RESET BARCODE").SendClicked());
            Assert.Equal("Barcode riavviato", Driver.AnswerMessage());
            Driver.ScanZebra("L1001C");
            Driver.Wait(() => entry.Text == "L1001C", "a scan after the reset");
        }
    }
}
