using DalraRel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaLin
{
    public class TravelInteractor : ITravelInteractor
    {
        private ITravelOutputActionPresenter _presenter;

        public TravelInteractor(ITravelOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// This is the lookup by trip id, where onlyDett is always false.
        /// </summary>
        public async void GetTravel(long idViaggio, EN_ARRDEP arrDep, int? idMag)
        {
            await GetTravel(idViaggio, null, null, false, arrDep, idMag);
        }

        public async void GetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep, int? idMag)
        {
            await GetTravel(null, idDettViaggio, null, onlyDett, arrDep, idMag);
        }

        public async void GetTravel(string label, bool onlyDett, EN_ARRDEP arrDep, int? idMag)
        {
            await GetTravel(null, null, label, onlyDett, arrDep, idMag);
        }

        /// <summary>
        /// Only one key is used, checked in the order trip id, detail id, label. If no key is
        /// usable, result stays null and invalidData is reported.
        /// </summary>
        private async Task GetTravel(long? idViaggio, long? idDettViaggio, string label, bool onlyDett, EN_ARRDEP arrDep, int? idMag)
        {
            // This check comes before the try, so no service call is made offline and the
            // nointernet error goes straight to the presenter.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                
                _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.nointernet));
                return;
            }
            try
            {

                var service = RemoteDataManager.Instance.DocDataService;
                
                Outcome<TravelModelResponse, DataException> result = null;

                if (idViaggio != null)
                {
                    result = await service.GetTravel((long)idViaggio, arrDep, idMag);
                    
                }
                else if (idDettViaggio != null)
                {
                    result = await service.GetTravel((long)idDettViaggio, onlyDett, arrDep, idMag);
                    
                }
                else if (label != null && !string.IsNullOrWhiteSpace(label))
                {
                    result = await service.GetTravel(label, onlyDett, arrDep, idMag);
                    
                }

                // A null result arises only when no usable key was given, for example the label
                // overload called with a blank label.
                if (result != null)
                {
                    switch (result.Event)
                    {
                        case OutcomeEvents.success:
                            {
                                // A success event can still carry a null body, or a body whose
                                // Success flag is false. Both become generic errors, and the
                                // second keeps the server's message.
                                if (result.Element == null)
                                {
                                    _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.generic, "Dati errati!"));
                                }
                                else if (result.Element.Success)
                                {
                                    _presenter.ActionGetTravelEndedWithSuccess(result.Element?.Viaggio);
                                }
                                else
                                {
                                    _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.generic, result.Element.Message));
                                }
                                break;
                            }
                        case OutcomeEvents.error:
                            {
                                // Canceled errors are not tracked but are still passed on, so the
                                // presenter decides whether to show them.
                                if(result.Error.Type != DataException.Types.canceled)
                                    App.TrackError(result.Error);
                                _presenter.ActionGetTravelEndedWithError(result.Error);
                            }
                            break;
                    }
                }
                else
                {
                    
                    _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.invalidData));
                }

            }
            catch (Exception x)
            {
                
                // Exceptions from the service call become generic errors that carry the
                // exception's message.
                _presenter.ActionGetTravelEndedWithError(new DataException(DataException.Types.generic, x.Message));
            }
        }


        /// <summary>
        /// Confirms a scanned label against the first TODO row of the trip; a scan matching
        /// any other row is rejected.
        /// </summary>
        public async void ConfirmLabel(string label, TravelViewModel travel, EN_ARRDEP arrDep)
        {
            try
            {

                TravelRowViewModel next = travel.Rows?.Where(r => r.RowState == EN_ROW_STATE.TODO).FirstOrDefault();


                if (next == null)
                {
                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Barcode non valido!"));
                    return;
                }


                // CR/LF are stripped before the label is matched, so a scan with a trailing
                // newline still matches.
                label = label.Replace("\r", "").Replace("\n", "");
                // The scan must equal one of the row's IDLabel values exactly, as an ordinal
                // string comparison.
                if (next.Labels.Select(l => l.IDLabel).Contains(label))
                {

                    // The label is confirmed as type BCSUP with the warehouse id from the session.
                    // Unlike GetTravel, no network check is made first.
                    var result = await RemoteDataManager.Instance.DocDataService.ConfirmLabel(label, EN_LABEL_TYPE.BCSUP, arrDep,
                                                                                    SessionManager.IdMag);
                    switch (result.Event)
                    {
                        case OutcomeEvents.success:
                            {
                                if (result.Element == null)
                                {
                                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma!"));
                                }
                                else if (result.Element.Success &&
                                    result.Element.Viaggio != null &&
                                    result.Element.Viaggio.Rows != null &&
                                    result.Element.Viaggio.Rows.Count > 0)
                                {
                                    // The counts default to 0 when the response has no Label
                                    // block. With both at zero, the presenter's tot == totDone
                                    // test passes, so it treats the row as complete and reloads
                                    // the trip.
                                    var totLabels = 0;
                                    var totLabelsCon = 0;
                                    if (result.Element.Label != null)
                                    {
                                        totLabels = result.Element.Label.TotLabels;
                                        totLabelsCon = result.Element.Label.TotLabelsCon;
                                    }

                                    // The row id comes from the local next row, not from the
                                    // response.
                                    _presenter.ActionConfirmLabelEndedWithSuccess(next.IDDettViaggio, totLabels, totLabelsCon, arrDep);
                                   
                                }
                                else
                                {
                                    // This branch also covers a successful response whose trip is
                                    // missing or has no rows.
                                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma! " + result.Element?.Message));
                                }
                                break;
                            }
                        case OutcomeEvents.error:
                            {
                                // Errors that are not canceled are tracked and rewrapped as
                                // generic errors with a prefixed message. Canceled errors pass
                                // unchanged, so the presenter can skip the popup.
                                if(result.Error.Type != DataException.Types.canceled)
                                {
                                    App.TrackError(result.Error);
                                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore conferma! " + result.Error.Message));
                                }
                                
                                else
                                    _presenter.ActionConfirmLabelEndedWithError(result.Error);
                                break;
                            }
                    }
                }
                else
                {
                    _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Barcode non valido!"));
                }

               
            }
            catch (Exception x)
            {
                // Any exception gives the fixed text "Errore", including a null travel, which
                // fails at the Rows read. The exception is tracked after the presenter has been
                // told.
                _presenter.ActionConfirmLabelEndedWithError(new DataException(DataException.Types.generic, "Errore"));
                App.TrackError(x);
            }
        }

    }
}
