/*
 * Carries out the settings actions: it clears stored session and server data, resets the barcode
 * manager, and tests whether the configured server can be reached. The barcode reset returns its
 * outcome to the caller. The server check is async void and reports only through the presenter's
 * success or error callbacks.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LorsaLin
{
    public class SettingsInteractor : ISettingsInteractor
    {
        private ISettingsOutputActionPresenter _presenter;

        public SettingsInteractor(ISettingsOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }
        public void DeleteData()
        {
            // After the session data is cleared, the server settings return to no IP and port
            // 15000.
            SessionManager.Instance.CleanSessionData();
            SessionManager.ServerIP = null;
            SessionManager.ServerPort = 15000;
        }

        public async Task<Outcome<bool, Exception>> ResetBarcode()
        {
            try
            {
                // Non-success results are tracked and then returned unchanged. Exceptions thrown
                // by Reset are wrapped in an Outcome and are not tracked.
                var res = await BarcodeManager.Instance.Reset();
                if (res.Event != OutcomeEvents.success)
                {
                    App.TrackError(res.Error);
                }
                return res;
            }
            catch (Exception e)
            {
                return new Outcome<bool, Exception>(e);
            }
        }

        public async void CheckServer(string serverIP, int? serverPort)
        {
            try
            {
                IPAddress sAddress = null;
                // TryParse leaves sAddress null when parsing fails, so a null, empty or malformed
                // IP such as "abc" falls into the "not configured" branch below.
                IPAddress.TryParse(serverIP, out sAddress);

                if (sAddress == null || !serverPort.HasValue)
                {
                    _presenter.ActionCheckServerEndedWithError(new Exception("Server non configurato!"));
                    return;
                }
                int sPort = (int)serverPort;
                // The network check comes before the socket attempt, so a device with no network
                // fails at once without waiting on the connection.
                if (Connectivity.NetworkAccess == NetworkAccess.None)
                {
                    _presenter.ActionCheckServerEndedWithError(new Exception("Nessuna connessione disponibile!"));
                    return;

                }
                var outcome = await Networking.CheckSocketConnection(sAddress, sPort, 5000);
                switch (outcome.Event)
                {
                    case OutcomeEvents.success:
                        // A successful check whose Element is false means the probe finished but
                        // could not connect, and it is reported as an error.
                        if (outcome.Element)
                            _presenter.ActionCheckServerEndedWithSuccess();
                        else
                            _presenter.ActionCheckServerEndedWithError(new Exception("Impossibile connettersi"));
                        break;
                    case OutcomeEvents.error:
                        _presenter.ActionCheckServerEndedWithError(outcome.Error);
                        break;
                    // Any other event produces no callback, so the view receives no result for
                    // that case.
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any exception is tracked and then reported with a generic message, so the view
                // still hears back.
                App.TrackError(exc);
                _presenter.ActionCheckServerEndedWithError(new Exception("Errore!"));
            }
        }
    }

}
