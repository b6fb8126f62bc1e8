/*
 * Loads the detail rows for a Piat from the remote document data service and confirms scanned
 * labels against them. Results go back to the output presenter through its EndedWithSuccess and
 * EndedWithError callbacks, not through return values. Both public methods are async void, so a
 * caller learns of completion only through those callbacks. Every presenter call is
 * null-conditional, so a null presenter silently drops results.
 */
using DalraRel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace LorsaLin
{
    public class PiatDtlInteractor : IPiatDtlInteractor
    {
        private IPiatDtlOutputActionPresenter _presenter;

        public PiatDtlInteractor(IPiatDtlOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }


        public async void LoadPiatDetail(int dateRif, int idCliente, int idProd, int idPiat)
        {
            // Checked before any remote call; with no network access a nointernet error is
            // reported and nothing is requested.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                _presenter?.ActionLoadPiatDetailEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }

            try
            {
                var respOutcome = await RemoteDataManager.Instance.DocDataService.GetPiatArrivalDetail(dateRif, idCliente, idProd, idPiat);
                switch (respOutcome.Event)
                {
                    case OutcomeEvents.success:
                        // A success event with a null element counts as bad data. An element whose
                        // Success is false passes its own server message on.
                        if (respOutcome.Element == null)
                        {
                            _presenter?.ActionLoadPiatDetailEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                        }
                        else if (respOutcome.Element.Success)
                        {
                            _presenter?.ActionLoadPiatDetailEndedWithSuccess(respOutcome.Element.PiatRows);
                        }
                        else
                        {
                            _presenter?.ActionLoadPiatDetailEndedWithError(new DataException(DataException.Types.generic, respOutcome.Element.Message));
                        }

                        return;
                    case OutcomeEvents.error:
                        // Canceled errors skip error tracking but still reach the presenter, which
                        // decides whether to show them.
                        if (respOutcome.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(respOutcome.Error);
                        }

                        _presenter?.ActionLoadPiatDetailEndedWithError(respOutcome.Error);
                        return;
                }



                // Reached only when Event is neither success nor error. It reports success with
                // null rows, which the presenter shows as an empty list.
                _presenter?.ActionLoadPiatDetailEndedWithSuccess(null);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by a success callback, becomes a generic
                // error carrying the exception message.
                _presenter?.ActionLoadPiatDetailEndedWithError(new DataException(DataException.Types.generic, ex.Message));
            }
        }

        /// <summary>
        /// Confirms a scanned label against the active row: the first row with STATE TODO, found
        /// by searching through every customer group.
        /// </summary>
        public async void ConfirmLabel(string label, List<ClienteProdData> PiatDtlRows)
        {
            try
            {
                CliPiatRowModel row = null;
                foreach (var clp in PiatDtlRows)
                {
                    foreach (var r in clp.PiatRows)
                    {
                        if (r.STATE == EN_ROW_STATE.TODO)
                        {
                            row = r;
                            break;
                        }
                    }
                    if (row != null)
                        break;
                }
                if(row== null)
                {
                    _presenter?.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Nessuna conferma da fare. Barcode non valido!"));
                    return;
                }
                // CR and LF are removed before the membership check, so a scan that ends in a
                // line break still matches.
                label = label.Replace("\r", "").Replace("\n", "");
                // The label must match an IDLabel of the active row itself; a label belonging to
                // another row is rejected as an invalid barcode.
                if (row.Labels.Select(l => l.IDLabel).Contains(label))
                {

                    // Confirmed as a BCSUPCL label on arrival (ARR), for the warehouse held in
                    // SessionManager.IdMag.
                    var respOutcome = await RemoteDataManager.Instance.DocDataService.ConfirmLabel(label, EN_LABEL_TYPE.BCSUPCL, EN_ARRDEP.ARR, SessionManager.IdMag);
                    switch (respOutcome.Event)
                    {
                        case OutcomeEvents.success:
                            // Success needs the Success flag and a Viaggio with at least one row.
                            // Anything else becomes an error prefixed with "Errore conferma!".
                            if (respOutcome.Element == null)
                            {
                                _presenter?.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma!"));
                            }
                            else if (respOutcome.Element.Success && respOutcome.Element.Viaggio != null && respOutcome.Element.Viaggio.Rows!=null && respOutcome.Element.Viaggio.Rows.Count>0)
                            {
                                // The totals stay 0 when the response carries no Label.
                                int tot = 0;
                                int done = 0;
                                if (respOutcome.Element.Label != null)
                                {
                                    tot = respOutcome.Element.Label.TotLabels;
                                    done = respOutcome.Element.Label.TotLabelsCon;
                                }
                                _presenter?.ActionConfirmLabelEndedWithSuccess(row.IDDettOrdine, tot, done);
                            }
                            else
                            {
                                _presenter?.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma! " + respOutcome.Element?.Message));
                            }

                            return;
                        case OutcomeEvents.error:

                            // Unlike LoadPiatDetail, non-canceled errors are rewrapped as generic
                            // with a prefixed message. Canceled ones pass unchanged so the
                            // presenter can suppress them.
                            if (respOutcome.Error.Type != DataException.Types.canceled)
                            {
                                App.TrackError(respOutcome.Error);
                                _presenter?.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma! " + respOutcome.Error.Message));
                            }
                            else
                            {
                                _presenter?.ActionConfirmLabelEndedWithError(respOutcome.Error);
                            }
                            return;
                    }

                    
                }
                else
                {
                    _presenter?.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Barcode non valido!"));
                }
            }
            catch(Exception ex)
            {
                // Reports a fixed generic message, not the exception text, and tracks the
                // exception itself.
                _presenter?.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore"));
                App.TrackError(ex);
            }

        }
    }
}
