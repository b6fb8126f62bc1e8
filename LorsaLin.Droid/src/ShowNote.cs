/*
 * Offers the user an app update and then downloads and installs it. OnCreate shows a confirmation
 * dialog. On OK, any earlier APK in the public Downloads folder is deleted, a DownloadManager
 * request is queued, and a LocalReceiver is registered for download-complete broadcasts. That
 * receiver checks the finished download. Where no su binary is found, it opens the system package
 * installer through a FileProvider URI. Otherwise it runs a pm install through su and reports the
 * exit code in a toast. UpdateServiceConstants supplies the APK file name and download URL used by
 * both classes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LorsaLin.Views;
using System;
using Android.Database;
using Android.Support.V4.Content;
using Xamarin.Essentials;
using Uri = Android.Net.Uri;

namespace LorsaLin.Droid
{
    /// <summary>
    /// NoHistory and ExcludeFromRecents keep this activity off the back stack and out of the
    /// recents list once it is left.
    /// </summary>
    [Activity(Label = "ShowNote",NoHistory = true, ExcludeFromRecents = true)]
    public class ShowNote : Activity
    {
        BroadcastReceiver receiver;
        /// <summary>
        /// Id returned by Enqueue; it is handed to LocalReceiver so its query looks only at this
        /// download.
        /// </summary>
        long enqueue;
        /// <summary>
        /// Assigned in OkAction, before either download path runs, because DownloadAndInstall calls
        /// Enqueue on it.
        /// </summary>
        DownloadManager dm;
        /// <summary>
        /// Records whether the earlier APK was removed; DeleteAndInstall reads it to decide whether
        /// to download.
        /// </summary>
        Boolean isDeleted = false;

        private void OkAction(object sender, DialogClickEventArgs e)
        {
            Toast.MakeText(ApplicationContext, "Download app...Attendere", ToastLength.Short).Show();
            dm = (DownloadManager)GetSystemService(Context.DownloadService);
            // The same Downloads path that DownloadAndInstall writes to and LocalReceiver installs
            // from, so all three must keep using AppApkName.
            Java.IO.File file = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads) + "/" + UpdateServiceConstants.AppApkName);
            if (file.Exists())
            {
                isDeleted = file.Delete();                
                DeleteAndInstall();
            }
            else
            {
                FirstTimeInstall();
            }
        }

        private void CancelAction(object sender, DialogClickEventArgs e)
        {
            // Cancel closes the activity and no download starts.
            Finish();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The dialog is the only UI; its buttons drive the rest of the flow. The builder is
            // disposed after Show, while the shown dialog stays up.
            using (var builder = new Android.App.AlertDialog.Builder(this))
            {
                builder.SetTitle("Avviso");
                builder.SetMessage("Scaricare l'aggiornamento?. Versione corrente " + AppInfo.VersionString + " (" + AppInfo.BuildString + "). Premere OK per aggiornare.");
                builder.SetPositiveButton("OK", OkAction);
                builder.SetNegativeButton("Cancel", CancelAction);

                var dialog = builder.Create();
                dialog.Show();
            }                   
        }

        private void FirstTimeInstall()
        {
            DownloadAndInstall();
        }

        private void DeleteAndInstall()
        {
            // When the old file could not be deleted, nothing is downloaded and only an error
            // toast is shown.
            if (isDeleted)
            {
                DownloadAndInstall();               
            }
            else
            {
                Toast.MakeText(ApplicationContext, "Errore durante l'aggiornamento...Riprova più tardi.", ToastLength.Short).Show();
            }
        }

        private void DownloadAndInstall()
        {
            try
            {
                DownloadManager.Request request = new DownloadManager.Request(Uri.Parse(UpdateServiceConstants.AppDownloadUrl));
                // The file is saved under the public Downloads directory as AppApkName, which
                // matches the path checked in OkAction.
                request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, UpdateServiceConstants.AppApkName);
                enqueue = dm.Enqueue(request);
                // The receiver gets the application context for toasts and this activity for
                // starting the installer.
                receiver = new LocalReceiver(ApplicationContext, enqueue, dm,this);
                // Registered for ActionDownloadComplete only; each run of this method registers a
                // new receiver.
                RegisterReceiver(receiver, new IntentFilter(DownloadManager.ActionDownloadComplete));
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }


        }

        /// <summary>
        /// Back closes the activity, and the key is still passed to the base handler.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            if (keyCode == Android.Views.Keycode.Back)
            {
                Finish();
            }
          
            return base.OnKeyDown(keyCode, e);
        }
    }

    public class LocalReceiver : BroadcastReceiver
    {
        /// <summary>
        /// All three are fixed at construction; enqueue identifies the download whose completion
        /// this receiver acts on.
        /// </summary>
        readonly Context ApplicationContext; readonly long enqueue; readonly DownloadManager dm;

        private Activity _parent;

        public LocalReceiver(Context applicationContext, long Enqueue, DownloadManager DM,Android.App.Activity parent)
        {
            ApplicationContext = applicationContext;
            enqueue = Enqueue;
            dm = DM;
            _parent = parent;
        }

        /// <summary>
        /// Counts as rooted only when a file named su exists in one of the directories FindBinary
        /// checks.
        /// </summary>
        private static bool isRooted()
        {
            return FindBinary("su");
        }

        /// <summary>
        /// Check for various paths for the SU binary and returns true if found
        /// NOTE: Having this does NOT necessarily mean that the device is Rooted
        /// </summary>
        public static bool FindBinary(string binaryName)
        {
            bool found = false;
            if (!found)
            {
                // The directories are checked in order, and the loop stops at the first one that
                // holds the binary.
                string[] places = { "/sbin/", "/system/bin/", "/system/xbin/", "/data/local/xbin/",
                    "/data/local/bin/", "/system/sd/xbin/", "/system/bin/failsafe/", "/data/local/" };

                foreach (string where in places)
                {
                    if (new Java.IO.File(where + binaryName).Exists())
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            ICursor c = null;
            try
            {
                string action = intent.Action;
                if (DownloadManager.ActionDownloadComplete.Equals(action))
                {
                    Toast.MakeText(ApplicationContext, "Download Completato", ToastLength.Short).Show();
                    // The id is 0 when the broadcast carries no download id.
                    long downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, 0);
                    DownloadManager.Query query = new DownloadManager.Query();
                    query.SetFilterById(enqueue);
                    // The query is filtered by the stored id, so the cursor holds at most this
                    // download's row.
                    c = dm.InvokeQuery(query);
                    if (c.MoveToFirst())
                    {
                        int columnIndex = c.GetColumnIndex(DownloadManager.ColumnStatus);
                        // Only a successful status goes on to install; any other status ends the
                        // method quietly.
                        if (DownloadStatus.Successful == (DownloadStatus)c.GetInt(columnIndex))
                        {
                            string uriString = c.GetString(c.GetColumnIndex(DownloadManager.ColumnLocalUri));
                            // Install proceeds only when the broadcast's id equals the first
                            // column of the row, read as an int.
                            if (downloadId == c.GetInt(0))
                            {
                                if (!isRooted())
                                {
                                    Android.Content.Intent intentInstaller = new Android.Content.Intent(Intent.ActionView);
                                    // The read grant lets the installer open the content URI built
                                    // below.
                                    intentInstaller.AddFlags(ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission | ActivityFlags.FromBackground);

                                    //Do not use old line "Uri uri = Uri.FromFile(f);" Android will crash 
                                    string strInternal = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads) + "/" + UpdateServiceConstants.AppApkName;
                                    Java.IO.File f = new Java.IO.File(strInternal);
                                    // A content URI is used for the file instead of a file URI.
                                    // GetUriForFile throws when no provider with this authority is
                                    // declared; the outer catch then tracks the error.
                                    Uri uri = FileProvider.GetUriForFile(context, "it.obteren.rlaclient.fileprovider", f);

                                    intentInstaller.SetDataAndType(uri, "application/vnd.android.package-archive");
                                    // Started from the parent activity rather than from the
                                    // receiver's context.
                                    _parent.StartActivity(intentInstaller);
                                    Toast.MakeText(ApplicationContext, "Installo Applicazione...", ToastLength.Short).Show();
                                }
                                else
                                {
                                    Toast.MakeText(ApplicationContext, "Installo Applicazione...Attendere", ToastLength.Short).Show();
                                    //Custom installer code here for rooted devices
                                    Java.IO.File file = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads) + "/" + UpdateServiceConstants.AppApkName);
                                    if (file.Exists())
                                    {
                                        try
                                        {
                                            // The -r flag tells pm to replace the installed
                                            // package.
                                            string installCommand = "pm install -r " + file;
                                            // Device is ROOTED Just run command.
                                            Java.Lang.Process suProcess = Java.Lang.Runtime.GetRuntime().Exec(new string[] { "su", "-c", installCommand });
                                            // WaitFor blocks until the command ends; only exit
                                            // code 0 is reported as success.
                                            bool installed = suProcess.WaitFor() == 0;
                                            Toast.MakeText(ApplicationContext, installed ? "App aggiornata con successo." : "Errore durante l'aggiornamento...Riprova più tardi.", ToastLength.Short).Show();
                                        }
                                        catch (Exception ex)
                                        {
                                            App.TrackError(ex);
                                            Toast.MakeText(ApplicationContext, "Errore durante l'aggiornamento...Riprova più tardi.", ToastLength.Short).Show();
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
            finally
            {
                // The cursor is closed on every path, including exceptions. It stays null when no
                // query ran.
                c?.Close();
            }

        }
    }

   
    /// <summary>
    /// Holds shared update settings; AppApkName and AppDownloadUrl feed both the download request
    /// and the install path.
    /// </summary>
    public static class UpdateServiceConstants
    {
        public static int AlarmInterval = 3600000;
        public static readonly string AppServerVersionUrl = "https://updates.example/api/rafAppVersion.php";
        public static readonly string AppApkName = "it.obteren.rlaclient.apk";
        public static readonly string AppDownloadUrl = "https://downloads.example/it.obteren.rlaclient.apk";
    }
}
