/*
 * Reads network details for INetworkService using the Activity stored by Init. The Wi-Fi IP, SSID
 * and a DevWifiInfo snapshot come from WifiManager.ConnectionInfo, while GetIPAddress resolves the
 * device's host name through DNS. Each method catches every exception, reports it with
 * App.TrackError and returns null.
 */
using LorsaLin.Droid;
using Android.Net;
using Android.Net.Wifi;
using System;
using System.Net;
using Android.Text;

using Xamarin.Forms;
using Java.Net;
using Android.App;
using LorsaLin.Utilities;
using DalraRel;

[assembly: Xamarin.Forms.Dependency(typeof(NetworkService))]
namespace LorsaLin.Droid
{
    public class NetworkService : INetworkService
    {
        private static Activity Context { get; set; }
        public static void Init(Activity context)
        {
            Context = context;
        }

        /// <summary>
        /// Returns the Wi-Fi IP address (a little-endian int) in dotted form.
        /// </summary>
        public string GetIP()
        {
            try
            {
                WifiManager wifiManager = (WifiManager)Context.GetSystemService(Android.Content.Context.WifiService);
                int ipAddress = wifiManager.ConnectionInfo.IpAddress;
                return new IPAddress((uint)ipAddress).ToString();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }

        public string GetIPAddress()
        {
            try
            {
                var ipAdresses = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                // Takes only the first resolved address, mapped to IPv4, and returns null when DNS
                // returns no addresses.
                return ipAdresses != null && ipAdresses.Length > 0 ? ipAdresses[0].MapToIPv4().ToString() : null;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }

        public string GetSSID()
        {
            try
            {
                WifiManager wifiManager = (WifiManager)Context.GetSystemService(Android.Content.Context.WifiService);
                return wifiManager.ConnectionInfo.SSID;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return (null);
            }
        }

        public DevWifiInfo GetWifiInfo()
        {
            try
            {
                WifiManager wifiManager = (WifiManager)Context.GetSystemService(Android.Content.Context.WifiService);
                // SSID, MAC, BSSID and RSSI are each read through ConnectionInfo while building
                // one DevWifiInfo.
                return new DalraRel.DevWifiInfo { SSID = wifiManager.ConnectionInfo.SSID, Mac = wifiManager.ConnectionInfo.MacAddress, BSSID = wifiManager.ConnectionInfo.BSSID, RSSI = wifiManager.ConnectionInfo.Rssi };

        }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return (null);
            }
        }
    }
}
