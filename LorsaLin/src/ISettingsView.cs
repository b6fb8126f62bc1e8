/*
 * Settings view contract exposing its page and receiving the message when a server check finishes.
 */
namespace LorsaLin
{
    public interface ISettingsView
    {
        SettingsPage CurrentPage { get; }

        void CheckServerEnded(string msg);
    }
}
