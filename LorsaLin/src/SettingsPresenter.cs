/*
 * Connects the settings view, router and interactor. The presenter passes itself to the interactor
 * as its output presenter, so server-check results come back to the ActionCheckServerEnded
 * methods, which forward text to the view. Navigation and app updates go to the router. The
 * barcode reset result is shown directly as a popup.
 */
using System;
using LorsaLin.Utilities.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaLin
{
    public class SettingsPresenter : ISettingsDataPresenter, ISettingsInputActionPresenter, ISettingsOutputActionPresenter
    {
        private ISettingsView _view;
        private ISettingsRouter _router;
        private ISettingsInteractor Interactor;

        public SettingsPresenter(ISettingsView view)
        {
            _view = view;
            _router = new SettingsRouter(_view);
            Interactor = new SettingsInteractor(this);
        }

        public async void DeleteData()
        {
            Interactor.DeleteData();
        }

        public async void ResetBarcode()
        {
            var res = await Interactor.ResetBarcode();
            if (res.Event != OutcomeEvents.success)
            {
                // On failure the popup shows the outcome's Error and returns, so the success
                // message appears only when Event is success.
                await App.PopUpErrMsg($"Errore: {res.Error}");
                return;
            }
            await App.PopUpOkMsg("Barcode riavviato");
        }

        public void GoBack()
        {
            _router.GoBack();
        }

        public void ActionUpdateApp()
        {
            _router.UpdateApp();
        }

        public void ActionOpenDownloadPage()
        {
            _router.OpenDownloadPage();
        }

        public void ActionCheckServerStarted()
        {
            // The server IP and port are read from SessionManager at the moment of the call, so
            // the check uses the most recently saved values.
            Interactor?.CheckServer(SessionManager.ServerIP, SessionManager.ServerPort);
        }
        public void ActionCheckServerEndedWithSuccess()
        {
            _view.CheckServerEnded("OK");
        }

        public void ActionCheckServerEndedWithError(Exception e)
        {
            // Only the exception's Message reaches the view, and a successful check sends the
            // literal "OK" instead.
            _view.CheckServerEnded(e.Message);
        }
    }

}
