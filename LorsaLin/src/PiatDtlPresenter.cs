/*
 * Drives the Piat detail screen. It stores the four load keys, marks the page busy and asks the
 * interactor to load or confirm. The interactor's callbacks clear the busy flag, regroup the rows
 * into PiatDtl by customer description and refresh the view. A successful confirmation, or a row
 * popup that returns true, reloads with the stored keys, so those reloads use whatever the last
 * ActionLoadPiatDetail stored. Navigation and error messages go through the router.
 */
using Rg.Plugins.Popup.Services;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace LorsaLin
{
    public class PiatDtlPresenter : IPiatDtlDataPresenter, IPiatDtlInputActionPresenter, IPiatDtlOutputActionPresenter
    {
        private IPiatDtlView _view;
        private IPiatDtlRouter _router;
        private PiatDtlViewModel _viewModel;
        public IPiatDtlInteractor Interactor;
        public EN_DOC_TYPE DocType { get; set; }
        public ObservableCollection<Grouping<string, CliPiatRowModel>> PiatDtl { get; set; }
        public List<ClienteProdData> PiatDtlRows { get; set; }

        /// <summary>
        /// Keys from the last ActionLoadPiatDetail call, reused by every reload; each is 0 until
        /// that first call.
        /// </summary>
        int DateRif;
        int IDCliente;
        int IDProd;
        int IDPiat;

        public PiatDtlPresenter(IPiatDtlView view)
        {
            _view = view;
            _router = new PiatDtlRouter(_view);
            _viewModel = new PiatDtlViewModel();
            Interactor = new PiatDtlInteractor(this);
        }

        public void ActionLoadPiatDetail(int dateRif, int idCliente, int idProd, int idPiat)
        {
            DateRif = dateRif;
            IDCliente = idCliente;
            IDProd = idProd;
            IDPiat= idPiat;

            _view.CurrentPage.IsBusy = true;
            Interactor?.LoadPiatDetail(dateRif, idCliente, idProd, idPiat);
        }
        
        public void ActionLoadPiatDetailEndedWithSuccess(List<ClienteProdData> rows)
        {
            _view.CurrentPage.IsBusy = false;


            // The ungrouped rows are kept because ConfirmLabel searches them for the active row.
            PiatDtlRows = rows;
            if (rows != null)
            {
                ObservableCollection<Grouping<string, CliPiatRowModel>> grouped = new ObservableCollection<Grouping<string, CliPiatRowModel>>();

                foreach (var mov in rows)
                {
                    // One group per ClienteProdData, keyed by its Description and holding its
                    // PiatRows.
                    grouped.Add(new Grouping<string, CliPiatRowModel>(mov.Description, mov.PiatRows));
                }
                PiatDtl = grouped;
            }
            else
            {
                PiatDtl = null;
            }

            _view.Refresh();
        }
        public void ActionLoadPiatDetailEndedWithError(DataException exception)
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

            // Only the grouped list is cleared. PiatDtlRows keeps the last successful rows, and
            // later label confirmations still search them.
            PiatDtl = null;
            _view.Refresh();

        }
        public void ActionGoBack()
        {
            _router.GoBack();
        }
        public void GoToSettingsPage()
        {
            _router.GoToSettingsPage();
        }

        public async void ActionGoToRowConfirmPage(CliPiatRowModel row)
        {
            // Reloads only when the popup's result is true.
            if (await _router.GoToRowConfirmPage(row))
            {
                ActionLoadPiatDetail(DateRif, IDCliente, IDProd, IDPiat);
            }
        }

        public void ActionConfirmLabel(string label)
        {
            // A null label returns before the page is marked busy, since no callback would clear
            // it.
            if (label == null)
            {
                return;
            }
            _view.CurrentPage.IsBusy = true;

            // If no load has succeeded yet, PiatDtlRows is null. The interactor's loop then throws
            // inside its try and reports a generic "Errore".
            Interactor.ConfirmLabel(label, PiatDtlRows);
        }

        public void ActionConfirmLabelEndedWithSuccess(long idDettOrdine, int tot, int totDone)
        {
            try
            {
                // The reload below sets IsBusy back to true until the new rows arrive.
                _view.CurrentPage.IsBusy = false;

                App.PlaySuccess();
                // Reloaded, so the rows show the label counts and states the server now holds.
                ActionLoadPiatDetail(DateRif, IDCliente, IDProd, IDPiat);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }
        public async void ActionConfirmLabelEndedWithError(DataException exception)
        {
            _view.CurrentPage.IsBusy = false;
            // A null exception also passes this check, because null does not equal canceled, and
            // shows a generic message.
            if (exception?.Type != DataException.Types.canceled)
            {
                // Waits for the popup before refreshing the view; a null exception shows "Errore
                // conferma!".
                await App.PopUpErrMsg(exception?.Message ?? "Errore conferma!");
            }

            _view.Refresh();
        }
    }
}
