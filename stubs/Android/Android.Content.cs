// Stand-in for Android.Content: Context with the system's receiver registry (a broadcast is
// delivered on the UI thread to every registered receiver whose filter has its action), intents
// with extras, explicit intents that start an activity, implicit ones handed to "the system"
// (a line on stdout: "INTENT: action data type").
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string WifiService = "wifi";
        public const string DownloadService = "download";

        // One registry for the device: a receiver registered through any context hears every broadcast.
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> receivers = new();

        /// <summary>The package of the manifest (Properties/AndroidManifest.xml of 003).</summary>
        public virtual string PackageName => "it.obteren.rlaclient";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            WifiService => Android.Net.Wifi.WifiManager.Instance,
            DownloadService => Android.App.DownloadManager.Instance,
            _ => null,
        };

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((receiver, filter, this));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
                if (receivers.RemoveAll(r => r.receiver == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
        }

        /// <summary>Queues delivery on the UI thread, as Android does, to the receivers registered then.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> targets;
            lock (receivers) targets = receivers.Where(r => r.filter.Matches(intent)).ToList();
            foreach (var t in targets)
                Android.App.HeadlessDevice.Post(() => t.receiver.OnReceive(t.context, intent));
        }

        /// <summary>An explicit intent starts its activity (on the UI thread); any other goes to the system.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.Component != null)
                Android.App.Activity.Start(intent);
            else
                Android.App.HeadlessDevice.Print("INTENT: " + intent);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute { }

    public class IntentFilter : Java.Lang.Object
    {
        readonly string action;

        public IntentFilter(string action) { this.action = action; }

        /// <summary>A broadcast's categories must all be in the filter; the broadcasts here carry
        /// none, so the filter's own categories never decide a match.</summary>
        public void AddCategory(string category) { }

        internal bool Matches(Intent intent) => intent.Action != null && intent.Action == action;
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        FromBackground = 0x4,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly Dictionary<string, object> extras = new();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; private set; }
        public string DataString => Data?.ToString();
        internal string MimeType { get; private set; }
        internal Type Component { get; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; MimeType = type; return this; }

        /// <summary>The flags tell Android how to start the activity; the device here has one way.</summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, long value) { extras[name] = value; return this; }

        /// <summary>The extra when it is a string, else null (as Android's getStringExtra).</summary>
        public string GetStringExtra(string name) => name != null && extras.TryGetValue(name, out var v) ? v as string : null;

        public long GetLongExtra(string name, long defaultValue)
            => name != null && extras.TryGetValue(name, out var v) && v is long l ? l : defaultValue;

        public override string ToString()
            => string.Join(" ", new[] { Action, DataString, MimeType, Component?.FullName }.Where(s => s != null));
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message = null) : base(message) { }
    }

    public class DialogClickEventArgs : EventArgs { }
}
