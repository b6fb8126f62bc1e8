/*
 * Home screen that binds itself to a HomePageViewBinder and exposes commands plus top-bar values
 * computed from SessionManager. Each time the page appears, it reopens the barcode reader if
 * needed, subscribes to printer-change messages and refreshes its bindings; OnDisappearing removes
 * the subscription.
 */
using LorsaLin.BarcodeReaders;
using DalraRel;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentBasePage
    {
        private HomePageViewBinder _viewBinder;

        public HomePage() : base(EN_PAGE.HOME)
        {
            InitializeComponent();
            _viewBinder = new HomePageViewBinder(this);
            this.BindingContext = _viewBinder;
            this.SetUseSafeArea(true);
        }

        /// <summary>
        /// A new Command is built on every read; it follows the same Logout path as the login
        /// button.
        /// </summary>
        public ICommand LogoutCommand => new Command(() => { _viewBinder.Logout(); });


        public ICommand StopLoadingCommand => new Command(() => { RemoteDataManager.Instance.DismissAll(); });



        public bool IsLogoutVisible => SessionManager.Instance.IsUserLogged;


        /// <summary>
        /// A null UserData concatenates as empty text, so the title becomes " []".
        /// </summary>
        public string TopBarTitle => SessionManager.Instance.UserData?.Description + " [" + SessionManager.Instance.UserData?.IdUser + "]";
        public string TopBarSubTitle => "";

        public bool PrinterSet =>  SessionManager.Instance.SelectedPrinterCode != null;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            Title = "RENVEVIA - " + SessionManager.Instance.Username;
            if (!BarcodeManager.Instance.IsReaderOpened)
            {
                await BarcodeManager.Instance.Reset();
            }            
            // Subscribed here and removed in OnDisappearing, so printer changes update the page
            // only while it is shown.
            MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), sender =>
            {
                OnPropertyChanged("PrinterSet");
                _viewBinder.Refresh();
            });
            // These properties have no setters that notify, so raising the events here makes the
            // bindings re-read the current session values.
            OnPropertyChanged("TopBarTitle");
            OnPropertyChanged("TopBarSubTitle");
            OnPropertyChanged("IsLogoutVisible");
            OnPropertyChanged("PrinterSet");
            _viewBinder.Refresh();
            _viewBinder.GetPrinter();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
            MessagingCenter.Unsubscribe<string>(this, EN_BC_EVENTS.POSTAZIONE.ToString());
        }

        private void Handle_ButtonLogin_Clicked(object sender, EventArgs e)
        {
            _viewBinder.Logout();
        }

        private void Handle_ButtonClean_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoToSettingsPage();
        }

        /// <summary>
        /// The sender must be a Frame or the cast throws; it dims to 0.3 opacity, then returns to
        /// full over 100 ms.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Frame v = (Frame)sender;
            await v.FadeTo(0.3);
            await v.FadeTo(1, 100);
        }

        private async void BCEntry_Completed(object sender, EventArgs e)
        {           
        }
    }

}
