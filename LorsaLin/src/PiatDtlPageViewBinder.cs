/*
 * View-model for the piat detail page: it exposes bindable properties that raise change
 * notifications, and it hands user actions to a presenter it builds itself. A load starts in
 * ExecuteLoadPiatDtl, which turns the spinner on and passes the page's identifiers to the
 * presenter. Refresh then publishes whatever list the data presenter currently holds and turns the
 * spinner off. PiatDtl keeps no field of its own: it reads and writes the data presenter's list,
 * so both sides always see the same collection.
 */
using DalraRel;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using static LorsaLin.PiatDtlPage;

namespace LorsaLin
{
    public class PiatDtlPageViewBinder : BaseViewModel, IPiatDtlView
    {
        private PiatDtlPage _currentPage;
        private IPiatDtlDataPresenter _dataPresenter;
        private IPiatDtlInputActionPresenter _presenter;
        private ObservableCollection<Grouping<string, CliPiatRowModel>> _PiatDtlToShow;
        private bool _MovsAreRefreshing;

        public ICommand SettingsCommand { get; private set; }
        public ICommand ChangeViewCommand { get; private set; }
        public ICommand ToDoCommand { get; private set; }
        public ICommand DoneCommand { get; private set; }
        public ICommand DateCommand { get; private set; }
        public ICommand CancelCommand => new Command(() => GoBack());

        public ICommand ReloadCommand { get; private set; }


        /// <summary>
        /// These read the page and convert with ToInt on every access, so each load uses the page's
        /// values at call time rather than values cached at construction.
        /// </summary>
        private int IDPiat => CurrentPage.IDPiat.ToInt();
        private int IDCliente => CurrentPage.IDCliente.ToInt();
        private int IDProd => CurrentPage.IDProd.ToInt();
        private int DateRif => CurrentPage.DateRif.ToInt();
        private string _IDViaggioToFilter;

        /// <summary>
        /// The three document-state flags start as true; their setters only store the value and
        /// notify bindings.
        /// </summary>
        private bool _ChkDocEnd = true;
        private bool _ChkDocLock = true;
        private bool _ChkDocToDo = true;
        public PiatDtlPageViewBinder(PiatDtlPage currentPage)
        {
            _currentPage = currentPage;
            // One presenter instance serves both roles: it receives actions through _presenter and
            // holds the list data through _dataPresenter.
            PiatDtlPresenter presenter = new PiatDtlPresenter(this);
            _presenter = presenter;
            _dataPresenter = presenter;

            SettingsCommand = new Command(GoToSettingsPage);
            // The reload command runs the same path as ExecuteLoadPiatDtl, so pull-to-refresh and
            // an explicit load behave identically.
            ReloadCommand = new Command(ExecuteLoadPiatDtl);

        }
        public PiatDtlPage CurrentPage => _currentPage;
        public ObservableCollection<Grouping<string, CliPiatRowModel>> PiatDtlToShow
        {
            get => _PiatDtlToShow;
            set
            {
                _PiatDtlToShow = value;
                OnPropertyChanged("PiatDtlToShow");
            }
        }
        public bool MovsAreRefreshing
        {
            get => _MovsAreRefreshing;
            set
            {
                _MovsAreRefreshing = value;
                OnPropertyChanged("MovsAreRefreshing");
            }
        }

        /// <summary>
        /// The setter writes into the data presenter and then notifies "PiatDtl", but PiatDtlToShow
        /// keeps its old value until Refresh runs.
        /// </summary>
        public ObservableCollection<Grouping<string, CliPiatRowModel>> PiatDtl
        {
            get => _dataPresenter.PiatDtl;
            set
            {
                _dataPresenter.PiatDtl = value;
                OnPropertyChanged("PiatDtl");
            }
        }

        public string IDViaggioToFilter
        {
            get => _IDViaggioToFilter;
            set
            {
                _IDViaggioToFilter = value;
                OnPropertyChanged("IDViaggioToFilter");
            }
        }

        public bool ChkDocEnd
        {
            get => _ChkDocEnd;
            set
            {
                _ChkDocEnd = value;
                OnPropertyChanged("ChkDocEnd");
            }
        }
        public bool ChkDocLock
        {
            get => _ChkDocLock;
            set
            {
                _ChkDocLock = value;
                OnPropertyChanged("ChkDocLock");
            }
        }
        public bool ChkDocToDo
        {
            get => _ChkDocToDo;
            set
            {
                _ChkDocToDo = value;
                OnPropertyChanged("ChkDocToDo");
            }
        }

        /// <summary>
        /// The collection reference is assigned, not copied, so PiatDtlToShow and PiatDtl are the
        /// same object afterwards. ChangeListButtonText is notified so that bindings re-read it
        /// after the list changes.
        /// </summary>
        public void Refresh()
        {
            PiatDtlToShow = PiatDtl;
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

        public void ExecuteLoadPiatDtl()
        {
            // The spinner stays on while the load runs; Refresh clears it when results arrive.
            MovsAreRefreshing = true;
            // The argument order is DateRif, IDCliente, IDProd, IDPiat, which differs from the
            // order of the property declarations above.
            _presenter.ActionLoadPiatDetail(DateRif, IDCliente, IDProd,IDPiat);
        }

        public void ExecuteGoToRowConfirmPage(CliPiatRowModel row)
        {
            _presenter.ActionGoToRowConfirmPage(row);
        }
     
        public async void ExecuteConfirmLabel(string label)
        {
            // A null or empty list shows an error popup and returns before the presenter is
            // called, so ActionConfirmLabel only runs when there is at least one group.
            if (PiatDtl == null || PiatDtl.Count == 0)
            {
                await App.PopUpErrMsg("Niente da confermare!");
                return;
            }
            _presenter.ActionConfirmLabel(label);
        }
    }
}
