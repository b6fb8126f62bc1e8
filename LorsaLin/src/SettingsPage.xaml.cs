/*
 * Settings page code-behind that sets a SettingsPageViewBinder as its binding context and forwards
 * commands and button clicks to it. While visible, it refreshes PrinterSet on SETPRINTER messages,
 * disables BarcodeManager messaging and writes scans into bcEntry. OnDisappearing undoes all
 * three. On appearing it also pre-fills an empty server IP from the device's network address and
 * an empty port with 15000.
 */
using LorsaLin.BarcodeReaders;
using DalraRel;
using System;
using System.Net;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentBasePage
    {
        SettingsPageViewBinder _viewBinder;
        public SettingsPage() : base(EN_PAGE.SETTINGS)
        {
            InitializeComponent();
            _viewBinder = new SettingsPageViewBinder(this);
            BindingContext = _viewBinder;

            Title = "Impostazioni";
            this.SetUseSafeArea(true);
        }

        public string TopBarTitle
        {
            get { return "IMPOSTAZIONI"; }
        }

        public string TopBarSubTitle
        {
            // Yields null when UserData is null, through the null-conditional access.
            get { return SessionManager.Instance.UserData?.Username; }
        }

        public ICommand BackCommand
        {
            get
            {
                // Each get builds a new Command whose action only delegates to the view binder.
                return new Command(() =>
                {
                    _viewBinder.GoBack();
                });
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(() =>
                {
                    App.GoHome();
                });
            }
        }

        public bool PrinterSet
        {
            get
            {
                // The view rereads this only when OnPropertyChanged is raised for it.
                return SessionManager.Instance.SelectedPrinterId.HasValue;
            }
        }

        void DeleteDataButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.DeleteData();
        }

        void ResetBarcodeButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.ResetBarcode();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The message payload is ignored; any SETPRINTER message just raises change
            // notification for PrinterSet.
            Xamarin.Forms.MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged(nameof(PrinterSet));
            });

            // Raised once here as well, so a printer chosen while the page was hidden is shown.
            OnPropertyChanged(nameof(PrinterSet));

            // Scans are routed to Instance_EvDataReceived instead of messaging while the page
            // shows.
            BarcodeManager.Instance.MessagingEnabled = false;

            BarcodeManager.Instance.EvDataReceived += Instance_EvDataReceived;

            if (string.IsNullOrWhiteSpace(_viewBinder.ServerIp))
            {
                IPAddress ip = await Networking.GetNetworkIP();
                // Assumes a dotted IPv4 address; fewer than two dots would make ipParts[2]
                // throw.
                if (ip != null && ip.ToString().Length > 0)
                {
                    string[] ipParts = ip.ToString().Split('.');
                    _viewBinder.ServerIp = ipParts[0] + "." + ipParts[1] + "." + ipParts[2] + ".xxx";
                }
            }
            if (string.IsNullOrWhiteSpace(_viewBinder.ServerPort))
            {
                _viewBinder.ServerPort = "15000";
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            BarcodeManager.Instance.MessagingEnabled = true;
            BarcodeManager.Instance.EvDataReceived -= Instance_EvDataReceived;
            // Pairs with the Subscribe in OnAppearing, so the handler stops once the page is
            // hidden.
            Xamarin.Forms.MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }

        private void Instance_EvDataReceived(string data) 
        {
            bcEntry.Text = data;
        }
    }
}
