/*
 * Plays short sounds. PlaySuccess plays the bundled wavsuccess resource through a MediaPlayer and
 * releases the player when playback completes. PlayAlarm and PlayNotification play the device's
 * default alarm or notification ringtone, using the context stored by Init. Only PlaySuccess
 * catches and reports errors.
 */
using Android.Content;
using LorsaLin.Utilities.DependencyServices;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(LorsaLin.Droid.PlaySoundService))]
namespace LorsaLin.Droid
{
    public class PlaySoundService : IPlaySoundService
    {
        /// <summary>
        /// Set by Init, which MainActivity calls with itself. The ringtone methods need it.
        /// </summary>
        static Context Ctx = null;

        public static void Init(Context ctx)
        {
            Ctx = ctx;
        }

        public void PlaySuccess()
        {
            try
            {
                // The player is created on the application context, not on Ctx.
                Android.Media.MediaPlayer player = Android.Media.MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.wavsuccess);
                // The handler releases the player's native resources once playback ends. A player
                // that never completes is not released here.
                player.Completion += (sender, e) => player.Release();
                player.Start();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void PlayAlarm()
        {
            Android.Net.Uri alarm = Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Alarm);

            Android.Media.Ringtone r = Android.Media.RingtoneManager.GetRingtone(Ctx, alarm);

            r.Play();
        }

        public void PlayNotification()
        {
            
            Android.Net.Uri notification = Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification);

            Android.Media.Ringtone r = Android.Media.RingtoneManager.GetRingtone(Ctx, notification);

            r.Play();

        }
    }
}
