/*
 * Binds the arrivals page to one presenter object that both runs actions and holds the loaded
 * data. Commands and date changes call ExecuteLoadArrPar, which sets the refreshing flag and asks
 * the presenter for arrivals on DateRif. When the load completes, the presenter calls Refresh,
 * which copies its DirArr into DirArrToShow and clears the flag. The last loaded date is kept in a
 * static field, so a new binder opens on that date rather than today.
 */
using DalraRel;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorsaLin
{
    public class DirArrPageViewBinder : BaseViewModel, IDirArrView
    {
        private DirArrPage _currentPage;
        private IDirArrDataPresenter _dataPresenter;
        private IDirArrInputActionPresenter _presenter;

        public ICommand SettingsCommand { get; private set; }
        public ICommand ChangeViewCommand { get; private set; }
        public ICommand ToDoCommand { get; private set; }
        public ICommand ReloadCommand { get; private set; }
        public ICommand DoneCommand { get; private set; }
        public ICommand DateCommand { get; private set; }
        /// <summary>
        /// Builds a new Command on every read; each one calls GoBack, which passes navigation to
        /// the presenter.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {

                return new Command(() =>
                {
                    GoBack();
                });
            }
        }

        /// <summary>
        /// Formats DateRif as two-digit day, month and year; the '/' in a custom format is the
        /// current culture's date separator.
        /// </summary>
        public string CurrentDateOut
        {
            get
            {
                return DateRif.ToString("dd/MM/yy");
            }

        }

        DateTime _DateRif;

        public DateTime DateRif
        {
            get { return _DateRif; }
            set
            {
                _DateRif = value;
                OnPropertyChanged("DateRif");
                OnPropertyChanged("CurrentDateOut");
                // Reloads only after a load has completed at least once, since only Refresh sets
                // DateRifOld, and only when the new date differs from that loaded date. Picking
                // the same date again, or any date before the first Refresh, starts no load here.
                if (DateRif != DateRifOld && DateRifOld != null)
                {
                    ExecuteLoadArrPar();
                }
            }
        }
        /// <summary>
        /// Static, so every instance shares it and it survives leaving and reopening the page; it
        /// stays null until the first Refresh.
        /// </summary>
        private static DateTime? DateRifOld;
        private ObservableCollection<ClienteProdDataHead> _DirArrToShow;
        bool _MovsAreRefreshing;
        private string _IDViaggioToFilter;
        /// <summary>
        /// These three document-state flags start true; here they are only stored and announced,
        /// and this class never reads them.
        /// </summary>
        private bool _ChkDocEnd = true;
        private bool _ChkDocLock = true;
        private bool _ChkDocToDo = true;

        public DirArrPageViewBinder(DirArrPage currentPage)
        {
            _currentPage = currentPage;
            // A single DirArrPresenter backs both fields, so DirArr reads the collection that the
            // same object loads.
            var presenter = new DirArrPresenter(this);
            _presenter = presenter;
            _dataPresenter = presenter;
            // Assigned after the presenter exists. On a later instance this restores the last
            // loaded date, which equals DateRifOld, so the setter does not reload and the explicit
            // load below is the only one.
            DateRif = DateRifOld != null ? DateRifOld.Value : DateTime.Today;

            SettingsCommand = new Command(GoToSettingsPage);
            ReloadCommand = new Command(ExecuteLoadArrPar);
            DateCommand = new Command(() => { _currentPage.OpenDatePicker(); });

            // Always loads once on construction.
            ExecuteLoadArrPar();
        }

        public DirArrPage CurrentPage
        {
            get
            {
                return _currentPage;
            }
        }

        public ObservableCollection<ClienteProdDataHead> DirArrToShow
        {
            get
            {
                return _DirArrToShow;
            }
            set
            {
                _DirArrToShow = value;
                OnPropertyChanged("DirArrToShow");
            }
        }

        public ObservableCollection<ClienteProdDataHead> DirArr
        {
            get
            {
                return _dataPresenter.DirArr;
            }
            set
            {
                _dataPresenter.DirArr = value;
                OnPropertyChanged("DirArr");
            }
        }

        public bool MovsAreRefreshing
        {
            get { return _MovsAreRefreshing; }
            set { _MovsAreRefreshing = value; OnPropertyChanged("MovsAreRefreshing"); }
        }

        public string IDViaggioToFilter
        {
            get { return _IDViaggioToFilter; }
            set
            {
                _IDViaggioToFilter = value;

                OnPropertyChanged("IDViaggioToFilter");
            }
        }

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

        public void Refresh()
        {
            // Records the date just loaded so that later DateRif changes are compared against it.
            DateRifOld = DateRif;
            // Publishes the presenter's collection to the bound list; both properties then refer
            // to the same collection instance.
            DirArrToShow = DirArr;
            OnPropertyChanged("ChangeListButtonText");

            MovsAreRefreshing = false;
        }

        public void GoBack()
        {
            _presenter.ActionGoBack();
        }

        public void GoToSettingsPage()
        {
            _presenter.GoToSettingsPage();
        }

        public void ExecuteLoadArrPar()
        {
            // The refresh indicator stays on while the load runs; Refresh clears it on completion.
            MovsAreRefreshing = true;
            _presenter.ActionGetArrivals(DateRif.ToDBInt());
        }

        public void ExecuteGoToPiatDetail(int idCliente, int idProd)
        {
            // Sends the current date as its database integer together with the session's IdMag and
            // the chosen client and product.
            _presenter.ActionGoToPiatDetail(DateRif.ToDBInt(), SessionManager.IdMag.Value, idCliente, idProd);
        }
    }
}
