/*
 * Runs a Xamarin.Forms page that lists documents, with a view binder as both binding context and
 * the target of its commands. On its first appearance the page resets the barcode reader if it is
 * not open. On every appearance it subscribes to printer-selection messages to refresh PrinterSet,
 * and on each appearance after the first it reloads data through the binder. Disappearing removes
 * that subscription. Selecting a list row hands the row's client and product ids to the binder,
 * then clears the selection.
 */
using DalraRel;
using LorsaLin.BarcodeReaders;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirArrPage : ContentBasePage
    {
        /// <summary>
        /// Created after InitializeComponent, so the binder is built once the XAML controls exist.
        /// </summary>
        DirArrPageViewBinder _viewBinder;
        /// <summary>
        /// Stays false until the first OnAppearing finishes, which separates the first appearance
        /// from later returns.
        /// </summary>
        private bool PageInitilized;
        /// <summary>
        /// Each read of the property builds a new Command instance.
        /// </summary>
        public System.Windows.Input.ICommand BackCommand => new Command(() => _viewBinder.GoBack());
        public System.Windows.Input.ICommand GoHomeCommand => new Command(() => App.GoHome());
        public System.Windows.Input.ICommand StopLoadingCommand => new Command(() => RemoteDataManager.Instance.DismissAll());
        public string TopBarTitle { get; set; }
        public string TopBarSubTitle => " Elenco Documenti ";
        public string PageTitle => "ELENCO DOCUMENTI";

        /// <summary>
        /// Computed on every read, so bindings see a change only when PrinterSet is raised in
        /// OnAppearing or by the SETPRINTER message.
        /// </summary>
        public bool PrinterSet => SessionManager.Instance.SelectedPrinterId.HasValue;
        public bool GoHomeButtonVisible => true;

        public DirArrPage() : base(EN_PAGE.DIRARR)
        {
            InitializeComponent();
            _viewBinder = new DirArrPageViewBinder(this);
            BindingContext = _viewBinder;

            TopBarTitle = "DOCUMENTI";
            PageExtensions.SetUseSafeArea(this, true);

            #region CONTROLLO
            List<ToolbarItemModel> TopBarItems = new List<ToolbarItemModel>
            {
                new ToolbarItemModel { ImagePath = "circlered.png", MenuText = "First Menu Item" },
                new ToolbarItemModel { ImagePath = "circlegreen.png", MenuText = "Second Menu Item" }
            };
            #endregion

            MenuFilterStateButton.Clicked += MenuFilterStateButton_Clicked;
        }

        private void MenuFilterStateButton_Clicked(object sender, EventArgs e)
        {
            SecondaryToolbarListView.IsVisible = false;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The reader reset runs only on the first appearance.
            if (!PageInitilized)
            {
                if (!BarcodeManager.Instance.IsReaderOpened)
                    await BarcodeManager.Instance.Reset();
            }
            // Subscribed on every appearance, as OnDisappearing unsubscribes.
            MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged(nameof(PrinterSet));
            });

            // Raised directly as well, because the printer can change while the page is hidden and
            // unsubscribed.
            OnPropertyChanged(nameof(PrinterSet));

            // Skipped on the first appearance and run on each later one.
            if (PageInitilized)
            {
                _viewBinder.ExecuteLoadArrPar();
            }

            PageInitilized = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }

        public void OpenDatePicker()
        {
            DatePicketCtrl.Focus();
        }

        private void DocsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                // The as cast gives null for rows of any other type, so those rows are ignored.
                ClienteProdDataHead selectedDoc = e.SelectedItem as ClienteProdDataHead;
                if (selectedDoc != null)
                {
                    _viewBinder.ExecuteGoToPiatDetail(selectedDoc.IDCliente, selectedDoc.IDProd);
                }
            }
            ((ListView)sender).SelectedItem = null; //used to remove the highlighted row
        }
    }
}
