using DalraRel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpRowOpe : PopupPage
    {
        /// <summary>
        /// Set to true by every constructor and to false by every OnDisappearing. It is one static
        /// flag shared by all instances, so it reflects the popup built or closed last, not a
        /// particular page.
        /// </summary>
        public static bool Initialized = false;

        /// <summary>
        /// Replaced on every read of Result. Confirm and Undo complete it with true, OnDisappearing
        /// completes it with false if it is still pending, and Exit clears it after the popup is
        /// popped.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource;

        public Task<bool> Result
        {
            get
            {
                // Each read of Result replaces the completion source, so a caller must read it
                // once, before Confirm or Undo can succeed, and await that same task. Reading it
                // again drops the earlier task, which is then never completed; the one read last
                // ends with false when the popup closes without a confirm or undo.
                _taskCompletionSource = new TaskCompletionSource<bool>();
                return _taskCompletionSource.Task;
            }
        }

        /// <summary>
        /// Each read of a command property builds a new Command. Cancel only closes the popup
        /// through Exit, which in turn ends the pending Result with false.
        /// </summary>
        public ICommand CancelCommand => new Command(async () =>
        {
            await Exit();
        });

        public ICommand PrintCommand => new Command(async () =>
        {
            // Worked example: TotSupporti 3 and Colli 2 give "Stampare le 3* etichette dei
            // supporti? ". With TotSupporti 1 or less, the singular question is asked whatever
            // Colli is.
            string s = "Stampare le " + TravelRow.QtaSup.TotSupporti.ToString() + " etichette dei supporti?";

            if (TravelRow.QtaSup.Colli > 1)
                s = "Stampare le " + TravelRow.QtaSup.TotSupporti.ToString() + "* etichette dei supporti? ";

            if (await App.PopUpAskMsg(TravelRow.QtaSup.TotSupporti > 1 ? s: "Stampare l'etichetta del supporto?"))
            {
                // si ristampano tutte le etichette dei supporti
                await PrintLabels();
            }
        });

        /// <summary>
        /// Calls DismissAll on the shared RemoteDataManager instance and touches no state of this
        /// popup.
        /// </summary>
        public ICommand StopLoadingCommand => new Command(() =>
        {
            RemoteDataManager.Instance.DismissAll();
        });

        private TravelRowViewModel _TravelRow;
        public TravelRowViewModel TravelRow
        {
            get => _TravelRow;
            private set
            {
                _TravelRow = value;
                // A null property name signals that every property may have changed. Each setter
                // in this class therefore refreshes all bindings on the page, not only its own.
                OnPropertyChanged(null);
            }
        }

        private string _Header;
        public string Header
        {
            get => _Header;
            set
            {
                _Header = value;
                OnPropertyChanged(null);
            }
        }


        private string _Message;
        public string Message
        {
            get => _Message;
            set
            {
                _Message = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Eight-digit hex strings here have a leading alpha pair, so 00 makes the message fully
        /// transparent until ShowError or ShowOk sets an opaque color.
        /// </summary>
        private string _MessageColor = "#00FFFFFF";
        public string MessageColor
        {
            get => _MessageColor;
            set
            {
                _MessageColor = value;
                OnPropertyChanged(null);
            }
        }

        private string _OpeButtonText;
        public string OpeButtonText
        {
            get => _OpeButtonText;
            set
            {
                _OpeButtonText = value;
                OnPropertyChanged(null);
            }
        }

        private bool _OpeButtonVisible = true;
        public bool OpeButtonVisible
        {
            get => _OpeButtonVisible;
            set
            {
                _OpeButtonVisible = value;
                OnPropertyChanged(null);
            }
        }


        private bool _PrintButtonVisible = false;
        public bool PrintButtonVisible
        {
            get => _PrintButtonVisible;
            set
            {
                _PrintButtonVisible = value;
                OnPropertyChanged(null);
            }
        }


        private Color _OpeButtonColor = Color.Transparent;
        public Color OpeButtonColor
        {
            get => _OpeButtonColor;
            set
            {
                _OpeButtonColor = value;
                OnPropertyChanged(null);
            }
        }

        private string _HeaderBackGround = "#00FFFFFF";
        public string HeaderBackGround
        {
            get => _HeaderBackGround;
            set
            {
                _HeaderBackGround = value;
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Any exception during setup is tracked and swallowed, which leaves the page only partly
        /// configured instead of failing its creation.
        /// </summary>
        public PopUpRowOpe(TravelRowViewModel travelRow)
        {
            try
            {
                Initialized = true;

                InitializeComponent();

                CloseWhenBackgroundIsClicked = true;
                // The page binds to itself, so the properties below feed the XAML directly.
                // TravelRow is set after this so its change notification reaches the bindings.
                BindingContext = this;

                TravelRow = travelRow;
                
                switch (travelRow.RowState)
                {
                    case EN_ROW_STATE.TODO:
                        // Worked example: TotLabels 5 with TotDoneLabels 2 gives "FORZA CONFERMA
                        // [2/5]". TotLabels 0, or all labels done, gives plain "CONFERMA".
                        if (travelRow.TotLabels > 0 && travelRow.TotDoneLabels != travelRow.TotLabels)
                            OpeButtonText = "FORZA CONFERMA [" + travelRow.TotDoneLabels.ToString() + "/" + travelRow.TotLabels.ToString() + "]";
                        else
                            OpeButtonText = "CONFERMA";

                        // The operation button shows only when the row's TrasfAccess is true,
                        // though its text and color are still set.
                        OpeButtonVisible = travelRow.TrasfAccess;
                        OpeButtonColor = Color.FromHex(ColorUtility.ConfirmHex);

                        PrintButtonVisible = true;


                        break;

                    case EN_ROW_STATE.NULL:
                        OpeButtonText = "";
                        OpeButtonVisible = false;
                        PrintButtonVisible = true;

                        break;

                    case EN_ROW_STATE.CONF:
                        OpeButtonText = "ANNULLA CONFERMA";
                        OpeButtonVisible = travelRow.TrasfAccess;
                        OpeButtonColor = Color.FromHex(ColorUtility.UndoHex);
                        


                        PrintButtonVisible = true;
                        break;

                    default:
                            PrintButtonVisible = true;
                            OpeButtonVisible = false;
                            break;



                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }


        }

        /// <summary>
        /// Red marks errors and black marks success. Both replace any earlier message, so only the
        /// latest outcome is shown.
        /// </summary>
        private void ShowError(string message)
        {
            Message = message;
            MessageColor = "#FF0000";
        }

        private void ShowOk(string message)
        {
            Message = message;
            MessageColor = "#000000";
        }

        /// <summary>
        /// Resets the header to "AZIONE" with an empty background string and removes the message.
        /// </summary>
        private void Clear()
        {
            Header = "AZIONE";
            HeaderBackGround = "";
            Message = null;
        }

        /// <summary>
        /// The connectivity check runs before IsBusy is set, so an offline attempt shows an error
        /// without a busy state.
        /// </summary>
        public async Task Confirm()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }

            try
            {

                IsBusy = true;


                var outcome = await RemoteDataManager.Instance.DocDataService.ConfirmTravelRow(TravelRow.IDDettOrdine, TravelRow.IDDettViaggio, TravelRow.ArrDep, SessionManager.IdMag);

                switch (outcome.Event)
                {
                    case OutcomeEvents.success:

                        // This return still runs the finally block, so IsBusy is cleared on this
                        // path too.
                        if (outcome.Element == null)
                        {
                            ShowError("Errore!");
                            return;
                        }

                        if (outcome.Element.Success)
                        {
                            ShowOk("Confermato!");
                            OpeButtonVisible = false;
                            // Completes the caller's Result task with true while the popup stays
                            // open. Hiding the button above stops a second click on the same row.
                            _taskCompletionSource.SetResult(true);
                        }
                        else
                        {
                            ShowError("Errore conferma. " + outcome.Element?.Message);
                        }
                        break;

                    case OutcomeEvents.error:

                        // A canceled request produces no message and no tracking; the popup is
                        // left as it was.
                        if (outcome.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(outcome.Error);
                            ShowError("Errore conferma. " + outcome.Error?.Message);
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                ShowError("Errore conferma. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// Mirrors Confirm step by step for a confirmed row. The service call takes IDDettViaggio,
        /// ArrDep and IdMag, but not IDDettOrdine.
        /// </summary>
        public async Task Undo()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }

            try
            {
                IsBusy = true;


                var outcome = await RemoteDataManager.Instance.DocDataService.UndoTravelRow(TravelRow.IDDettViaggio,
                    TravelRow.ArrDep, SessionManager.IdMag);

                switch (outcome.Event)
                {
                    case OutcomeEvents.success:

                        if (outcome.Element == null)
                        {
                            ShowError("Errore!");
                            return;
                        }

                        if (outcome.Element.Success)
                        {
                            ShowOk("Annullato!");
                            OpeButtonVisible = false;
                            // Like Confirm, a successful undo ends the awaited Result with true
                            // and hides the operation button.
                            _taskCompletionSource.SetResult(true);
                        }
                        else
                        {
                            ShowError("Errore annullamento. " + outcome.Element?.Message);
                        }
                        break;

                    case OutcomeEvents.error:

                        if (outcome.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(outcome.Error);
                            ShowError("Errore annullamento. " + outcome.Error?.Message);
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                ShowError("Errore annullamento. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// Reprints the row's labels without changing its state, so Result is never completed here.
        /// </summary>
        public async Task PrintLabels()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }

            try
            {
                IsBusy = true;


                // IdMag is read with .Value. If it holds no value, the exception is caught below
                // and shown as a print error.
                var outcome = await RemoteDataManager.Instance.DocDataService.PrintLabels(TravelRow.IDDettOrdine, TravelRow.IDDettViaggio, SessionManager.IdMag.Value, null, TravelRow.ArrDep);

                switch (outcome.Event)
                {
                    case OutcomeEvents.success:

                        if (outcome.Element == null)
                        {
                            ShowError("Errore stampa!");
                            return;
                        }

                        if (outcome.Element.Success)
                        {
                            // The count shown is the one the service reports, which can differ
                            // from the TotSupporti used in the command's question.
                            ShowOk("Stampate " + outcome.Element.PrintedLabels.ToString() + " etichette!");
                        }
                        else
                        {
                            ShowError(outcome.Element?.Message ?? "Errore di stampa");
                        }
                        break;

                    case OutcomeEvents.error:

                            // Unlike Confirm and Undo, every error event here is tracked and
                            // shown, canceled requests included.
                            App.TrackError(outcome.Error);
                            ShowError("Errore stampa. " + outcome.Error?.Message);

                        break;
                }

            }
            catch (Exception ex)
            {
                ShowError("Errore stampa. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Resets the shared flag before the pending task is settled.
            Initialized = false;
            // Closed by cancel, the background or the back key: nothing changed.
            _taskCompletionSource?.TrySetResult(false);
            base.OnDisappearing();
        }

        /// <summary>
        /// Clears any earlier message first, so a new outcome or nothing at all is shown after the
        /// click.
        /// </summary>
        private async void OpeButton_Clicked(object sender, EventArgs e)
        {
            Message = null;

            // Only TODO and CONF trigger an operation. In other states the click just
            // clears the message.
            switch (TravelRow.RowState)
            {
                case EN_ROW_STATE.TODO:
                    // Worked example: TotLabels 4 with TotDoneLabels 3 asks first, and a "no"
                    // skips Confirm. TotLabels 0 confirms without asking.
                    if (TravelRow.TotLabels > 0 && TravelRow.TotLabels != TravelRow.TotDoneLabels &&
                        !await App.PopUpAskMsg("La merce non è stata confermata tutta, continuare lo stesso?"))
                        break;
                    await Confirm();
                    break;
                case EN_ROW_STATE.CONF:
                    await Undo();
                    break;

            }
        }

        private async Task Exit()
        {
            // Popping the popup runs OnDisappearing, which settles Result before the field is
            // cleared below.
            await Navigation.PopPopupAsync();

            // OnDisappearing has already ended the pending task.
            if (_taskCompletionSource != null)
                _taskCompletionSource = null;
        }


    }
}
