// Stand-in for the Xamarin.Essentials package, whose netstandard build throws for every call this
// app makes. Preferences and SecureStorage are kept in JSON files in a data folder (environment
// variable LORSALIN_DATA, else ~/.lorsalin); the device is described by LORSALIN_MANUFACTURER and
// LORSALIN_MODEL; LORSALIN_PERMISSIONS=Denied makes permission requests fail; Launcher logs the
// address it opens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Does nothing in this stub, whereas Xamarin.Essentials needs this call to keep hold of
        /// the current Android activity.
        /// </summary>
        public static void Init(object activity, object bundle) { }

        public static void OnRequestPermissionsResult<T>(int requestCode, string[] permissions, T[] grantResults) { }
    }

    /// <summary>A JSON file of string values, read and written whole under a lock.</summary>
    internal class FileStore
    {
        readonly string name;
        public FileStore(string name) { this.name = name; }

        string Path
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("LORSALIN_DATA");
                if (string.IsNullOrWhiteSpace(dir))
                    dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".lorsalin");
                Directory.CreateDirectory(dir);
                return System.IO.Path.Combine(dir, name);
            }
        }

        Dictionary<string, string> Read()
        {
            var path = Path;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public string Get(string key)
        {
            lock (this) return Read().TryGetValue(key, out var v) ? v : null;
        }

        public void Set(string key, string value)
        {
            lock (this)
            {
                var all = Read();
                if (value == null) all.Remove(key); else all[key] = value;
                File.WriteAllText(Path, JsonConvert.SerializeObject(all, Formatting.Indented));
            }
        }
    }

    public static class Preferences
    {
        static readonly FileStore store = new FileStore("preferences.json");

        public static string Get(string key, string defaultValue) => store.Get(key) ?? defaultValue;

        public static int Get(string key, int defaultValue) => int.TryParse(store.Get(key), out var v) ? v : defaultValue;

        public static void Set(string key, string value) => store.Set(key, value);

        public static void Set(string key, int value) => store.Set(key, value.ToString());

        public static void Remove(string key) => store.Set(key, null);
    }

    public static class SecureStorage
    {
        static readonly FileStore store = new FileStore("securestorage.json");

        /// <summary>
        /// Values are kept as plain text in a JSON file here, whereas Xamarin.Essentials encrypts
        /// them with the Android keystore.
        /// </summary>
        public static Task<string> GetAsync(string key) => Task.FromResult(store.Get(key));

        public static Task SetAsync(string key, string value)
        {
            store.Set(key, value ?? throw new ArgumentNullException(nameof(value)));
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess { None, Internet }

    public static class Connectivity
    {
        /// <summary>The host's network is taken as the device's: Internet.</summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public struct DeviceIdiom
    {
        readonly string name;
        DeviceIdiom(string name) { this.name = name; }
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public override string ToString() => name;
    }

    public struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        public static string Manufacturer => Environment.GetEnvironmentVariable("LORSALIN_MANUFACTURER") ?? "Zebra Technologies";

        public static string Model => Environment.GetEnvironmentVariable("LORSALIN_MODEL") ?? "TC21";

        /// <summary>
        /// Fixed at 10.0 in this stub, while Xamarin.Essentials reports the Android version
        /// actually running.
        /// </summary>
        public static Version Version { get; } = new Version(10, 0);

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class AppInfo
    {
        public static string PackageName => "it.obteren.rlaclient";

        public static Version Version { get; } = new Version(1, 0);

        public static string VersionString => Version.ToString();

        public static string BuildString => "1";
    }

    public enum PermissionStatus { Unknown, Denied, Granted }

    /// <summary>The device keeps what the user granted, in the data folder.</summary>
    public static class Permissions
    {
        static readonly FileStore store = new FileStore("permissions.json");

        public abstract class BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(Enum.TryParse(store.Get(typeof(TPermission).Name), out PermissionStatus s) ? s : PermissionStatus.Unknown);

        /// <summary>The user's answer to the request: granted unless LORSALIN_PERMISSIONS says Denied.</summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            var denied = string.Equals(Environment.GetEnvironmentVariable("LORSALIN_PERMISSIONS"), "Denied", StringComparison.OrdinalIgnoreCase);
            var status = denied ? PermissionStatus.Denied : PermissionStatus.Granted;
            store.Set(typeof(TPermission).Name, status.ToString());
            return Task.FromResult(status);
        }
    }

    public static class Launcher
    {
        public static Uri LastOpened { get; private set; }

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            LastOpened = uri;
            Console.WriteLine("OPEN: " + uri);
            // Opens nothing and always reports success in this stub; Xamarin.Essentials returns
            // false when no app on the device can open the address.
            return Task.FromResult(true);
        }
    }
}
