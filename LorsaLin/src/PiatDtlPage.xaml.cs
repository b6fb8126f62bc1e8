/*
 * A Xamarin.Forms page, bound to a PiatDtlPageViewBinder, that takes four URI-escaped query
 * parameters and loads its data when IDPiat is first set. While the page is visible it receives
 * barcode scans as events and passes each non-blank scan to the binder. It also refreshes
 * PrinterSet on printer messages and sends a selected list row to the binder for navigation.
 * OnAppearing subscribes to these sources and OnDisappearing undoes each subscription.
 */
#pragma warning disable CS1591

namespace LorsaLin
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using DalraRel;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [QueryProperty(nameof(IDCliente), nameof(IDCliente))]
    [QueryProperty(nameof(IDProd), nameof(IDProd))]
    [QueryProperty(nameof(DateRif), nameof(DateRif))]
    [QueryProperty(nameof(IDPiat), nameof(IDPiat))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PiatDtlPage : ContentBasePage
    {
        public PiatDtlPage() : base(EN_PAGE.PIATDTL)
        {
            InitializeComponent();

            // The binder must exist before any query property is set, because the IDPiat setter
            // calls it.
            _viewBinder = new PiatDtlPageViewBinder(this);
            BindingContext = _viewBinder;

            TopBarTitle = "Dettaglio Arrivi Piattaforma";

            this.SetUseSafeArea(true);

            var BCButton = new List<ToolbarItemModel>
      {
        new ToolbarItemModel
          {
            ImagePath = "circlered.png",
            MenuText = "First Menu Item",
          },
        new ToolbarItemModel
        {
          ImagePath = "circlegreen.png",
          MenuText = "Second Menu Item"
        }
      };
        }

        private void MenuFilterStateButton_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each read builds a new Command, and it delegates going back to the binder.
        /// </summary>
        public ICommand BackCommand => new Command(() => _viewBinder.GoBack());
        public ICommand GoHomeCommand => new Command(() => App.GoHome());
        public string TopBarTitle { get; set; }
        public string TopBarSubTitle { get => " Elenco Documenti "; }
        public string PageTitle { get => "ELENCO DOCUMENTI"; }
        /// <summary>
        /// This is re-raised on every appearing and on each SETPRINTER message, so the view follows
        /// the session's printer choice.
        /// </summary>
        public bool PrinterSet { get => SessionManager.Instance.SelectedPrinterId != null; }
        public bool GoHomeButtonVisible { get => true; }

        #region View Binding
        //---------------------------------  VIEW BINDER ---------------------------------
        PiatDtlPageViewBinder _viewBinder;
        //---------------------------------  VIEW BINDER ---------------------------------
        #endregion

        // Prevent Double initialization
        bool PageInitilized;

        #region Query Parameters
        string _IDCliente; //ID passed
        public string IDCliente
        {
            get => _IDCliente;
            set
            {
                // Null becomes "0"; any other value is unescaped, so "A%20B" is stored as "A B".
                _IDCliente = Uri.UnescapeDataString(value ?? "0");
                OnPropertyChanged(nameof(IDCliente));
            }
        }

        string _IDPiat; //ID passed
        public string IDPiat
        {
            get => _IDPiat;
            set
            {
                _IDPiat = Uri.UnescapeDataString(value ?? "0");
                // The load runs only until the first OnAppearing sets PageInitilized, so a later
                // IDPiat value is stored without reloading.
                if (!PageInitilized)
                {
                    _viewBinder.ExecuteLoadPiatDtl();
                }
                OnPropertyChanged(nameof(IDPiat));
            }
        }

        string _IDProd; //ID passed
        public string IDProd
        {
            get => _IDProd;
            set
            {
                _IDProd = Uri.UnescapeDataString(value ?? "0");
                OnPropertyChanged(nameof(IDProd));
            }
        }
        string _DateRif;
        public string DateRif
        {
            get => _DateRif;
            set
            {
                _DateRif = Uri.UnescapeDataString(value ?? "0");
                OnPropertyChanged(nameof(DateRif));
            }
        }
        #endregion

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // While this page shows, messaging is switched off and scans come through
            // EvDataReceived instead; OnDisappearing reverses both steps.
            BarcodeManager.Instance.MessagingEnabled = false;
            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;

            // The reader reset happens only on first appearing, and only when the reader is not
            // already open.
            if (!PageInitilized)
            {
                //~ Init Barcode Library X* 
                if (!BarcodeManager.Instance.IsReaderOpened)
                {
                    await BarcodeManager.Instance.Reset();
                }
            }
            // Subscribed on every appearing, as OnDisappearing unsubscribes.
            MessagingCenter.Subscribe<PrintersModelResponse>(this, BarcodeReaders.EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged(nameof(PrinterSet));
            });
            OnPropertyChanged(nameof(PrinterSet));
            // This is set after the first appearing finishes, which ends both the IDPiat-triggered
            // load and the reader reset.
            PageInitilized = true;

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            BarcodeManager.Instance.MessagingEnabled = true;
            // Removing the handler keeps a page that comes back from subscribing twice and
            // handling each scan twice.
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;

            MessagingCenter.Unsubscribe<PrintersModelResponse>(this, BarcodeReaders.EN_BC_EVENTS.SETPRINTER.ToString());
        }

        private void Instance_EvDataReceived(string data)
        {
            // Empty or whitespace-only scans are dropped.
            if (!string.IsNullOrWhiteSpace(data))
            {
                _viewBinder.ExecuteConfirmLabel(data);
            }
        }



        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var item = (CliPiatRowModel)e.SelectedItem;
                ((ListView)sender).SelectedItem = null;
                _viewBinder.ExecuteGoToRowConfirmPage(item);
            }
        }
    }
}
