/*
 * Drives the arrivals/departures screen: it turns user actions into interactor requests and stores
 * the returned list in ArrDep as an ObservableCollection before asking the view to refresh.
 * Navigation and error popups go through the router. The constructor hands this presenter to the
 * interactor, so each request ends in one of the ...EndedWith... methods. Arrival requests are
 * counted so the page stays busy until the last one ends, while departure requests set the busy
 * flag directly.
 */
using DalraRel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace LorsaLin
{
    public class ArrDepPresenter : IArrDepDataPresenter, IArrDepInputActionPresenter, IArrDepOutputActionPresenter
    {
        private IArrDepView _view;
        private IArrDepRouter _router;
        private ArrDepViewModel _viewModel;
        public IArrDepInteractor Interactor;
        /// <summary>
        /// Number of arrival requests started but not yet ended, and IsBusy stays true while it is
        /// above zero. For example, two ActionGetArrivals calls followed by one success take it
        /// from 2 to 1, so the page stays busy.
        /// </summary>
        private int busyCounter = 0;

        public ArrDepPresenter(IArrDepView view)
        {
            _view = view;
            _router = new ArrDepRouter(_view);
            _viewModel = new ArrDepViewModel();
            // The interactor is a public field, and requests use ?., so a null Interactor makes
            // the request call do nothing.
            Interactor = new ArrDepInteractor(this);
        }
        public EN_DOC_TYPE DocType { get; set; }
        public ObservableCollection<TravelHeadModel> ArrDep { get; set; }

        public void ActionGetArrivals(int data)
        {
            busyCounter++;
            try
            {
                RemoteDataManager.Instance.DismissDocService();
                _view.CurrentPage.IsBusy = true;
                Interactor?.GetArrivals(data, SessionManager.IdMag);
            }
            catch (Exception ex)
            {
                App.TrackError(ex, nameof(ActionGetArrivals));
                busyCounter--;
                _view.CurrentPage.IsBusy = busyCounter > 0;
            }
        }

        public void ActionGetArrivalsEndedWithSuccess(List<TravelHeadModel> arrivals)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;
            if (arrivals != null)
            {
                // Copies the list into a new collection, and a null list clears ArrDep instead.
                // Refresh runs in both cases.
                ArrDep = new ObservableCollection<TravelHeadModel>(arrivals);
            }
            else
            {
                ArrDep = null;
            }
            _view.Refresh();
        }

        public void ActionGetArrivalsEndedWithError(DataException exception)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;
            // A canceled error shows no popup, and a null exception shows a fixed message. ArrDep
            // is cleared either way.
            if (exception != null)
            {
                if (exception.Type != DataException.Types.canceled)
                {
                    _router.ShowMessageError(exception.Message);
                }
            }
            else
            {
                _router.ShowMessageError("Errore caricamento arrivi");
            }
            ArrDep = null;
            _view.Refresh();
        }

        public void ActionGetDepartures(int data)
        {
            // Sets IsBusy directly without touching busyCounter, so any departures callback clears
            // the flag even while arrival requests are still counted.
            _view.CurrentPage.IsBusy = true;
            Interactor?.GetDepartures(data, SessionManager.IdMag);
        }

        public void ActionGetDeparturesEndedWithSuccess(List<TravelHeadModel> departures)
        {
            _view.CurrentPage.IsBusy = false;
            if (departures != null)
            {
                ArrDep = new ObservableCollection<TravelHeadModel>(departures);
            }
            else
            {
                ArrDep = null;
            }
            _view.Refresh();
        }

        public void ActionGetDeparturesEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;
            if (exception != null)
            {
                if (exception.Type != DataException.Types.canceled)
                {
                    _router.ShowMessageError(exception.Message);
                }
            }
            else
            {
                _router.ShowMessageError("Errore caricamento arrivi");
            }
            ArrDep = null;
            _view.Refresh();
        }

        public void ActionGoToTravel(long idViaggio, EN_ARRDEP arrdep)
        {
            _router.ActionGoToTravel(idViaggio, arrdep);
        }

        public async void ActionGoToScanOpePage(EN_ARRDEP arrdep)
        {
            // The router's bool result is awaited but not used.
            await _router.GoToScanOpePage(arrdep);
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void GoToSettingsPage()
        {
            _router.GoToSettingsPage();
        }
    }
}
