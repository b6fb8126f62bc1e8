/*
 * Acts as presenter for the direct-arrivals page in three roles: it receives view actions, holds
 * the loaded data and receives the interactor's results. The constructor wires a router and an
 * interactor around the view and passes itself to the interactor as the output. ActionGetArrivals
 * starts a load, and the two Ended callbacks finish it by storing or clearing DirArr and calling
 * the view's Refresh. A counter of pending loads drives the page's IsBusy, so overlapping loads
 * keep the page busy until the last one reports back.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Microsoft.AppCenter.Crashes;
using DalraRel;

namespace LorsaLin
{
    public class DirArrPresenter : IDirArrDataPresenter, IDirArrInputActionPresenter, IDirArrOutputActionPresenter
    {
        private IDirArrView _view;
        private IDirArrRouter _router;
        private DirArrViewModel _viewModel;

        public IDirArrInteractor Interactor;


        public DirArrPresenter(IDirArrView view)
        {
            this._view = view;
            this._router = new DirArrRouter(this._view);

            this._viewModel = new DirArrViewModel();

            this.Interactor = new DirArrInteractor(this);
        }


        public void ActionGetArrivals(int data)
        {
            busyCounter++;
            try
            {
                RemoteDataManager.Instance.DismissDocService();
                _view.CurrentPage.IsBusy = true;
                this.Interactor?.GetArrivals(data, SessionManager.IdMag);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                busyCounter--;
                _view.CurrentPage.IsBusy = busyCounter > 0;
            }
        }
        /// <summary>
        /// Example: two loads in flight raise the counter to 2; the first callback drops it to 1
        /// and IsBusy stays true, and the second drops it to 0 and clears IsBusy.
        /// </summary>
        private int busyCounter;
        public void ActionGetArrivalsEndedWithSuccess(List<ClienteProdDataHead> arrivals)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;
            if (arrivals != null)
                DirArr = new ObservableCollection<ClienteProdDataHead>(arrivals);
            else
                DirArr = null;
            this._view.Refresh();
        }
        public void ActionGetArrivalsEndedWithError(DataException exception)
        {
            busyCounter--;
            _view.CurrentPage.IsBusy = busyCounter > 0;

            // A canceled error clears the list without a message, and a null exception still gets
            // a generic message.
            if (exception != null)
            {
                if (exception.Type != DataException.Types.canceled)
                    this._router.ShowMessageError(exception.Message);
            }
            else
                this._router.ShowMessageError("Errore caricamento arrivi");
            DirArr = null;
            this._view.Refresh();
        }



        public void ActionGoToPiatDetail(int dateRif, int idPiat, int idCliente, int idProd)
        {
            _router.GoToPiatDetail(dateRif, idPiat, idCliente, idProd);
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void GoToSettingsPage()
        {
            this._router.GoToSettingsPage();
        }




        #region Implementazione IDirArrDataPresenter
        public EN_DOC_TYPE DocType { get; set; }
        public ObservableCollection<ClienteProdDataHead> DirArr { get; set; }
        #endregion
    }
}
