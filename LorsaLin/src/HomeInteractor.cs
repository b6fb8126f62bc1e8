/*
 * Fetches the user's printer settings from the remote utility service and reports the result to
 * the home presenter through a success or an error callback. It checks network access first, then
 * turns the service outcome into either a success or a DataException. Canceled requests are not
 * reported. Any exception thrown inside the try, from the service call or from the callbacks,
 * becomes a generic error.
 */
using System;
using System.Threading;
using Xamarin.Essentials;

namespace LorsaLin
{
    public class HomeInteractor : IHomeInteractor
    {
        private IHomeOutputActionPresenter _presenter;
        private CancellationTokenSource cts;

        public HomeInteractor(IHomeOutputActionPresenter presenter)
        {
            _presenter = presenter;
            cts = new CancellationTokenSource();
        }

        /// <summary>
        /// async void: callers can't await it, so results arrive only through the presenter
        /// callbacks.
        /// </summary>
        public async void GetPrinter()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionGetPrinterEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }

            try
            {
                var outcome = await RemoteDataManager.Instance.UtlDataService.GetPrinter();

                switch (outcome.Event)
                {
                    case OutcomeEvents.success:
                        // A success that carries no element still counts as an error and is
                        // reported with the fixed message.
                        if (outcome.Element == null)
                        {
                            _presenter.ActionGetPrinterEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                        }
                        else
                        {
                            if (outcome.Element.Success)
                            {
                                _presenter.ActionGetPrinterEndedWithSuccess(outcome.Element);
                            }
                            else
                                _presenter.ActionGetPrinterEndedWithError(new DataException(DataException.Types.generic, outcome.Element.Message));
                        }

                        break;

                    case OutcomeEvents.error:
                        // A canceled request ends with no callback, so the presenter hears
                        // nothing; other errors are tracked and then forwarded.
                        if (outcome.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(outcome.Error);
                            _presenter.ActionGetPrinterEndedWithError(outcome.Error);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _presenter.ActionGetPrinterEndedWithError(new DataException(DataException.Types.generic, ex.Message));
            }
        }
    }
}
