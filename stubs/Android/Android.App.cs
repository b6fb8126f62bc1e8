// Stand-in for Android.App: activities and their lifecycle (a back stack; starting one pauses
// and stops the one below, finishing one resumes it), the application context, alert dialogs
// (answered by HeadlessDevice.AlertAnswer) and the download manager (HTTP GET into external
// storage, then the ACTION_DOWNLOAD_COMPLETE broadcast).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool NoHistory { get; set; }
        public bool ExcludeFromRecents { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        // The task's back stack, the shown activity last; touched on the UI thread only.
        static readonly List<Activity> stack = new();
        bool finishing;

        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        /// <summary>
        /// Returns false for every key here, Back included; Android's Activity claims the Back key
        /// on key down and finishes the activity when the key is released.
        /// </summary>
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;

        public void Finish()
        {
            if (finishing) return;
            finishing = true;
            HeadlessDevice.Post(() =>
            {
                bool shown = Top == this;
                if (shown) OnPause();
                stack.Remove(this);
                if (shown)
                {
                    // Android calls onRestart before onStart when a stopped activity comes back;
                    // this stub has no OnRestart, so only OnStart and OnResume run on the activity
                    // below.
                    Top?.OnStart();
                    Top?.OnResume();
                    OnStop();
                }
            });
        }

        internal static Activity Top => stack.LastOrDefault();

        internal static IEnumerable<Activity> Stack => stack;

        /// <summary>Creates the intent's activity on the UI thread and takes it to resumed.</summary>
        internal static void Start(Intent intent) => HeadlessDevice.Post(() =>
        {
            var below = Top;
            below?.OnPause();
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            stack.Add(activity);
            HeadlessDevice.Print("ACTIVITY: " + intent.Component.FullName);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
            below?.OnStop();
        });
    }

    /// <summary>Shown as an "ALERT:" line; the button HeadlessDevice.AlertAnswer picks is clicked next on the UI thread.</summary>
    public class AlertDialog : Java.Lang.Object
    {
        readonly Builder b;
        AlertDialog(Builder builder) { b = builder; }

        public void Show()
        {
            bool positive = HeadlessDevice.Answer(b.title, b.message, b.positiveText, b.negativeText);
            var handler = positive ? b.positive : b.negative;
            HeadlessDevice.Post(() => handler?.Invoke(this, new DialogClickEventArgs()));
        }

        public class Builder : Java.Lang.Object
        {
            internal string title, message, positiveText, negativeText;
            internal EventHandler<DialogClickEventArgs> positive, negative;

            /// <summary>
            /// The context is ignored here; Android's builder takes its theme from it.
            /// </summary>
            public Builder(Context context) { }

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positiveText = text; positive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negativeText = text; negative = handler; return this; }
            public AlertDialog Create() => new AlertDialog(this);
        }
    }

    /// <summary>
    /// Android also reports Pending (1) and Paused (4); this stub has neither, so a download goes
    /// straight from Running to Successful or Failed.
    /// </summary>
    public enum DownloadStatus { Running = 2, Successful = 8, Failed = 16 }

    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ExtraDownloadId = "extra_download_id";
        public const string ColumnStatus = "status";
        public const string ColumnLocalUri = "local_uri";
        static readonly string[] columns = { "_id", ColumnStatus, ColumnLocalUri };

        internal static readonly DownloadManager Instance = new DownloadManager();
        readonly Dictionary<long, object[]> rows = new();

        /// <summary>Downloads in the background; when done (or failed) broadcasts ACTION_DOWNLOAD_COMPLETE with the id.</summary>
        public long Enqueue(Request request)
        {
            long id;
            lock (rows)
            {
                id = rows.Count + 1;
                rows[id] = new object[] { id, (int)DownloadStatus.Running, null };
            }
            Task.Run(async () =>
            {
                var row = new object[] { id, (int)DownloadStatus.Failed, null };
                try
                {
                    using var client = new HttpClient(HeadlessDevice.HttpHandler, false);
                    var bytes = await client.GetByteArrayAsync(request.Uri.ToString());
                    Directory.CreateDirectory(Path.GetDirectoryName(request.Destination));
                    File.WriteAllBytes(request.Destination, bytes);
                    row = new object[] { id, (int)DownloadStatus.Successful, "file://" + request.Destination };
                    HeadlessDevice.Print("DOWNLOAD: " + request.Uri + " -> " + request.Destination);
                }
                catch (Exception e)
                {
                    HeadlessDevice.Print("DOWNLOAD FAILED: " + request.Uri + ": " + e.Message);
                }
                lock (rows) rows[id] = row;
                var done = new Intent(ActionDownloadComplete);
                done.PutExtra(ExtraDownloadId, id);
                Application.Context.SendBroadcast(done);
            });
            return id;
        }

        public ICursor InvokeQuery(Query query)
        {
            lock (rows)
                return new Cursor(rows.Where(r => query.Ids == null || query.Ids.Contains(r.Key)).Select(r => r.Value).ToList());
        }

        public class Request : Java.Lang.Object
        {
            internal readonly Android.Net.Uri Uri;
            internal string Destination;

            public Request(Android.Net.Uri uri) { Uri = uri; }

            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                Destination = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(dirType).ToString(), subPath);
                return this;
            }
        }

        public class Query : Java.Lang.Object
        {
            internal long[] Ids;

            public Query SetFilterById(params long[] ids) { Ids = ids; return this; }
        }

        class Cursor : ICursor
        {
            readonly List<object[]> data;
            int position = -1;
            public Cursor(List<object[]> data) { this.data = data; }

            public bool MoveToFirst() { position = 0; return data.Count > 0; }
            public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
            /// <summary>
            /// Reading before MoveToFirst indexes row -1 and throws ArgumentOutOfRangeException
            /// here, where an Android cursor throws CursorIndexOutOfBoundsException.
            /// </summary>
            public int GetInt(int columnIndex) => Convert.ToInt32(data[position][columnIndex]);
            public string GetString(int columnIndex) => data[position][columnIndex]?.ToString();
            public void Close() { }
        }
    }
}
