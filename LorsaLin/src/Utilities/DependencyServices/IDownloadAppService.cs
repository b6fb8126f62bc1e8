/*
 * Platform service contract that downloads an APK from a given URL.
 */
namespace LorsaLin.Utilities.DependencyServices
{
    public interface IDownloadAppService
    {
        void DownloadApk(string url);
    }
}
