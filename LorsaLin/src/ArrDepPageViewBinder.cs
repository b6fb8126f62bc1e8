/*
 * Backs the arrivals/departures page as its bindable view model. It asks an ArrDepPresenter to
 * load the list for one reference date and one mode, and it reads the loaded collection back from
 * that same presenter. It then narrows that collection into ArrDepToShow by three document-state
 * checkboxes and an optional travel ID. Refresh, which ends a load, records the loaded date,
 * reapplies the filter and updates the visibility flags. Two static fields, DateRifOld and
 * oldfilter, outlive any one instance, so a newly built page opens on the last loaded date. After
 * a first Refresh, changing DateRif reloads in the current mode.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalraRel;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace LorsaLin
{
    public class ArrDepPageViewBinder : BaseViewModel, IArrDepView
    {
        #region 'View Model'
        private ArrDepPage _currentPage;
        /// <summary>
        /// Both presenter fields hold the same ArrDepPresenter, seen through its data interface and
        /// its input-action interface.
        /// </summary>
        private IArrDepDataPresenter _dataPresenter;
        private IArrDepInputActionPresenter _presenter;

        public ICommand SettingsCommand { get; private set; }

        public ICommand ChangeViewCommand { get; private set; }
        public ICommand ToDoCommand { get; private set; }
        public ICommand DoneCommand { get; private set; }

        public ICommand DateCommand { get; private set; }
        /// <summary>
        /// Each read builds a new Command; executing it asks the presenter to go back.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(() => GoBack());
            }
        }

        private DateTime _DateRif;
        public ICommand ReloadCommand { get; private set; }
        /// <summary>
        /// Each read builds a new Command that asks the presenter for the scan page in the current
        /// mode.
        /// </summary>
        public ICommand ScanPageCommand
        {
            get
            {
                return new Command(() => ExecuteGoToScanOpePage());
            }
        }

        /// <summary>
        /// Static, so it survives page instances; it is null until the first Refresh, and until
        /// then the DateRif setter never reloads.
        /// </summary>
        private static DateTime? DateRifOld = null;

        /// <summary>
        /// Formatted as two-digit day, month and year separated by slashes; the DateRif setter
        /// raises its change so the label follows the date.
        /// </summary>
        public string CurrentDateOut
        {
            get
            {
                return DateRif.ToString("dd/MM/yy");
            }
        }
        public DateTime DateRif
        {
            get
            {
                return this._DateRif;
            }
            set
            {
                this._DateRif = value;
                OnPropertyChanged("DateRif");
                OnPropertyChanged("CurrentDateOut");
                // Skips the reload while no load has finished (DateRifOld null) and when the date
                // equals the last loaded one; the separate null check is needed because a DateTime
                // compared with a null DateTime? is always unequal.
                if (value != DateRifOld && DateRifOld != null)
                    ExecuteLoadArrPar();
            }
        }

        /// <summary>
        /// Remembered by ExecuteLoadArrPar(EN_ARRDEP), so parameterless reloads, the travel page
        /// and the scan page all use the mode last chosen; it starts on arrivals.
        /// </summary>
        private EN_ARRDEP CurArrDepMode = EN_ARRDEP.ARR;
        #endregion

        public ArrDepPageViewBinder(ArrDepPage currentPage)
        {
            this._currentPage = currentPage;

            // The presenter is built with this instance as its view, and before DateRif is
            // assigned, because the DateRif setter can call into _presenter.
            var p = new ArrDepPresenter(this);
            this._presenter = p;
            this._dataPresenter = p;

            // Reopens on the date last loaded by any instance, or today when none has loaded; this
            // assignment never reloads, since the value either equals DateRifOld or DateRifOld is
            // null.
            this.DateRif = ArrDepPageViewBinder.DateRifOld != null ? ArrDepPageViewBinder.DateRifOld.Value : DateTime.Today;

            this.SettingsCommand = new Command(GoToSettingsPage);

            this.ReloadCommand = new Command(ExecuteLoadArrPar);
            this.ToDoCommand = new Command(() => showArrivals());
            this.DoneCommand = new Command(() => showDepartures());
            this.DateCommand = new Command(() => this._currentPage.OpenDatePicker());

            // Seeds the static filter key from the defaults: three true checks and no ID give
            // TrueTrueTrue.
            ArrDepPageViewBinder.oldfilter = this.ChkDocEnd.ToString() + this.ChkDocLock.ToString() + this.ChkDocToDo.ToString() + this.IDViaggioToFilter;

            // The first load is started here because the DateRif assignment above never triggers
            // one.
            this.ExecuteLoadArrPar(EN_ARRDEP.ARR);
        }

        public ArrDepPage CurrentPage
        {
            get
            {
                return _currentPage;
            }
        }

        private ObservableCollection<TravelHeadModel> _ArrDepToShow;
        public ObservableCollection<TravelHeadModel> ArrDepToShow
        {
            get
            {
                return _ArrDepToShow;
            }
            set
            {
                _ArrDepToShow = value;
                OnPropertyChanged("ArrDepToShow");
                // A null collection makes the comparison false, so both a null and an empty list
                // hide the list and show the empty message.
                ListVisible = value?.Count > 0;
            }
        }

        /// <summary>
        /// The backing value lives in the data presenter, not here; ApplyFilter reads it as the
        /// unfiltered source.
        /// </summary>
        public ObservableCollection<DalraRel.TravelHeadModel> ArrDep
        {
            get
            {
                return this._dataPresenter.ArrDep;
            }

            set
            {
                this._dataPresenter.ArrDep = value;
                this.OnPropertyChanged("ArrDep");
            }
        }

        private bool _MovsAreRefreshing = false;
        public bool MovsAreRefreshing
        {
            get
            {
                return _MovsAreRefreshing;
            }
            set
            {
                _MovsAreRefreshing = value;
                OnPropertyChanged("MovsAreRefreshing");
            }
        }

        /// <summary>
        /// Text of a travel ID to filter by; when it is null or whitespace, ApplyFilter applies no
        /// ID condition.
        /// </summary>
        private string _IDViaggioToFilter = null;
        public string IDViaggioToFilter
        {
            get
            {
                return _IDViaggioToFilter;
            }
            set
            {
                _IDViaggioToFilter = value;
                OnPropertyChanged("IDViaggioToFilter");
            }
        }

        /// <summary>
        /// The three state checkboxes start checked; their setters only raise change notifications,
        /// so the shown list changes only when ApplyFilter runs.
        /// </summary>
        private bool _ChkDocEnd = true;
        public bool ChkDocEnd
        {
            get
            {
                return _ChkDocEnd;
            }
            set
            {
                _ChkDocEnd = value;
                OnPropertyChanged("ChkDocEnd");
            }
        }
        private bool _ChkDocLock = true;
        public bool ChkDocLock
        {
            get
            {
                return _ChkDocLock;
            }
            set
            {
                _ChkDocLock = value;
                OnPropertyChanged("ChkDocLock");
            }
        }
        private bool _ChkDocToDo = true;
        public bool ChkDocToDo
        {
            get
            {
                return _ChkDocToDo;
            }
            set
            {
                _ChkDocToDo = value;
                OnPropertyChanged("ChkDocToDo");
            }
        }

        public bool EmptyMessageVisible
        {
            get
            {
                return !ListVisible;
            }
        }
        private bool _ListVisible = true;
        public bool ListVisible
        {
            get
            {
                return _ListVisible;
            }
            set
            {
                _ListVisible = value;
                OnPropertyChanged("ListVisible");
                OnPropertyChanged("EmptyMessageVisible");
            }
        }

        /// <summary>
        /// Static key of the last applied filter: the three check values as True or False text,
        /// followed by the ID text; ApplyFilter compares against it when not forced.
        /// </summary>
        private static string oldfilter = null;

        /// <summary>
        /// The colors start in the arrivals state: the selected button is black with white text,
        /// and the other is white with black text.
        /// </summary>
        private Color _ToDoBackground = Color.Black;
        public Color ToDoBackground
        {
            get
            {
                return _ToDoBackground;
            }
            set
            {
                _ToDoBackground = value;
                OnPropertyChanged("ToDoBackground");
            }
        }
        private Color _ToDoForeground = Color.White;
        public Color ToDoForeground
        {
            get
            {
                return _ToDoForeground;
            }
            set
            {
                _ToDoForeground = value;
                OnPropertyChanged("ToDoForeground");
            }
        }
        private Color _DoneBackground = Color.White;
        public Color DoneBackground
        {
            get
            {
                return _DoneBackground;
            }
            set
            {
                _DoneBackground = value;
                OnPropertyChanged("DoneBackground");
            }
        }
        private Color _DoneForeground = Color.Black;
        public Color DoneForeground
        {
            get
            {
                return _DoneForeground;
            }
            set
            {
                _DoneForeground = value;
                OnPropertyChanged("DoneForeground");
            }
        }

        public string ToDoButtonText
        {
            get
            {
                return "ARRIVI";
            }
        }
        public string DoneButtonText
        {
            get
            {
                return "PARTENZE";
            }
        }
        #region 'Methods'

        /// <summary>
        /// Recording DateRif here is what arms the DateRif setter's reload, and the forced
        /// ApplyFilter rebuilds ArrDepToShow from the freshly loaded ArrDep.
        /// </summary>
        public void Refresh()
        {
            DateRifOld = this.DateRif;
            this.ApplyFilter(true);
            OnPropertyChanged("ChangeListButtonText");
            this.ListVisible = ArrDepToShow?.Count > 0;
            this.MovsAreRefreshing = false;
        }

        /// <summary>
        /// With every check back on and no ID, ApplyFilter takes its shortcut and shows the whole
        /// ArrDep.
        /// </summary>
        public void ClearFilter()
        {
            this.ChkDocEnd = true;
            this.ChkDocLock = true;
            this.ChkDocToDo = true;
            IDViaggioToFilter = null;
            this.ApplyFilter();
        }

        /// <summary>
        /// Loads, then recolors the buttons so ARRIVI appears selected; showDepartures does the
        /// mirror image for PARTENZE.
        /// </summary>
        void showArrivals()
        {
            ExecuteLoadArrPar(EN_ARRDEP.ARR);
            ToDoBackground = Color.Black; ToDoForeground = Color.White; DoneBackground = Color.White; DoneForeground = Color.Black;
        }
        void showDepartures()
        {
            ExecuteLoadArrPar(EN_ARRDEP.DEP);
            ToDoBackground = Color.White; ToDoForeground = Color.Black; DoneBackground = Color.Black; DoneForeground = Color.White;
        }
        public void GoBack()
        {
            this._presenter.ActionGoBack();
        }
        public void GoToSettingsPage()
        {
            this._presenter.GoToSettingsPage();
        }

        /// <summary>
        /// Used by ReloadCommand and by date changes; it reloads in whichever mode was last chosen.
        /// </summary>
        public void ExecuteLoadArrPar()
        {
            // Refresh clears it when the load ends.
            MovsAreRefreshing = true;
            this.ExecuteLoadArrPar(this.CurArrDepMode);
        }

        public void ExecuteLoadArrPar(EN_ARRDEP arrdep)
        {
            // Storing the mode first makes later parameterless reloads and navigation use it; the
            // title is set before the request is made.
            this.CurArrDepMode = arrdep;
            this.CurrentPage.Title = this.CurArrDepMode == EN_ARRDEP.ARR ? "Arrivi" : "Partenze";
            if (arrdep == EN_ARRDEP.ARR)
                this._presenter.ActionGetArrivals(this.DateRif.ToDBInt());
            else
                this._presenter.ActionGetDepartures(this.DateRif.ToDBInt());
        }

        /// <summary>
        /// Rebuilds ArrDepToShow from ArrDep. With every check on and no ID, the source is shown as
        /// is. Otherwise, when forced or when the key differs from oldfilter, it keeps the items
        /// whose DocState is among the checked states, and, for a positive parsed ID, also whose
        /// IDViaggio equals that ID.
        /// </summary>
        public void ApplyFilter(bool force = true)
        {
            string sfilter = this.ChkDocEnd.ToString() + this.ChkDocLock.ToString() + this.ChkDocToDo.ToString() + IDViaggioToFilter;
            if (this.ChkDocEnd && this.ChkDocLock && this.ChkDocToDo && string.IsNullOrWhiteSpace(IDViaggioToFilter))
            {
                this.ArrDepToShow = ArrDep;
                return;
            }
            else
            {
                if (force || sfilter != oldfilter)
                {
                    var id = IDViaggioToFilter.ToLong(true);

                    var states = new List<EN_DOC_STATE>();
                    if (ChkDocEnd)
                        states.Add(EN_DOC_STATE.CONF);
                    if (ChkDocLock)
                        states.Add(EN_DOC_STATE.LOCK);
                    if (ChkDocToDo)
                        states.Add(EN_DOC_STATE.TODO);

                    // With every state unchecked the list is empty, since no state matches; a
                    // failed load (ArrDep null) gives an empty list too.
                    var query = from t in ArrDep ?? new ObservableCollection<DalraRel.TravelHeadModel>() where states.Contains(t.StateInfo.DocState) select t;

                    // A parsed ID of zero or less adds no ID condition and leaves only the state
                    // filter.
                    if (id > 0)
                        query = query.Where(t => t.IDViaggio == id);

                    // Assigning through the setter raises the change and updates ListVisible.
                    this.ArrDepToShow = new ObservableCollection<DalraRel.TravelHeadModel>(query);
                }
            }
            ArrDepPageViewBinder.oldfilter = this.ChkDocEnd.ToString() + this.ChkDocLock.ToString() + this.ChkDocToDo.ToString() + IDViaggioToFilter;
        }

        /// <summary>
        /// Passes the current mode to the presenter along with the travel ID.
        /// </summary>
        public void ExecuteGoToTravelPage(long idViaggio)
        {
            this._presenter.ActionGoToTravel(idViaggio, CurArrDepMode);
        }

        public void ExecuteGoToScanOpePage()
        {
            this._presenter.ActionGoToScanOpePage(CurArrDepMode);
        }
        #endregion
    }
}
