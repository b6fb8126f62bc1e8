/*
 * A Xamarin.Forms page that shows one travel and its rows, handing loading and actions to a
 * TravelPageViewBinder that also serves as its binding context. The travel is loaded either by
 * calling Load or LoadByDett, or from Shell query parameters, where setting StrArrDep starts the
 * load using whichever id or label has already arrived. While the page is visible it takes barcode
 * scans and passes them on to confirm a label. Printer-selection messages refresh PrinterSet, and
 * tapping a row opens that row's confirm page.
 */
using System;
using System.Windows.Input;
using LorsaLin.BarcodeReaders;
using DalraRel;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [QueryProperty("IDViaggio", "IDViaggio")]
    [QueryProperty("IDDettViaggio", "IDDettViaggio")]
    [QueryProperty("Label", "Label")]
    [QueryProperty("StrArrDep", "ArrDep")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPage : ContentBasePage
    {
        /// <summary>
        /// Created in each constructor before BindingContext is set, so every command, event
        /// handler and query setter below can use it without a null check.
        /// </summary>
        private TravelPageViewBinder _viewBinder;

        /*Costruttori vari*/
        public TravelPage() : base(EN_PAGE.TRAVEL)
        {
            InitializeComponent();
            InitializePage();
            // Id 0 is passed when no travel is known yet; the actual travel comes later through
            // Load, LoadByDett or the query properties.
            _viewBinder = new TravelPageViewBinder(this, 0);
            BindingContext = _viewBinder;
            this.SetUseSafeArea(true);
        }
        public TravelPage(int idViaggio) : base(EN_PAGE.TRAVEL)
        {
            InitializeComponent();
            InitializePage();
            _viewBinder = new TravelPageViewBinder(this, idViaggio);
            BindingContext = _viewBinder;
            this.SetUseSafeArea(true);
        }

        public void Load(long idViaggio, EN_ARRDEP arrdep)
        {
            _viewBinder.ExecuteLoadTravel(idViaggio, arrdep);
        }

        public void LoadByDett(string label, EN_ARRDEP arrdep, bool openDett)
        {
            _viewBinder.ExecuteLoadTravel(label, openDett, arrdep);
        }

        /// <summary>
        /// Stays false until the first OnAppearing, so the StrArrDep setter starts a load only for
        /// query values applied before the page is first shown.
        /// </summary>
        private bool PageInitilized;
        #region COMMANDS
        /// <summary>
        /// Expression-bodied, so every read of a command property returns a new Command instance.
        /// </summary>
        public ICommand BackCommand => new Command(() => {
            _viewBinder.GoBack();
        });

        public ICommand GoHomeCommand => new Command(() =>
        {
            App.GoHome();
        });

        public ICommand TopBarTappedCommand => new Command(async () =>
        {
            if (_viewBinder.Travel != null)
            {
                await DisplayAlert("", "NON IMPLEMENTATO!", "OK");
            }
        });

        public ICommand StopLoadingCommand => new Command(() =>
        {
            RemoteDataManager.Instance.DismissAll();
        });
        #endregion

        #region Binding Owner
        public string TopBarTitle { get; set; }
        public string TopBarSubTitle
        {
            get
            {
                return " Dettaglio ";
            }
        }
        public string TopBarBackground { get; set; }
        public string PageTitle
        {
            get
            {
                return "DETTAGLIO DOCUMENTO";
            }
        }
        /// <summary>
        /// True once any printer id is stored in the session; it is re-raised on appearing and on
        /// each SETPRINTER message, because nothing else notifies about it.
        /// </summary>
        public bool PrinterSet  => SessionManager.Instance.SelectedPrinterId != null;
        #endregion

        #region MY PROPERTYS
        private String _idViaggio = "";
        public String IDViaggio
        {
            set
            {
                // Query values arrive URI-escaped; null becomes an empty string, so the
                // IsNullOrWhiteSpace checks in StrArrDep treat a missing value as absent.
                _idViaggio = System.Uri.UnescapeDataString(value ?? "");
                OnPropertyChanged();

            }
            get
            {
                return _idViaggio;
            }
        }

        private String _IDDettViaggio = "";
        public String IDDettViaggio
        {
            set
            {
                _IDDettViaggio = System.Uri.UnescapeDataString(value ?? "");
                OnPropertyChanged();

            }
            get
            {
                return _IDDettViaggio;
            }
        }

        private String _Label = "";
        public String Label
        {
            set
            {
                _Label = System.Uri.UnescapeDataString(value ?? "");
                OnPropertyChanged();

            }
            get
            {
                return _Label;
            }
        }

        private String _StrArrDep = "";
        public String StrArrDep
        {
            set
            {
                _StrArrDep = System.Uri.UnescapeDataString(value ?? "");
                // The first non-blank source wins: IDViaggio, then IDDettViaggio (opened without
                // detail), then Label (opened with detail). If none is set yet, nothing loads and
                // the page stays on the binder built with id 0.
                if (!PageInitilized)
                {
                    if (!String.IsNullOrWhiteSpace(IDViaggio))
                        _viewBinder.ExecuteLoadTravel(IDViaggio.ToLong(), ArrDep);
                    else if (!String.IsNullOrWhiteSpace(IDDettViaggio))
                        _viewBinder.ExecuteLoadTravel(IDDettViaggio.ToLong(), false, ArrDep);
                    else if (!String.IsNullOrWhiteSpace(Label))
                        _viewBinder.ExecuteLoadTravel(Label, true, ArrDep);
                }
                OnPropertyChanged();
            }
            get
            {
                return _StrArrDep;
            }
        }

        /// <summary>
        /// Parses StrArrDep with ARR as the fallback, so a missing or empty direction loads as
        /// an arrival.
        /// </summary>
        public EN_ARRDEP ArrDep => StrArrDep?.ToEnum(EN_ARRDEP.ARR) ?? EN_ARRDEP.ARR;

        #endregion

        #region Main Event

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            // Turns the manager's own messaging off while this page takes scans through
            // EvDataReceived; OnDisappearing turns it back on.
            BarcodeManager.Instance.MessagingEnabled = false;
            // Removed again in OnDisappearing, so each visible period has exactly one handler and
            // scans are not confirmed twice.
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;

            if (!BarcodeManager.Instance.IsReaderOpened)
                await BarcodeManager.Instance.Reset();

            MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged("PrinterSet");
            });
            // Raised once right away, because a printer may have been chosen while this page was
            // hidden and the subscription above only covers later messages.
            OnPropertyChanged("PrinterSet");

            PageInitilized = true;            
        }

        private void Instance_EvDataReceived(string data)
        {
            // Blank or whitespace-only scans are dropped before they reach the binder.
            if (!string.IsNullOrWhiteSpace(data))
                _viewBinder.ExecuteConfirmLabel(data);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }
        #endregion

        private void MovListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // The selection is cleared afterwards, even when nothing was selected, so tapping
                // the same row again fires ItemSelected again.
                if (e.SelectedItem != null)
                {
                    // An item that is not a TravelRowViewModel makes this cast throw; the catch
                    // below records the error and no navigation happens.
                    var selectedRow = (TravelRowViewModel)e.SelectedItem;
                    _viewBinder.ExecuteGoToRowConfirmPage(selectedRow);

                }
                ((ListView)sender).SelectedItem = null;
            }
            catch(Exception ex)
            {
                App.TrackError(ex);
            }

        }
    }
}
