/*
 * Download service for Android that works through the Activity stored by Init. DownloadApk2 asks
 * the system to open a URL as an Android package through a view intent, and shows a short toast
 * when no activity can handle it. DownloadApk starts the ShowNote activity in a new task.
 * DownloadFile copies a URL's stream into a file in 1024-byte chunks, and installApp opens a fixed
 * APK path under external storage with the same package MIME type.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using LorsaLin.Utilities.DependencyServices;
using System;
using AndroidNet = Android.Net;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;

[assembly: Xamarin.Forms.Dependency(typeof(LorsaLin.Droid.DownloadAppService))]
namespace LorsaLin.Droid
{
    public class DownloadAppService : IDownloadAppService
    {
        /// <summary>
        /// Static, set by Init with the activity from MainActivity.OnCreate. Every public method
        /// depends on it.
        /// </summary>
        private static Activity Context { get; set; }
        public static void Init(Activity context)
        {
            Context = context;
        }

        public void DownloadApk2(string url)
        {
            AndroidNet.Uri uri = AndroidNet.Uri.Parse(url);
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);

            // Setting the package MIME type together with the URI lets the system pick an activity
            // that handles APK files.
            intent.SetDataAndType(uri, "application/vnd.android.package-archive");

            try
            {
                Context.StartActivity(intent);
            }
            catch (Android.Content.ActivityNotFoundException ex)
            {
                // Only ActivityNotFoundException is caught here, and it produces a short toast.
                Android.Widget.Toast.MakeText(Context, "Errore download", Android.Widget.ToastLength.Short).Show();
            }
        }

        public void DownloadApk(string url)
        {

            Intent intent = new Intent(Context, typeof(ShowNote));
            // NewTask lets the activity start even when it is launched outside an existing task.
            intent.AddFlags(ActivityFlags.NewTask);
            Context.StartActivity(intent);
        }

        /// <summary>
        /// Any IOException during the open, read or write ends the copy silently.
        /// </summary>
        private static void DownloadFile(string url, Java.IO.File outputFile)
        {
            try
            {
                Java.IO.BufferedInputStream inStream = new Java.IO.BufferedInputStream(new Java.Net.URL(url).OpenStream());
                Java.IO.FileOutputStream outStream = new Java.IO.FileOutputStream(outputFile);

                byte[] buffer = new byte[1024];
                int bytesRead = 0;
                // Read returns -1 at the end of the stream, and each pass writes only the bytes
                // actually read. For example, a 2500-byte file is written as 1024, 1024 and 452
                // bytes.
                while ((bytesRead = inStream.Read(buffer, 0, 1024)) != -1)
                {
                    outStream.Write(buffer, 0, bytesRead);
                }

                outStream.Close();
            }
            catch (Java.IO.IOException e)
            {
            }
        }

        private static void installApp(Android.Content.Context mycontext)
        {
            Intent intent = new Intent();
            intent.SetAction(Intent.ActionView);
            // A file URI built from the external storage root plus a fixed download path and file
            // name.
            var path = "file://" + Environment.ExternalStorageDirectory + "/download/yourapp.apk";
            intent.SetDataAndType(Uri.Parse(path), "application/vnd.android.package-archive");
            mycontext.StartActivity(intent);
        }

    }
}
