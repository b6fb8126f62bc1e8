/*
 * Coordinates the trip screen. Input actions mark the page busy and hand the work to a
 * TravelInteractor built with this presenter as its output. The interactor's callbacks clear busy,
 * replace the Travel model and refresh the view, while messages and navigation go through a
 * TravelRouter. OnlyDett records the mode of the latest load request, so that a successful load
 * can open the confirm popup of the first row directly. A confirmed label that completes its row
 * reloads the whole trip by id, and so does a confirm popup that returns true.
 */
using DalraRel;
using System;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Essentials;

namespace LorsaLin
{
    public class TravelPresenter : ITravelDataPresenter, ITravelInputActionPresenter, ITravelOutputActionPresenter
    {

        private ITravelView _view;
        private ITravelRouter _router;

        private TravelViewModel _viewModel;
        public ITravelInteractor Interactor;

        /// <summary>
        /// Each ActionGetTravel sets this before its request, and it is read when a result arrives,
        /// so it holds the mode of the most recent request.
        /// </summary>
        private bool OnlyDett = false;

        #region ITravelDataPresenter
        public TravelPresenter(ITravelView view)
        {
            _view = view;
            _router = new TravelRouter(_view);
            _viewModel = new TravelViewModel();
            Interactor = new TravelInteractor(this);
        }
        #endregion

        #region ITravelInputActionPresenter
        public void ActionGetTravel(long idViaggio, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            OnlyDett = false;
            Interactor?.GetTravel(idViaggio, arrDep, SessionManager.IdMag);
        }

        public void ActionGetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            OnlyDett = onlyDett;
            Interactor?.GetTravel(idDettViaggio, onlyDett, arrDep, SessionManager.IdMag);
        }
        public void ActionGetTravel(string label, bool onlyDett, EN_ARRDEP arrDep)
        {
            _view.CurrentPage.IsBusy = true;
            OnlyDett = onlyDett;
            Interactor?.GetTravel(label, onlyDett, arrDep, SessionManager.IdMag);
        }
       
        public async void ActionGetTravelEndedWithSuccess(TravelModel travel)
        {
            try
            {
                _view.CurrentPage.IsBusy = false;
                Travel = new TravelViewModel(travel);
                _view.Refresh();

                if (OnlyDett)
                {
                    // If Rows is null or empty this line throws. The catch below tracks the
                    // exception, and no popup opens.
                    var rowToOpe = Travel?.Rows[0];
                    if (rowToOpe != null)
                        await this.ActionGoToRowConfirmPage(rowToOpe);
                }
            }catch(Exception e)
            {
                App.TrackError(e);
            }
        }

        public void ActionGetTravelEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;
            // A canceled load shows no message. With a null exception, the fallback text "Errore
            // caricamento!" is shown.
            if(exception != null)
            {
                if (exception.Type != DataException.Types.canceled)
                    _router.ShowMessageError(exception.Message);
            }
            else
            {
                _router.ShowMessageError((exception == null || string.IsNullOrWhiteSpace(exception.Message)) ? "Errore caricamento!" : exception.Message);
            }
            
            // Any failure, including a cancellation, clears the trip shown on screen.
            Travel = null;
            _view.Refresh();
        }

        public async Task ActionGoToRowConfirmPage(TravelRowViewModel travelRow)
        {
            // GoToRowOpePage returns false when another call holds the router's semaphore or a
            // popup is already open. In that case no reload happens.
            if (await _router.GoToRowOpePage(travelRow))
                 ActionGetTravel(travelRow.IDViaggio, travelRow.ArrDep);
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void ActionConfirmLabel(string label, EN_ARRDEP arrDep)
        {
            // A null label returns before the page is marked busy, since no callback would clear
            // it.
            if (label == null)
                return;
            _view.CurrentPage.IsBusy = true;

            // The current Travel is passed as it is. If it is null, the interactor's catch reports
            // an error, which clears busy.
            Interactor.ConfirmLabel(label, Travel, arrDep);
        }

        public void ActionConfirmLabelEndedWithSuccess(long idDettViaggio, int tot, int totDone, EN_ARRDEP arrDep)
        {
            try
            {
                _view.CurrentPage.IsBusy = false;


                // Only the local row counts are updated. For example, tot 5 with totDone 3 just
                // refreshes the view, while 5 and 5 plays the success sound and reloads the trip.
                // A null Travel throws here, and the exception is tracked after busy has been
                // cleared.
                var toReg = Travel.Rows.FirstOrDefault(r => r.IDDettViaggio == idDettViaggio);
                if (toReg != null)
                {
                    toReg.TotLabels = tot;
                    toReg.TotDoneLabels = totDone;
                }

                if (tot == totDone)
                {
                    App.PlaySuccess();
                    // The reload sets busy again, and it stays set until the load callback runs.
                    this.ActionGetTravel(Travel.IDViaggio, arrDep);                    
                }
                else
                {
                    _view.Refresh();
                }

            }
            catch (Exception x)
            {
                App.TrackError(x);
            }
        }

        public async void ActionConfirmLabelEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;
            // A null exception shows a generic message.
            if (exception?.Type != DataException.Types.canceled)
                await App.PopUpErrMsg(exception?.Message ?? "Errore conferma!");
            _view.Refresh();
        }


        #endregion

        //ITravelDataPresenter
        public TravelViewModel Travel
        {
            // There is no change notification, so the view sees a new value only when Refresh is
            // called.
            get { return _viewModel; }
            set
            {
                _viewModel = value;
            }
        }
    }
}
