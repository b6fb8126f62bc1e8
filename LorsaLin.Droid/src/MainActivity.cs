/*
 * Launcher activity that prepares plugins and the static contexts used by the dependency services,
 * then loads the Xamarin.Forms App. Each service's static Init runs before LoadApplication, so the
 * services already hold a context when the App resolves them. The scanner classes get
 * ApplicationContext, while the download and network services get the activity itself. Pause and
 * resume are forwarded to the scanner SDK's BarcodeManager.Instance.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Com.Extbcr.Scannersdk;
using Rg.Plugins.Popup;
using Xamarin.Essentials;

namespace LorsaLin.Droid
{
    /// <summary>
    /// Listing these configuration changes keeps Android from recreating the activity on rotation,
    /// screen size, layout or UI mode changes.
    /// </summary>
    [Activity(Label = "RLAClient", Icon = "@drawable/icon", RoundIcon = "@drawable/iconRound", Theme = "@style/splashscreen", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        private BarcodeManager BMOpticon;
        public BarcodeScannerEvents bcrScannerEvents;
        public bool bcrServerConnect = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {


            // The tab bar and toolbar layouts are assigned before base.OnCreate, which uses them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            this.Window.AddFlags(WindowManagerFlags.Fullscreen);


            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);

            // ApplicationContext is passed to the scanner classes, so the context they keep is not
            // tied to this activity instance.
            BarcodeManager.Init(ApplicationContext);
            BarcodeScanService.Init(ApplicationContext);
            BarcodeReaderService_OPT.Init(ApplicationContext);

            DownloadAppService.Init(this);
            NetworkService.Init(this);
            PlaySoundService.Init(this);

            
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding the result lets Xamarin.Essentials complete its pending permission
            // requests.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The scanner SDK is paused together with the activity and resumed in OnResume.
            BarcodeManager.Instance.Pause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            BarcodeManager.Instance.Resume();
        }

    }
}
