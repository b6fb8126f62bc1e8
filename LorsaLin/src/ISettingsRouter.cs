/*
 * Navigation contract for the settings screen: going back, updating the app, opening the download
 * page.
 */
namespace LorsaLin
{
    public interface ISettingsRouter
    {
        void GoBack();
        void UpdateApp();
        void OpenDownloadPage();
    }
}
