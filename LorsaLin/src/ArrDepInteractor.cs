/*
 * Fetches the arrival or departure list for a given date and optional id from the remote document
 * service, then reports the outcome to the presenter through its success or error callback. Both
 * methods are async void, so the caller gets control back at the first await and learns the result
 * only through those callbacks. The presenter passes itself in as the output, so results flow from
 * presenter to interactor and back.
 */
using System;
using DalraRel;

namespace LorsaLin
{
    public class ArrDepInteractor : IArrDepInteractor
    {
        /// <summary>
        /// Receives every result. It is set once in the constructor and never replaced.
        /// </summary>
        private IArrDepOutputActionPresenter _presenter;

        public ArrDepInteractor(IArrDepOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Exceptions raised inside the try, including any from a presenter callback, become a
        /// generic DataException carrying the exception's message.
        /// </summary>
        public async void GetArrivals(int data, int? idMag)
        {
            // When there is no network access at all, the service is never called. The presenter
            // gets a nointernet DataException whose message, from the one-argument constructor, is
            // "Error type nointernet".
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None)
            {
                _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                var outcome = await RemoteDataManager.Instance.DocDataService.GetArrivals(data, idMag);
                switch (outcome.Event)
                {
                    case OutcomeEvents.success:
                        // A success event without an element is reported as an error, not as an
                        // empty list.
                        if (outcome.Element == null)
                        {
                            _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                            return;
                        }
                        // Only Success == true delivers the list. Any other value sends the
                        // server-supplied Message as a generic error.
                        if (outcome.Element.Success == true)
                        {
                            _presenter.ActionGetArrivalsEndedWithSuccess(outcome.Element.Arrivals);
                        }
                        else
                        {
                            _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.generic, outcome.Element.Message));
                        }
                        break;
                    case OutcomeEvents.error:
                        // Canceled errors skip tracking but are still passed on. The presenter
                        // then clears the list without showing a popup.
                        if (outcome.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(outcome.Error, nameof(GetArrivals));

                        }
                        _presenter.ActionGetArrivalsEndedWithError(outcome.Error);
                        break;
                    // Any other event counts as success with a null list, which leaves ArrDep null
                    // on the presenter.
                    default:
                        _presenter.ActionGetArrivalsEndedWithSuccess(null);
                        break;
                }
            }
            catch (Exception ex)
            {
                _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.generic, ex.Message));
            }

        }

        /// <summary>
        /// Follows GetArrivals step for step, but calls the departure service and the departure
        /// callbacks.
        /// </summary>
        public async void GetDepartures(int data, int? idMag)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None)
            {
                _presenter.ActionGetDeparturesEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {
                var outcome = await RemoteDataManager.Instance.DocDataService.GetDepartures(data, idMag);
                switch (outcome.Event)
                {
                    case OutcomeEvents.success:
                        if (outcome.Element == null)
                        {
                            _presenter.ActionGetDeparturesEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                            return;
                        }
                        if (outcome.Element.Success == true)
                        {
                            _presenter.ActionGetDeparturesEndedWithSuccess(outcome.Element.Departures);
                        }
                        else
                        {
                            _presenter.ActionGetDeparturesEndedWithError(new DataException(DataException.Types.generic, outcome.Element.Message));
                        }
                        break;
                    case OutcomeEvents.error:
                        if (outcome.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(outcome.Error, nameof(GetDepartures));
                        }
                        _presenter.ActionGetDeparturesEndedWithError(outcome.Error);
                        break;
                    default:
                        _presenter.ActionGetDeparturesEndedWithSuccess(null);
                        break;
                }
            }
            catch (Exception ex)
            {
                _presenter.ActionGetDeparturesEndedWithError(new DataException(DataException.Types.generic, ex.Message));
            }
        }
    }
}
