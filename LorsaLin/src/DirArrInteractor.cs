/*
 * Fetches direct arrivals for a date and an optional ID from the remote document service, and
 * reports the outcome to the presenter that created it. Without network access, it reports a
 * nointernet error and never calls the service. Otherwise it maps the outcome: a reply with
 * Success true passes its Arrivals on, and a null reply or Success false becomes a generic error.
 * An error outcome is forwarded, and tracked unless canceled; any other outcome reports success
 * with null. Exceptions become generic errors carrying their message.
 */
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Essentials;
using DalraRel;

namespace LorsaLin
{
    public class DirArrInteractor : IDirArrInteractor
    {
        private IDirArrOutputActionPresenter _presenter;
        public DirArrInteractor(IDirArrOutputActionPresenter presenter)
        {
            this._presenter = presenter;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; results arrive only through the
        /// presenter callbacks.
        /// </summary>
        public async void GetArrivals(int data, int? idMag)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }

            try
            {
                var res = await RemoteDataManager.Instance.DocDataService.GetDirectArrivals(data, idMag);
                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element == null)
                            _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                        else if (res.Element.Success == true)
                            _presenter.ActionGetArrivalsEndedWithSuccess(res.Element.Arrivals);
                        else
                            _presenter.ActionGetArrivalsEndedWithError(new DataException(DataException.Types.generic, res.Element.Message));
                        break;
                    case OutcomeEvents.error:
                        if (res.Error.Type != DataException.Types.canceled)
                            App.TrackError(res.Error);
                        _presenter.ActionGetArrivalsEndedWithError(res.Error);
                        break;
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




    }
}
