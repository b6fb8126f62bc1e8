/*
 * Three audio cues a caller can play: success, alarm and notification.
 */
namespace LorsaLin
{
    public interface IPlaySoundService
    {
        void PlaySuccess();
        void PlayAlarm();
        void PlayNotification();
    }
}
