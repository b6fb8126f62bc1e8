// Stand-in for the small Mono.Android types 003 names: runtime attributes, manifest enums,
// Bundle, Window, key codes, Toast, the cursor interface, the support FileProvider and
// Android.OS.Environment (external storage is a folder under the data folder).
using System;
using System.IO;

namespace Android.Runtime
{
    /// <summary>Marks a parameter bound from a Java int constant; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Library resource ids are final in a single-assembly app: nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The device's shared storage: sdcard under the data folder (LORSALIN_DATA, else ~/.lorsalin).</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var data = System.Environment.GetEnvironmentVariable("LORSALIN_DATA");
                if (string.IsNullOrWhiteSpace(data))
                    data = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".lorsalin");
                return new Java.IO.File(Path.Combine(data, "sdcard"));
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
            => new Java.IO.File(Path.Combine(ExternalStorageDirectory.ToString(), type));
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { Fullscreen = 0x400 }

    public class Window : Java.Lang.Object
    {
        /// <summary>There is no screen: the window has nothing to change.</summary>
        public void AddFlags(WindowManagerFlags flags) { }
    }

    public enum Keycode { Back = 4 }

    public class KeyEvent : Java.Lang.Object { }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0 }

    /// <summary>A toast is a line on stdout: "TOAST: text".</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Android.App.HeadlessDevice.Print("TOAST: " + text);
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }
}

namespace Android.Text
{
    // 003's NetworkService imports this namespace but calls nothing in it.
    internal static class NamespaceMarker { }
}

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>content://authority/external/&lt;path under external storage&gt; (else the file name).</summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            var root = Android.OS.Environment.ExternalStorageDirectory.ToString();
            var rel = Path.GetRelativePath(root, file.ToString());
            var path = rel.StartsWith("..") ? Path.GetFileName(file.ToString()) : "external/" + rel.Replace('\\', '/');
            return Android.Net.Uri.Parse("content://" + authority + "/" + path);
        }
    }
}
