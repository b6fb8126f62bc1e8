/*
 * Shows a pop-up that looks up or confirms a scanned support label with the remote document
 * service, then shows the travel row or client order it finds and lets the user confirm, undo or
 * print its labels. A barcode arrives from the scanner event, from the entry's Completed event or
 * from ConfirmCommand, and each path goes to ConfirmLabel when confirmation is enabled and to
 * GetInfo otherwise. Every remote call clears or sets the message, stops early without network,
 * sets IsBusy while running and maps the response onto bound properties. The page is its own
 * binding context, and its setters also raise change notices for the computed properties that
 * depend on them. The constructor subscribes to the scanner and turns its messaging off,
 * OnDisappearing reverses both and ends a pending Result with false, and a successful Confirm or
 * Undo ends it with true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalraRel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;


namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpScanOpe : PopupPage
    {
        /// <summary>
        /// Static flag that is set in the constructor and cleared in OnDisappearing, so it is true
        /// while an instance of this pop-up is set up and not yet gone.
        /// </summary>
        public static bool Initialized = false;
        /// <summary>
        /// Created only by the Result getter; the first Confirm or Undo that succeeds ends it with
        /// true, closing the pop-up ends it with false. Reading Result again replaces the source
        /// the earlier awaiter holds.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource;        

        private TravelRowViewModel _TravelRow;
        /// <summary>
        /// An ARGB hex value with zero alpha, so the message text starts out transparent until
        /// ShowOk or ShowError gives it a colour.
        /// </summary>
        private string _MessageColor = ("#00FFFFFF");
        private Color _OpeButtonColor = Color.FromHex(ColorUtility.ConfirmHex);
        private Color _TravelColor = Color.White;
        private ClienteProdData _ClientProdDataOrder = null;
        /// <summary>
        /// Labels already confirmed (TotDone) and total labels (Tot) for the scanned support; the
        /// server's label counters set them, and Confirm sets TotDone to Tot on success.
        /// </summary>
        private int _TotDone = 0;
        private int _Tot = 0;
        private string _Header;
        private string _Message;
        private string _OpeButtonText;
        private bool _OpeButtonVisible;
        private bool _OpeButtonEnabled;
        private bool _PrintButtonVisible;
        /// <summary>
        /// Starts out as a transparent ARGB colour, like the message colour.
        /// </summary>
        private string _HeaderBackGround = ("#00FFFFFF");
        private string _Barcode;
        private EN_ARRDEP _ArrDep;
        /// <summary>
        /// Chosen once in the constructor; it decides whether each scanned or typed barcode is
        /// confirmed with ConfirmLabel or only looked up with GetInfo.
        /// </summary>
        private bool ConfirmationEnabled;


        /// <summary>
        /// The bc barcode is looked up at once with GetInfo, whatever confirmationEnabled says, so
        /// the pop-up opens already showing that label's data.
        /// </summary>
        public PopUpScanOpe(EN_ARRDEP arrdep, bool confirmationEnabled, string bc)
        {
            try
            {                
                // Set before InitializeComponent, so the flag is already true even if building the
                // page throws into the catch below.
                Initialized = true;
                InitializeComponent();
                ConfirmationEnabled = confirmationEnabled;
                OpeButtonEnabled = confirmationEnabled;
                ArrDep = arrdep;                
                // Tapping outside the pop-up closes it; OnDisappearing then runs and ends a
                // pending Result with false.
                CloseWhenBackgroundIsClicked = true;
                // Scanner messaging is switched off here and again in OnAppearing, and the scans
                // come to this page through the EvDataReceived handler instead.
                BarcodeManager.Instance.MessagingEnabled = false;
                BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;
                // XAML bindings resolve against this page's own properties, such as Barcode,
                // TravelRow, Message and the commands.
                BindingContext = this;

                // The task is not awaited, so the constructor returns while the lookup runs; any
                // failure inside GetInfo is shown as a message by its own catch.
                GetInfo(bc).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// The message is cleared even for blank data, but only non-blank data is put in Barcode
        /// and sent on, to ConfirmLabel or GetInfo depending on ConfirmationEnabled.
        /// </summary>
        private async void Instance_EvDataReceived(string data)
        {
            ShowOk("");
            if (!string.IsNullOrWhiteSpace(data))
            {
                Barcode = data;
                if (ConfirmationEnabled)
                    await ConfirmLabel(data);
                else
                    await GetInfo(data); ;                
            }
            
        }


        /// <summary>
        /// ShowError paints the message red and ShowOk paints it black; both replace the current
        /// text, so each operation shows only its latest outcome.
        /// </summary>
        private void ShowError(string message)
        {
            Message = message;
            MessageColor = "#FF0000";
        }

        private void ShowOk (string message)
        {
            Message = message;
            MessageColor = "#000000";
        }

      
      
        private void Show(ConfirmLabelModelResponse response)
        {
           
        }

        private void Clear()
        {
           
            Header="AZIONE";
            HeaderBackGround="";
            Message = null;
         
        }

        /// <summary>
        /// Pushes a PopUpMsg pop-up with the given text and returns the bool its Result task ends
        /// with.
        /// </summary>
        public async Task<bool> PopUpMsg(string message)
        {
            PopUpMsg PopUp = new PopUpMsg(message, false, false, false);
            await this.Navigation.PushPopupAsync(PopUp, App.ANIMATE_NAV);
            return await PopUp.Result;
        }

        /// <summary>
        /// Confirms the whole travel row at once after the user agrees; the question comes before
        /// the network check, so an offline user is asked first and then shown the connection
        /// error.
        /// </summary>
        public async Task Confirm()
        {

            string askMsg = "Attenzione alcuni supporti non confermati. Confermare tutto?";
            bool answer = await PopUpMsg(askMsg);
            if (!answer)
                return;

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }


            try
            {
                IsBusy = true;
                // Sends the current row's order and travel detail ids, its own ArrDep and the
                // session's IdMag; if TravelRow is null the exception lands in the catch and is
                // shown as a confirmation error.
                var resp = await RemoteDataManager.Instance.DocDataService.ConfirmTravelRow(TravelRow.IDDettOrdine,TravelRow.IDDettViaggio,TravelRow.ArrDep,SessionManager.IdMag);
                switch (resp.Event)
                {
                    case OutcomeEvents.success:
                        {

                            var element = resp.Element;
                            if (element == null)
                            {
                                ShowError("Errore!");
                                return;
                            }
                            // On success the counters are set equal so the view shows everything
                            // done, the action button is hidden and the row takes the confirm
                            // colour.
                            if (element.Success)
                            {

                                TotDone = Tot;
                                OpeButtonVisible = false;
                                TravelColor = Color.FromHex(ColorUtility.ConfirmHex);
                                ShowOk("CONFERMATO!");
                                

                                // Ends the awaited Result with true, if it was read and not ended
                                // yet.
                                _taskCompletionSource?.TrySetResult(true);
                            }
                            else
                            {
                                // A server reply that is not a success shows its own message after
                                // the fixed prefix, so a null Message leaves just the prefix.
                                ShowError("Errore conferma. " + element?.Message);
                            }

                            break;
                        }

                    case OutcomeEvents.error:
                        {
                            App.TrackError(resp.Error);
                            ShowError("Errore conferma. " + resp.Error?.Message);
                            break;
                        }

                }

            }
            catch (Exception ex)
            {
                ShowError("Errore conferma. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
                // Focus goes back to the barcode entry after every outcome, success, error or
                // exception, so the next scan can be typed in right away.
                BCEntry.Focus();
            }

        }

        /// <summary>
        /// Reverses the confirmation of the current travel row; unlike Confirm it asks no question,
        /// and on success it changes neither the counters nor the row colour.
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
                var resp = await RemoteDataManager.Instance.DocDataService.UndoTravelRow(TravelRow.IDDettViaggio, TravelRow.ArrDep, SessionManager.IdMag);
                switch (resp.Event)
                {
                    case OutcomeEvents.success:
                        {

                            var element = resp.Element;
                            if (element == null)
                            {
                                ShowError("Errore!");
                                return;
                            }
                            if (element.Success)
                            {
                                ShowOk("Annullato!");
                                OpeButtonVisible = false;
                                
                                // Ends the awaited Result with true, the same way a successful
                                // Confirm does.
                                _taskCompletionSource?.TrySetResult(true);
                                
                            }
                            else
                            {
                                ShowError("Errore annullamento. " + element?.Message);
                            }

                            break;
                        }

                    case OutcomeEvents.error:
                        {
                            App.TrackError(resp.Error);
                            ShowError("Errore annullamento. " + resp.Error?.Message);
                            break;
                        }

                }

            }
            catch (Exception ex)
            {
                ShowError("Errore annullamento. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
                BCEntry.Focus();
            }

        }

        /// <summary>
        /// Confirms one support label and reloads the travel row it belongs to; blank input returns
        /// before anything changes, and the print button stays hidden unless the confirmation
        /// succeeds.
        /// </summary>
        public async Task ConfirmLabel(string label)
        {
            if (string.IsNullOrWhiteSpace(label))
                return;

            ShowOk("");
            PrintButtonVisible = false;

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }            

            try
            {
                IsBusy = true;
                // Carriage returns and line feeds are removed, since a scanner or an entry can add
                // them at the end of the code.
                label = label.Replace("\r", "").Replace("\n", "");
                var resp = await RemoteDataManager.Instance.DocDataService.ConfirmLabel(label, EN_LABEL_TYPE.BCSUP, ArrDep, SessionManager.IdMag);
                switch (resp.Event)
                {
                    case OutcomeEvents.success:
                        {

                            var element = resp.Element;
                            if (element == null)
                            {
                                ShowError("Errore!");
                                return;
                            }
                            // Success counts only when the reply also carries a travel with at
                            // least one row; the first row is the one wrapped and shown.
                            if (element.Success && element.Viaggio != null && element.Viaggio.Rows != null && element.Viaggio.Rows.Count > 0)
                            {
                                TravelRow = new TravelRowViewModel(element.Viaggio.Rows[0], element.Viaggio);
                                // With no Label in the reply, Tot and TotDone keep their earlier
                                // values.
                                if (element.Label != null)
                                {
                                    Tot = element.Label.TotLabels;
                                    TotDone = element.Label.TotLabelsCon;
                                }
                                // The button stays visible while labels remain to confirm; for
                                // example, Tot 5 and TotDone 3 show the button and a white row,
                                // while 5 and 5 hide it, colour the row and show "CONFERMATO!".
                                // With 0 and 0 the button is hidden but the row stays white and no
                                // message appears.
                                OpeButtonVisible = (TotDone != Tot);
                                if (TotDone == Tot && Tot > 0)
                                {
                                    TravelColor = Color.FromHex(ColorUtility.ConfirmHex);
                                    ShowOk("CONFERMATO!");
                                }
                                else
                                    TravelColor = Color.White;
                                PrintButtonVisible = true;
                                
                            }
                            else
                            {
                                ShowError("Errore conferma. " + element?.Message);
                            }

                            break;
                        }

                    case OutcomeEvents.error:
                        {
                            App.TrackError(resp.Error);
                            ShowError("Errore conferma. " + resp.Error?.Message);
                            break;
                        }

                }

            }
            catch (Exception ex)
            {
                ShowError("Errore conferma. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
                // Barcode is cleared after every outcome, so the entry is empty for the next scan;
                // Confirm and Undo leave it as it is.
                Barcode = null;
                BCEntry.Focus();
            }            
        }

        /// <summary>
        /// Looks up what a label belongs to without confirming it, filling either TravelRow or
        /// ClientProdDataOrder along with the label counters.
        /// </summary>
        public async Task GetInfo(string label)
        {
            if (string.IsNullOrWhiteSpace(label))
                return;

            ShowOk("");
            PrintButtonVisible = false;
            // The label is echoed into Barcode so a scan or the constructor's code shows in the
            // entry while the lookup runs.
            Barcode = label;

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }

            try
            {
                IsBusy = true;
                label = label.Replace("\r", "").Replace("\n", "");
                // Both results are cleared before the request, so Found and IsTravel read false
                // during the call and stay false if the reply fills neither.
                TravelRow = null;
                ClientProdDataOrder = null;
                var resp = await RemoteDataManager.Instance.DocDataService.GetLabelInfo(label, ArrDep, SessionManager.IdMag);
                switch (resp.Event)
                {
                    case OutcomeEvents.success:
                        {

                            var element = resp.Element;
                            if (element == null)
                            {
                                ShowError("Errore!");
                                return;
                            }
                            if (element.Success)
                            {
                                // A reply with a travel fills only TravelRow, and if that travel
                                // has no rows TravelRow stays null; the client order is used only
                                // when there is no travel.
                                if (element.HasTravel)
                                {
                                    if (element.Viaggio.Rows != null && element.Viaggio.Rows.Count > 0)
                                    {
                                        TravelRow = new TravelRowViewModel(element.Viaggio.Rows[0], element.Viaggio);
                                    }
                                }
                                else if (element.ClientOrder != null)
                                {
                                    ClientProdDataOrder = element.ClientOrder;
                                }

                                if (element.Label != null)
                                {
                                    Tot = element.Label.TotLabels;
                                    TotDone = element.Label.TotLabelsCon;
                                }
                            }
                            else
                            {
                                ShowError("Errore. " + element?.Message);
                            }

                            break;
                        }

                    case OutcomeEvents.error:
                        {
                            // A canceled request is neither tracked nor shown and leaves the
                            // message empty; every other error type is tracked and shown.
                            if (resp.Error.Type != DataException.Types.canceled)
                            {
                                App.TrackError(resp.Error);
                                ShowError("Errore conferma. " + resp.Error?.Message);
                            }
                                
                            break;
                        }

                }

            }
            catch (Exception ex)
            {
                ShowError("Errore conferma. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
                Barcode = null;
                BCEntry.Focus();
            }
        }

        /// <summary>
        /// Asks the service to print the labels of the current travel row; the success message
        /// gives the count the server reports as printed.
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
                // IdMag is read with .Value here, so a missing id throws inside the try and is
                // shown as a print error.
                var resp = await RemoteDataManager.Instance.DocDataService.PrintLabels(TravelRow.IDDettOrdine, TravelRow.IDDettViaggio, SessionManager.IdMag.Value, null, TravelRow.ArrDep);
                switch (resp.Event)
                {
                    case OutcomeEvents.success:
                        {

                            var element = resp.Element;
                            if (element == null)
                            {
                                ShowError("Errore stampa!");
                                return;
                            }
                            if (element.Success)
                            {
                                ShowOk("Stampate " + element.PrintedLabels.ToString() + " etichette!");                             

                            }
                            else
                            {
                                // Shows the server's message when it has one and a generic print
                                // error when it does not.
                                ShowError(element?.Message??"Errore di stampa");
                            }

                            break;
                        }

                    case OutcomeEvents.error:
                        {
                            App.TrackError(resp.Error);
                            ShowError("Errore stampa. " + resp.Error?.Message);
                            break;
                        }

                }

            }
            catch (Exception ex)
            {
                ShowError("Errore stampa. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
                BCEntry.Focus();
            }            
        }


        public string Code { get; set; }
        /// <summary>
        /// Created with one free slot; the animation handlers release it only when the count is
        /// zero, so the count never rises above one.
        /// </summary>
        private SemaphoreSlim _isPopup = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Both animation handlers release the semaphore only when its count is zero, so the count
        /// returns to one before the base handler runs.
        /// </summary>
        protected override async void OnAppearingAnimationEnd()
        {
            if (_isPopup.CurrentCount == 0)
            {
                _isPopup.Release();
            }
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            if (_isPopup.CurrentCount == 0)
            {
                _isPopup.Release();
            }
            base.OnDisappearingAnimationEnd();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back button as handled, so it does not close the
            // pop-up; Cancel or a tap on the background closes it instead.
            return true;
        }

        protected override void OnAppearing()
        {
            // Turns scanner messaging off again each time the page appears, since OnDisappearing
            // turns it back on.
            BarcodeManager.Instance.MessagingEnabled = false;
            base.OnAppearing();
        }
        private async void OpeButton_Clicked(object sender, EventArgs e)
        {
            Message = null;
            switch (TravelRow.RowState)
            {
                case EN_ROW_STATE.TODO:
                    await Confirm();
                    break;
                case EN_ROW_STATE.CONF:
                    await Undo();
                    break;


            }

        }

        /// <summary>
        /// Closes the pop-up and drops the completion source, which OnDisappearing has ended.
        /// </summary>
        private async Task Exit()
        {
            await Navigation.PopPopupAsync();
            if (_taskCompletionSource != null)
            {
                _taskCompletionSource = null;
            }
        }

        /// <summary>
        /// Each read makes a new completion source and returns its task; the awaiter gets true from
        /// a successful Confirm or Undo and false when the pop-up disappears first.
        /// </summary>
        public Task<bool> Result
        {
            get
            {
                _taskCompletionSource = new TaskCompletionSource<bool>();
                return _taskCompletionSource.Task;
            }
        }


        /// <summary>
        /// Each command property builds a new Command on every read; this one calls DismissAll on
        /// the remote data manager and does nothing else.
        /// </summary>
        public ICommand StopLoadingCommand => new Command(() =>
        {
            RemoteDataManager.Instance.DismissAll();
        });

        public ICommand CancelCommand => new Command(async () =>
        {
            await Exit();            
        });

        /// <summary>
        /// The question names the number of supports when there is more than one; for example,
        /// TotSupporti 3 gives "Stampare le 3 etichette dei supporti?". The print runs only on a
        /// yes answer.
        /// </summary>
        public ICommand PrintCommand => new Command(async () =>
        {
            var askMsg = "Stampare l'etichetta del supporto?";
            if (TravelRow.QtaSup.TotSupporti > 1)
                askMsg = "Stampare le " + TravelRow.QtaSup.TotSupporti.ToString() + " etichette dei supporti?";
            
            bool answer = await App.PopUpAskMsg(askMsg);
            if (answer)
                await PrintLabels();
        });

        /// <summary>
        /// Runs the same choice as a scan, but only for a non-blank Barcode, using the text
        /// currently in the entry.
        /// </summary>
        public ICommand ConfirmCommand => new Command(async () =>
        {
            if (!string.IsNullOrWhiteSpace(Barcode))
            {
                if (ConfirmationEnabled)
                    await ConfirmLabel(Barcode);
                else
                    await GetInfo(Barcode); ;
            }
           
        });

        protected override void OnDisappearing()
        {
            // Undoes the constructor's setup: resets Initialized, switches scanner messaging back
            // on and removes the handler; a Result still pending ends with false.
            Initialized = false;
            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            // Runs whenever the pop-up leaves, whether through Exit or a background tap; after a
            // successful Confirm or Undo the source is already done, so TrySetResult changes
            // nothing.
            _taskCompletionSource?.TrySetResult(false);
            base.OnDisappearing();
        }

        /// <summary>
        /// Setting the row also raises IsTravel and Found, which are computed from it, so bound
        /// views refresh them too.
        /// </summary>
        public TravelRowViewModel TravelRow
        {
            get
            {
                return _TravelRow;
            }

            private set
            {
                _TravelRow = value;
                OnPropertyChanged();
                OnPropertyChanged("IsTravel");
                OnPropertyChanged("Found");
            }
        }

        /// <summary>
        /// Besides IsTravel and Found, CliPiatRow is raised as well, because it reads the first row
        /// of this order.
        /// </summary>
        public ClienteProdData ClientProdDataOrder
        {
            get
            {
                return _ClientProdDataOrder;
            }

            private set
            {
                _ClientProdDataOrder = value;
                OnPropertyChanged();
                OnPropertyChanged("IsTravel");
                OnPropertyChanged("Found");
                OnPropertyChanged("CliPiatRow");
            }
        }

        /// <summary>
        /// Returns the order's first PiatRows entry, or null when there is no order or its list is
        /// null or empty.
        /// </summary>
        public CliPiatRowModel CliPiatRow
        {
            get
            {
                if (ClientProdDataOrder == null || ClientProdDataOrder.PiatRows == null || ClientProdDataOrder.PiatRows.Count <= 0)
                    return null;
                return ClientProdDataOrder?.PiatRows[0];
                                 
            }

        }

        /// <summary>
        /// True when either lookup result is present; IsTravel narrows this to the travel case, so
        /// an order-only result is Found but not IsTravel.
        /// </summary>
        public bool Found
        {
            get
            {
                return TravelRow!=null || ClientProdDataOrder!=null;
            }           
        }

        public bool IsTravel
        {
            get
            {
                return TravelRow !=null;                
            }
        } 

        public int TotDone
        {
            get
            {
                return _TotDone;
            }

            private set
            {
                _TotDone = value;
                OnPropertyChanged();
            }
        }


        public int Tot
        {
            get
            {
                return _Tot;
            }

            private set
            {
                _Tot = value;
                OnPropertyChanged();
            }
        }
        public string Header
        {

            get { return _Header; }
            set { _Header = value; OnPropertyChanged(); }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; OnPropertyChanged(); }
        }

        public string MessageColor
        {
            get { return _MessageColor; }
            set { _MessageColor = value; OnPropertyChanged(); }
        }

        public string OpeButtonText
        {

            get { return _OpeButtonText; }
            set { _OpeButtonText = value; OnPropertyChanged(); }
        }


        public bool OpeButtonVisible
        {
            get { return _OpeButtonVisible; }
            set { _OpeButtonVisible = value; OnPropertyChanged(); }
        }

        public bool OpeButtonEnabled
        {
            get { return _OpeButtonEnabled; }
            set { _OpeButtonEnabled = value; OnPropertyChanged(); }
        }

        public bool PrintButtonVisible
        {
            get { return _PrintButtonVisible; }
            set { _PrintButtonVisible = value; OnPropertyChanged(); }
        }

        public Color OpeButtonColor
        {
            get { return _OpeButtonColor; }
            set { _OpeButtonColor = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The setter raises ArrDepText and ArrDepDes, the two labels derived from this mode; the
        /// value itself is sent with each label request.
        /// </summary>
        private EN_ARRDEP ArrDep
        {
            get
            {
                return _ArrDep;
            }

            set
            {
                _ArrDep = value;
                OnPropertyChanged("ArrDepText");
                OnPropertyChanged("ArrDepDes");
            }
        }

        /// <summary>
        /// Shows the opposite mode's short code: "DEP" while in arrivals and "ARR" while in
        /// departures. It is the text of the arrivals/departures toggle button.
        /// </summary>
        public string ArrDepDes
        {
            get
            {
                return (ArrDep == EN_ARRDEP.ARR ? "DEP" : "ARR");
            }
        }

        /// <summary>
        /// Mode title: "ARRIVI" for arrivals and "PARTENZE" for departures.
        /// </summary>
        public string ArrDepText
        {
            get
            {
                return (ArrDep == EN_ARRDEP.ARR ? "ARRIVI" : "PARTENZE");
            }
        }

        public string Barcode
        {
            get
            {
                return _Barcode;
            }

            set
            {
                _Barcode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Switches between arrivals and departures, for example from ARR to DEP, which turns
        /// ArrDepText into "PARTENZE" and ArrDepDes into "ARR"; later scans are sent with the new
        /// mode.
        /// </summary>
        private void ArrDep_Clicked(object sender, EventArgs e)
        {
            ArrDep = (ArrDep == EN_ARRDEP.ARR ? EN_ARRDEP.DEP : EN_ARRDEP.ARR);
            BCEntry.Focus();
        }

        public Color TravelColor
        {
            get
            {
                return _TravelColor;
            }

            set
            {
                _TravelColor = value;
                OnPropertyChanged();
            }
        }

        public string HeaderBackGround
        {
            get
            {
                return _HeaderBackGround;
            }

            set
            {
                _HeaderBackGround = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Pressing enter in the entry sends its text the same way a scan does; a blank entry is
        /// ignored by ConfirmLabel and GetInfo themselves.
        /// </summary>
        private async void BCEntry_Completed(object sender, EventArgs e)
        {
            if (ConfirmationEnabled)
                await ConfirmLabel(Barcode);
            else
                await GetInfo(Barcode);
        }
    }

}
