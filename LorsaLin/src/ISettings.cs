/*
 * Contracts for the settings screen: checking a server by address and optional port, deleting
 * stored data, resetting the barcode setup and updating the app. Only CheckServer reports back
 * through the output presenter, while ResetBarcode returns its Outcome directly.
 */
using DalraRel;

using System;
using System.Threading.Tasks;

namespace LorsaLin
{
    public interface ISettingsDataPresenter
    {
    }

    public interface ISettingsInputActionPresenter
    {
        void ActionCheckServerStarted();
        void DeleteData();
        void ResetBarcode();
        void GoBack();
        void ActionUpdateApp();
        void ActionOpenDownloadPage();
    }

    public interface ISettingsInteractor
    {
        void CheckServer(string serverIP, int? serverPort);
        void DeleteData();
        Task<Outcome<bool, Exception>> ResetBarcode();
    }

    public interface ISettingsOutputActionPresenter
    {
        void ActionCheckServerEndedWithError(Exception e);
        void ActionCheckServerEndedWithSuccess();
    }
}
