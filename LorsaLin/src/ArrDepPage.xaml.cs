/*
 * Shows the arrivals list and forwards its filter panel, list selection and printer messages to an
 * ArrDepPageViewBinder, which also serves as the binding context. The toolbar button toggles the
 * filter panel. Closing it that way calls ApplyFilter(false), while the state button, the clear
 * button and the filter entry hide the panel and pass true. The first appearance only resets the
 * barcode reader if needed; every later appearance reloads the arrivals.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using Xamarin.Forms.PlatformConfiguration;
using System.Windows.Input;
using DalraRel;
using LorsaLin.BarcodeReaders;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArrDepPage : ContentBasePage
    {
        ArrDepPageViewBinder _viewBinder;
        /// <summary>
        /// Stays false until the first OnAppearing ends, so that call resets the barcode reader and
        /// skips the reload.
        /// </summary>
        bool PageInitilized;

        public ArrDepPage() : base(EN_PAGE.ARRDEP)
        {
            InitializeComponent();

            _viewBinder = new ArrDepPageViewBinder(this);
            this.BindingContext = _viewBinder;

            TopBarTitle = "DOCUMENTI";
            this.SetUseSafeArea(true);

            #region toolbar items
            var toolbarItems = new List<ToolbarItemModel>();
            toolbarItems.Add(new ToolbarItemModel
            {
                ImagePath = "circlered.png",
                MenuText = "First Menu Item"
            });
            toolbarItems.Add(new ToolbarItemModel
            {
                ImagePath = "circlegreen.png",
                MenuText = "Second Menu Item"
            });

            // Fires on each tap. Apart from the ApplyFilter call, opening and closing the panel go
            // through the same toggle.
            cmdToolbarItem.Command = new Xamarin.Forms.Command(() =>
            {
                SecondaryToolbarListView.IsVisible = !SecondaryToolbarListView.IsVisible;
                if (!SecondaryToolbarListView.IsVisible)
                {
                    _viewBinder.ApplyFilter(false);
                }
            });

            MenuFilterStateButton.Clicked += MenuFilterStateButton_Clicked;
            MenuFilterClearButton.Clicked += MenuFilterClearButton_Clicked;
            #endregion
        }

        private void MenuFilterClearButton_Clicked(object sender, EventArgs e)
        {
            SecondaryToolbarListView.IsVisible = false;
            // Clearing happens before applying, so the reapplied filter runs on the cleared
            // criteria.
            this._viewBinder.ClearFilter();
            _viewBinder.ApplyFilter(true);
           
        }

        private void MenuFilterStateButton_Clicked(object sender, EventArgs e)
        {
            SecondaryToolbarListView.IsVisible = false;
            _viewBinder.ApplyFilter(true);
           
        }

        #region COMMANDS
        /// <summary>
        /// Each getter builds a new Command on every read rather than caching one.
        /// </summary>
        public ICommand BackCommand { get { return new Xamarin.Forms.Command(() => { this._viewBinder.GoBack(); }); } }
        public ICommand GoHomeCommand { get { return new Xamarin.Forms.Command(() => { App.GoHome(); }); } }
        public ICommand StopLoadingCommand { get { return new Xamarin.Forms.Command(() => { RemoteDataManager.Instance.DismissAll(); }); } }
        public void OpenDatePicker()
        {
            DatePicketCtrl.Focus();
        }
        #endregion

        #region BINDING PROPERTIES
        //PageSettings Properties
        public string TopBarTitle { get; set; } 
        public string TopBarSubTitle { get { return " Elenco Arrivi "; } } 
        public string PageTitle { get { return "Elenco Arrivi Piattaforma"; } }
        public bool PrinterSet { get { return SessionManager.Instance.SelectedPrinterId.HasValue; } }
        public bool GoHomeButtonVisible { get { return true; } }

        #endregion


        #region EVENTi
        /// <summary>
        /// From the second appearance on, the reader check is skipped and ExecuteLoadArrPar(ARR)
        /// refreshes the list.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if(!PageInitilized)
            {                
                if (!BarcodeManager.Instance.IsReaderOpened)
                {
                    await BarcodeManager.Instance.Reset();
                }
            }

            // The subscription exists only between OnAppearing and OnDisappearing, which removes
            // it. Each SETPRINTER message re-raises PrinterSet so bound views read
            // SelectedPrinterId again.
            MessagingCenter.Subscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString(), (sender) =>
            {
                OnPropertyChanged("PrinterSet");
            });

            // Printer messages sent while the page was hidden were not received, so the binding is
            // refreshed once on every appearance.
            OnPropertyChanged("PrinterSet");
            if (PageInitilized)
            {
                this._viewBinder.ExecuteLoadArrPar(EN_ARRDEP.ARR);
               
            }
            // Set last, so the reload check above sees false on the first pass.
            PageInitilized = true;

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<PrintersModelResponse>(this, EN_BC_EVENTS.SETPRINTER.ToString());
        }

        /// <summary>
        /// Only TravelHeadModel items navigate. Resetting SelectedItem to null lets the same row be
        /// tapped again. It also raises this handler with a null item, which the first check
        /// ignores.
        /// </summary>
        void DocsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var item = (e.SelectedItem as TravelHeadModel);
                if (item != null)
                {
                    this._viewBinder.ExecuteGoToTravelPage(item.IDViaggio);                        
                }
            }
            ((ListView)sender).SelectedItem = null;

        }

        /// <summary>
        /// Pressing return in the filter entry behaves like the state button.
        /// </summary>
        void FilterEntry_Completed(object sender, EventArgs e)
        {
            SecondaryToolbarListView.IsVisible = false;
            _viewBinder.ApplyFilter(true);
        }

        #endregion

    }
}
