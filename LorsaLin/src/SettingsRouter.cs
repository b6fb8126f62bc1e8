/*
 * Handles navigation out of settings and app updates. GoBack returns to the home page. UpdateApp
 * builds the APK name from the package name, makes sure storage read and write permissions are
 * granted, and asks a platform dependency service to download the file. When permissions are
 * refused or any step throws, it opens the update index page in the browser instead.
 */
using System;
using LorsaLin.Utilities.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaLin
{
    public class SettingsRouter : ISettingsRouter
    {
        private ISettingsView _view;

        public SettingsRouter(ISettingsView view)
        {
            _view = view;
        }

        public void GoBack()
        {
            App.GoHome();
        }

        public async void UpdateApp()
        {
            string baseUrl = "https://www.updates.example/";
            string indexUrl = "https://www.updates.example/index_app.php";
            string url = "";
            try
            {
                // For a package name "com.x.y", the file becomes "com.x.y.apk", which is then
                // appended to baseUrl.
                url = $"{AppInfo.PackageName}.apk";
                indexUrl = $"https://www.updates.example/index_app.php?app={AppInfo.PackageName}.apk";
                url = $"{baseUrl}{url}";

                var statusW = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                var statusR = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                // Permissions are requested only if either one is missing, and both must be
                // granted after the request for the download to go ahead.
                if (statusR != PermissionStatus.Granted || statusW != PermissionStatus.Granted)
                {
                    PermissionStatus nStatusW = await Permissions.RequestAsync<Permissions.StorageWrite>();
                    PermissionStatus nStatusR = await Permissions.RequestAsync<Permissions.StorageRead>();

                    if (nStatusR != PermissionStatus.Granted || nStatusW != PermissionStatus.Granted)
                    {
                        await Launcher.TryOpenAsync(new Uri(indexUrl));
                        return;
                    }
                }
                // Any exception from resolving or calling the download service lands in the catch
                // below, which falls back to the browser.
                DependencyService.Get<IDownloadAppService>().DownloadApk(url);
            }
            catch (Exception exc)
            {
                // indexUrl holds the query form if the assignment inside the try ran, and the
                // plain index address otherwise. The page is opened before the error is tracked.
                await Launcher.TryOpenAsync(new Uri(indexUrl));
                App.TrackError(exc);
            }
        }

        public async void OpenDownloadPage()
        {
            try
            {
                // Failures here are only tracked and have no fallback.
                await Launcher.TryOpenAsync(new Uri($"https://www.updates.example/index_app.php?app={AppInfo.PackageName}.apk"));
            }
            catch (Exception exc)
            {
                App.TrackError(exc);
            }
        }

    }
}
