// Stand-in for Android.Net.Uri, the Wi-Fi manager (the host's address, an emulator-like
// network) and Android.Media (a sound played is a line on stdout: "SOUND: ...").
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        internal static readonly WifiManager Instance = new WifiManager();

        public WifiInfo ConnectionInfo => new WifiInfo();
    }

    /// <summary>The connection as an Android device reports it without location permission's
    /// extras: quoted SSID, the privacy MAC, the IPv4 address as a little-endian int.</summary>
    public class WifiInfo : Java.Lang.Object
    {
        public string SSID => "\"AndroidWifi\"";
        public string BSSID => "02:00:00:00:00:00";
        public string MacAddress => "02:00:00:00:00:00";
        public int Rssi => -50;

        public int IpAddress
        {
            get
            {
                var ip = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;
                return System.BitConverter.ToInt32(ip.GetAddressBytes(), 0);
            }
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2, Alarm = 4 }

    public class MediaPlayer : Java.Lang.Object
    {
        readonly int resid;
        MediaPlayer(int resid) { this.resid = resid; }

        public static MediaPlayer Create(Android.Content.Context context, int resid) => new MediaPlayer(resid);

        /// <summary>Raised on the UI thread when the sound has played to its end.</summary>
        public event System.EventHandler Completion;

        public void Start()
        {
            Android.App.HeadlessDevice.Print("SOUND: resource 0x" + resid.ToString("x8"));
            Android.App.HeadlessDevice.Post(() => Completion?.Invoke(this, System.EventArgs.Empty));
        }

        /// <summary>There is no native player here: nothing to free.</summary>
        public void Release() { }
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
            => Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Alarm ? "alarm_alert" : "notification_sound"));

        public static Ringtone GetRingtone(Android.Content.Context context, Android.Net.Uri uri) => new Ringtone(uri);
    }

    public class Ringtone : Java.Lang.Object
    {
        readonly Android.Net.Uri uri;
        internal Ringtone(Android.Net.Uri uri) { this.uri = uri; }

        public void Play() => Android.App.HeadlessDevice.Print("SOUND: " + uri);
    }
}
