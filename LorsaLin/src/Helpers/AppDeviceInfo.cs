/*
 * Builds one semicolon-joined line of app version, build, device model, manufacturer and OS
 * version from Xamarin.Essentials, such as "1.2;34;ModelX;MakerY;11.0".
 */
using System;

using Xamarin.Essentials;

namespace LorsaLin.Helpers
{
    public static class AppDeviceInfo
    {
        public static string DeviceInfoString
        {
            get
            {
                string separator = ";";

                string appVersion = Xamarin.Essentials.AppInfo.VersionString;
                string appBuild = Xamarin.Essentials.AppInfo.BuildString;

                var devModel = DeviceInfo.Model;
                var manufacturer = DeviceInfo.Manufacturer;
                Version version = DeviceInfo.Version;

                return
                    appVersion + separator +
                    appBuild + separator + 
                    devModel + separator + 
                    manufacturer + separator + 
                    version?.ToString();
            }
        }
    }
}
