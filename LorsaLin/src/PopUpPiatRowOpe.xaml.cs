/*
 * Shows a popup for one CliPiatRowModel row that lets the operator confirm the row, undo a
 * confirmation or print its support labels, each through RemoteDataManager's DocDataService. The
 * page is its own binding context, and its properties feed the header, the message and the single
 * action button. The constructor reads the row STATE to set up that button, and OpeButton_Clicked
 * routes a tap to Confirm or Undo. A caller awaits Result: a successful confirm or undo completes
 * it with true, and closing the popup otherwise completes it with false in OnDisappearing.
 * Confirm, Undo and PrintLabels share one pattern: a network check, IsBusy, the remote call, then
 * an error or ok message.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DalraRel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpPiatRowOpe : PopupPage
    {
        /// <summary>
        /// Backs Result. Confirm and Undo complete it with true, OnDisappearing completes it with
        /// false if it is still pending, and Exit drops it after the pop.
        /// </summary>
        TaskCompletionSource<bool> _taskCompletionSource;
        public Task<bool> Result
        {
            get
            {
                // Each read starts a new pending result and replaces the previous one, so a task
                // from an earlier read is never completed here. The caller should read Result
                // once, before the operator acts.
                _taskCompletionSource = new TaskCompletionSource<bool>();
                return _taskCompletionSource.Task;
            }
        }


        /// <summary>
        /// Each read of a command property builds a new Command. Cancel closes the popup through
        /// Exit.
        /// </summary>
        public ICommand CancelCommand => new Command(async () => await Exit());
        public ICommand PrintCommand => new Command(async () =>
        {
            // The default prompt counts every support label. It only changes when the row has more
            // than one package.
            var askMsg = "Stampare le " + PiatRow.QtaSup.TotSupporti.ToString() + " etichette dei supporti?";
            if (PiatRow.QtaSup.Colli > 1)
            {
                // Unless the session sets PrintAllColli to true, one label per extra package is
                // left out. With TotSupporti 5 and Colli 3, labelCount is 5 - 3 + 1 = 3. With
                // TotSupporti 3 and Colli 3 it is 1, and the singular prompt is used.
                if (!SessionManager.Instance.PrintAllColli.HasValue || SessionManager.Instance.PrintAllColli == false)
                {
                    double? labelCount = PiatRow.QtaSup.TotSupporti - PiatRow.QtaSup.Colli + 1;
                    if (labelCount > 1)
                        askMsg = "Stampare le " + labelCount + " etichette dei supporti?";
                    else
                        askMsg = "Stampare l'etichetta dei supporti?";
                }
                else
                {
                    askMsg = "Stampare le " + PiatRow.QtaSup.TotSupporti.ToString() + " etichette dei supporti?";
                }
            }
            // With TotSupporti at 1 or less the singular prompt is shown, whatever askMsg holds. The
            // print only runs if the operator answers yes.
            if (await App.PopUpAskMsg(PiatRow.QtaSup.TotSupporti > 1 ? askMsg: "Stampare l'etichetta del supporto?"))
                await PrintLabels();
        });
        public ICommand StopLoadingCommand => new Command(() => RemoteDataManager.Instance.DismissAll());

        #region attributi
        /// <summary>
        /// Every setter in this region raises PropertyChanged with a null name, which tells
        /// bindings that all properties of the page changed, so each change refreshes the whole
        /// view.
        /// </summary>
        DalraRel.CliPiatRowModel _PiatRow;
        public DalraRel.CliPiatRowModel PiatRow
        { get => _PiatRow;
            private set { _PiatRow = value; OnPropertyChanged(null); }
        }
        string _Header;

        public string Header
        {
            get => _Header;
            set { _Header = value; OnPropertyChanged(null); }
        }
         string _Message;
        public string Message
        {
            get => _Message;
            set { _Message = value; OnPropertyChanged(null); }
        }
        /// <summary>
        /// Starts as a fully transparent ARGB color, so no message tint shows until ShowError or
        /// ShowOk sets one.
        /// </summary>
        string _MessageColor = "#00FFFFFF";
        public string MessageColor
        { 
            get=>_MessageColor;
            set { _MessageColor = value; OnPropertyChanged(null); }
        }
        string _OpeButtonText;
        public string OpeButtonText
        {
            get => _OpeButtonText;
            set { _OpeButtonText = value; OnPropertyChanged(null); }
        }
        bool _OpeButtonVisible=true;
        public bool OpeButtonVisible
        { get => _OpeButtonVisible;
          set { _OpeButtonVisible = value; OnPropertyChanged(null); }
        }
        Color _OpeButtonColor = Color.Transparent;
        public Color OpeButtonColor
        { 
            get=>_OpeButtonColor;
            set {_OpeButtonColor=value; OnPropertyChanged(null); }
        }
        string _HeaderBackGround = "#00FFFFFF";
        public string HeaderBackGround
        { get => _HeaderBackGround;
            set { _HeaderBackGround = value; OnPropertyChanged(null); }
        }
        #endregion

        /// <summary>
        /// Any exception during setup, including a null row reaching the STATE switch, is reported
        /// through App.TrackError and the page is still built, possibly without its button
        /// settings.
        /// </summary>
        public PopUpPiatRowOpe(DalraRel.CliPiatRowModel piatRow)
        {

            try
            {
                InitializeComponent();
                // Tapping outside the frame closes the popup, skipping Exit; OnDisappearing ends
                // the pending result.
                CloseWhenBackgroundIsClicked = true;
                // Binding to itself lets the XAML read PiatRow, the message properties and the
                // commands declared on this page.
                BindingContext = this;

                PiatRow = piatRow;
                // The row state decides the single action button: TODO shows CONFERMA, CONF shows
                // ANNULLA, and DONE or any other state hides it.
                switch(PiatRow.STATE)
                {          
                    case EN_ROW_STATE.TODO:

                        OpeButtonText = "CONFERMA";
                        OpeButtonVisible = true;
                        OpeButtonColor = Color.FromHex(ColorUtility.ConfirmHex);
                        break;
                    case EN_ROW_STATE.DONE:

                        OpeButtonText = "";
                        OpeButtonVisible = false;
                        break;
                    case EN_ROW_STATE.CONF:
                        OpeButtonText = "ANNULLA";
                        OpeButtonVisible = true;
                        OpeButtonColor = Color.FromHex(ColorUtility.UndoHex);
                        break;
                    default:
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
        /// ShowError and ShowOk differ only in the color paired with the text: red for errors,
        /// green for success.
        /// </summary>
        void ShowError(string message)
        {
            Message = message;
            MessageColor = "#FF0000";
        }
        void ShowOk(string message)
        {
            Message = message;
            MessageColor = "#009900";
        }
        /// <summary>
        /// Resets the header to its default title and clears the background and the message.
        /// </summary>
        void Clear()
        {
            Header = "AZIONE";
            HeaderBackGround = "";
            Message = null;
        }


        /// <summary>
        /// The network is checked before anything else, so with no connection only the error is
        /// shown and IsBusy is not touched.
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

                // The row is sent by PiatRow.IDDettOrdine together with SessionManager.IdMag.
                var res = await RemoteDataManager.Instance.DocDataService.ConfirmPiatRow(PiatRow.IDDettOrdine,SessionManager.IdMag);

                switch(res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element == null)
                        {
                            ShowError("Errore!");
                            // Returning inside try still runs finally, so IsBusy is reset.
                            return;
                        }
                        if (res.Element.Success)
                        {
                            ShowOk("Confermato!");
                            // Hiding the button stops a second confirm of the same row. The popup
                            // stays open to show the message, and closing it later keeps the true
                            // result because OnDisappearing only tries to set it.
                            OpeButtonVisible = false;
                            _taskCompletionSource.SetResult(true);
 

                        }
                        else
                        {
                            ShowError("Errore. " + res.Element?.Message);
                        }
                        break;
                    case OutcomeEvents.error:
                        // A canceled call is left silent, with no message and no tracking.
                        if(res.Error.Type!=DataException.Types.canceled)
                        {
                            App.TrackError(res.Error);
                            ShowError("Errore conferma. " + res.Error.Message);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by the call are shown but, unlike error outcomes, are not sent
                // to App.TrackError.
                ShowError("Errore conferma. " + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Mirrors Confirm for a CONF row. It calls UndoPiatRow and reports errors with an "Errore:
        /// " prefix.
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

                var res = await RemoteDataManager.Instance.DocDataService.UndoPiatRow(PiatRow.IDDettOrdine, SessionManager.IdMag);

                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element == null)
                            ShowError("Errore!");
                        else
                        {
                            if (res.Element.Success)
                            {
                                ShowOk("Annullato!");
                                OpeButtonVisible = false;
                                // A successful undo also completes Result with true, so the caller
                                // cannot tell a confirm from an undo by the value alone.
                                _taskCompletionSource.SetResult(true);

                            }
                            else
                            {
                                ShowError("Errore: " + res.Element?.Message);
                            }
                        }

                        break;
                    case OutcomeEvents.error:
                        if (res.Error.Type != DataException.Types.canceled)
                        {
                            App.TrackError(res.Error);
                            ShowError("Errore: " + res.Error.Message);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ShowError("Errore: "+ex.Message);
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

        /// <summary>
        /// Any earlier message is cleared before the action runs. States other than TODO and CONF
        /// do nothing.
        /// </summary>
        private async void OpeButton_Clicked(object sender, EventArgs e)
        {
            Message = null;
            // After a successful action the button is hidden rather than switched to the other
            // action, so one popup handles at most one confirm or undo.
            switch (PiatRow.STATE)
            {
                case EN_ROW_STATE.TODO:
                    //conferma riga
                    await Confirm();
                    break;
                case EN_ROW_STATE.CONF:
                    //annulla conferma riga
                    await Undo();
                    break;
            }
        }
        /// <summary>
        /// Runs only after a yes answer in PrintCommand. It does not touch Result, so printing
        /// leaves the outcome reported to the caller unchanged.
        /// </summary>
        public async Task PrintLabels( )
        {
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                ShowError("Connessione assente!");
                return;
            }

            try
            {
                IsBusy = true;


                // The print call needs SessionManager.IdMag to hold a value, because .Value is
                // read here. The arrival/departure kind is always ARR.
                var res = await RemoteDataManager.Instance.DocDataService.PrintLabels(PiatRow.IDDettOrdine,null,SessionManager.IdMag.Value,null, EN_ARRDEP.ARR);

                switch (res.Event)
                {
                    case OutcomeEvents.success:
                        if (res.Element==null)
                            ShowError("Errore stampa!");
                        else
                        {
                            if (res.Element.Success)
                                ShowOk("Stampate " + res.Element.PrintedLabels + " etichette!");
                            else
                                ShowError(res.Element?.Message ?? "Errore di stampa");
                        }
                        break;
                    // Unlike Confirm and Undo, every error outcome here is tracked and shown,
                    // canceled ones included.
                    case OutcomeEvents.error:
                        App.TrackError(res.Error);
                        ShowError("Errore stampa. " + res.Error?.Message);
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

        /// <summary>
        /// Used by CancelCommand. The true argument asks for an animated pop.
        /// </summary>
        async Task Exit()
        {
            await Navigation.PopPopupAsync(true);
            // After the popup is popped the source is dropped; OnDisappearing has ended its task.
            if (_taskCompletionSource != null)
                _taskCompletionSource = null;
        }

        /// <summary>
        /// TrySetResult does nothing if Confirm or Undo already set true, and the null check covers
        /// the case where Result was never read.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Closed without a confirm or undo: the caller learns that nothing changed.
            _taskCompletionSource?.TrySetResult(false);
            base.OnDisappearing();
        }


    }
}
