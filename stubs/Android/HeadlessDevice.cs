// Not an Android type: the device's main (UI) thread and the handle by which a host program or
// a test drives the headless device: launch an activity, run code on the UI thread, wait until
// the UI is idle, send a broadcast, read what was shown (every line printed is kept in Output),
// choose how alerts are answered.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;

namespace Android.App
{
    public static class HeadlessDevice
    {
        static readonly BlockingCollection<Action> queue = new();
        static readonly List<string> output = new();
        static readonly List<Exception> errors = new();
        static readonly object gate = new();
        static Thread uiThread;
        static int pending;         // queued + running work items
        static readonly ConcurrentDictionary<object, bool> httpInFlight = new();   // requests sent, not yet answered
        internal static volatile bool TickerRunning;
        internal static event Action AfterEachItem;

        static HeadlessDevice()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpObserver());
        }

        /// <summary>Answer to alerts (Forms DisplayAlert and Android dialogs): true = the accept /
        /// positive button. Default from LORSALIN_ALERT_ANSWER (no/false/cancel = false), else true.</summary>
        public static bool AlertAnswer { get; set; } =
            !new[] { "no", "false", "cancel", "0" }.Contains((System.Environment.GetEnvironmentVariable("LORSALIN_ALERT_ANSWER") ?? "").Trim().ToLowerInvariant());

        /// <summary>The network the download manager and Java URLs use.</summary>
        public static HttpMessageHandler HttpHandler { get; set; } = new HttpClientHandler();

        /// <summary>Every line printed (PAGE:, ALERT:, TOAST:, INTENT:, ACTIVITY:, SOUND:, DOWNLOAD:...).</summary>
        public static IReadOnlyList<string> Output { get { lock (output) return output.ToList(); } }

        /// <summary>Exceptions that escaped code run on the UI thread (an Android app would have crashed).</summary>
        public static IReadOnlyList<Exception> Errors { get { lock (errors) return errors.ToList(); } }

        public static Activity CurrentActivity => RunOnUiThread(() => Activity.Top);

        /// <summary>The Forms page on screen (the last one printed as "PAGE:").</summary>
        public static Xamarin.Forms.Page CurrentPage => RunOnUiThread(() => Xamarin.Forms.Platform.Android.HeadlessPlatform.ShownPage);

        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        public static void Print(string line)
        {
            lock (output) output.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Logs an alert ("ALERT: title: message [accept/cancel] -> answer") and gives the answer.</summary>
        internal static bool Answer(string title, string message, string accept, string cancel)
        {
            bool yes = accept != null && AlertAnswer;
            Print($"ALERT: {title}: {message} [{accept}/{cancel}] -> {(yes ? accept : cancel)}");
            return yes;
        }

        /// <summary>Starts the activity as the launcher does, waits until the UI is idle, returns it.</summary>
        public static T Launch<T>() where T : Activity
        {
            Application.Context.StartActivity(new Intent(Application.Context, typeof(T)));
            WaitIdle();
            return RunOnUiThread(() => Activity.Stack.OfType<T>().LastOrDefault());
        }

        /// <summary>Sends a broadcast as another app (e.g. DataWedge) would; delivery is on the UI thread.</summary>
        public static void SendBroadcast(Intent intent) => Application.Context.SendBroadcast(intent);

        /// <summary>The trigger of a Zebra-like terminal: DataWedge broadcasts what the scanner read.</summary>
        public static void ScanDataWedge(string data)
        {
            var intent = new Intent("barcodescanner.RECVR");
            intent.PutExtra("com.solutions.emdk.datawedge.data_string", data);
            intent.PutExtra("com.motorolasolutions.emdk.datawedge.label_type", "LABEL-TYPE-CODE128");
            SendBroadcast(intent);
        }

        /// <summary>Queues the action on the UI thread.</summary>
        public static void Post(Action action)
        {
            lock (gate)
            {
                if (uiThread == null)
                {
                    uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
                    uiThread.Start();
                }
                Interlocked.Increment(ref pending);
            }
            queue.Add(action);
        }

        public static void RunOnUiThread(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>Runs the function on the UI thread and waits for its result (its exception is rethrown here).</summary>
        public static T RunOnUiThread<T>(Func<T> func) => Invoke(func);

        /// <summary>Starts the asynchronous work on the UI thread and waits (60 s at most) until it completes.</summary>
        public static void RunOnUiThread(Func<Task> func) => Wait(Invoke(func));

        public static T RunOnUiThread<T>(Func<Task<T>> func)
        {
            var task = Invoke(func);
            Wait(task);
            return task.Result;
        }

        static T Invoke<T>(Func<T> func)
        {
            if (IsUiThread) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        static void Wait(Task task)
        {
            if (IsUiThread && !task.IsCompleted) throw new InvalidOperationException("Cannot wait for UI work on the UI thread");
            if (Task.WhenAny(task, Task.Delay(60000)).GetAwaiter().GetResult() != task) throw new TimeoutException("UI work did not complete in 60 s");
            task.GetAwaiter().GetResult();
        }

        /// <summary>Waits until the UI queue is empty, no HTTP request is in flight and no
        /// animation runs, for 50 ms in a row. False on timeout. Timers are not waited for.</summary>
        public static bool WaitIdle(int timeoutMs = 30000)
        {
            if (IsUiThread) throw new InvalidOperationException("WaitIdle on the UI thread");
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < timeoutMs)
            {
                if (Volatile.Read(ref pending) > 0 || !httpInFlight.IsEmpty || TickerRunning)
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= 50)
                    return true;
                Thread.Sleep(2);
            }
            return false;
        }

        /// <summary>Waits until the condition, evaluated on the UI thread whenever the UI is idle, holds. False on timeout.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 30000)
        {
            var total = Stopwatch.StartNew();
            while (true)
            {
                WaitIdle((int)Math.Max(0, timeoutMs - total.ElapsedMilliseconds));
                if (RunOnUiThread(condition)) return true;
                if (total.ElapsedMilliseconds >= timeoutMs) return false;
                Thread.Sleep(10);
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Run(action);
                Run(() => AfterEachItem?.Invoke());
                Interlocked.Decrement(ref pending);
            }
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                lock (errors) errors.Add(e);
                Console.Error.WriteLine("UNHANDLED: " + e);
            }
        }

        sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => HeadlessDevice.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => RunOnUiThread(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        // Counts HttpClient requests through the handler's diagnostic events (request sent / answered or failed).
        sealed class HttpObserver : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                var id = e.Value?.GetType().GetProperty("LoggingRequestId")?.GetValue(e.Value);
                if (id == null) return;
                if (e.Key == "System.Net.Http.Request") httpInFlight[id] = true;
                else httpInFlight.TryRemove(id, out _);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
