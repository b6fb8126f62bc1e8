/*
 * Binds a trip page to a TravelPresenter. The binder implements ITravelView, and the presenter it
 * creates both handles user actions and holds the loaded Travel. The commands and the
 * ExecuteLoadTravel overloads forward requests to that presenter. Refresh re-raises the bound
 * property names and clears the refresh spinner. The To-do and Done tabs are two pairs of button
 * colours, and which tab is showing is read back from those colours rather than kept in a separate
 * field.
 */
using System;
using System.Windows.Input;
using DalraRel;
using Xamarin.Forms;

namespace LorsaLin
{
    public class TravelPageViewBinder:BaseViewModel, ITravelView
    {
        #region Init
        private TravelPage _currentPage;
        private ITravelDataPresenter _dataPresenter;
        private ITravelInputActionPresenter _presenter;

        /// <summary>
        /// Taken from the page at construction and replaced by each ExecuteLoadTravel overload;
        /// ExecuteConfirmLabel passes it on.
        /// </summary>
        private EN_ARRDEP ArrDep;
        
        public TravelPageViewBinder(TravelPage currentPage, long idViaggio)
        {
            _currentPage = currentPage;
            // One presenter object fills both roles, so reads and writes of Travel go to the same
            // instance that handles actions.
            TravelPresenter tp = new LorsaLin.TravelPresenter(this);
            _presenter = tp;
            _dataPresenter = tp;

            ReloadCommand = new Command(ReloadTravel);

            //Quale tabs cliccato?
            ToDoCommand = new Command(() =>
            {
                showToDo();
            });

            DoneCommand = new Command(() =>
            {
                showDone();
            });

            this.ArrDep = currentPage.ArrDep;
            // Ids of 0 or less load nothing, leaving Travel as the presenter holds it.
            if (idViaggio > 0)
            {
                this.ExecuteLoadTravel(idViaggio, this.ArrDep);
            }
        }

        #endregion

        #region BaseViewModel

        public TravelPage CurrentPage
        {
            get { return _currentPage; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stored in the presenter, not here; the setter only adds the change notification.
        /// </summary>
        public TravelViewModel Travel
        {
            get
            {
                return _dataPresenter.Travel;
            }
            set
            {
                _dataPresenter.Travel = value;
                OnPropertyChanged("Travel");
            }
        }

        Color _ToDoBackground = Color.Black;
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

        Color _ToDoForeground = Color.White;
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

        Color _DoneBackground = Color.White;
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

        Color _DoneForeground = Color.Black;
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

        public bool showingToDo
        {
            get
            {
                if (ToDoForeground == Color.White)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Bound to the pull-to-refresh state; Refresh and ReloadTravel both set it back to false.
        /// </summary>
        bool _MovsAreRefreshing = false;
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

        bool _DocDettVisible = true;
        public bool DocDettVisible
        {
            get
            {
                return _DocDettVisible;
            }
            set
            {
                _DocDettVisible = value;
                OnPropertyChanged("DocDettVisible");
            }
        }

        Xamarin.Forms.ImageSource _DocTypeImgSource;
        public Xamarin.Forms.ImageSource DocTypeImgSource
        {
            get { return _DocTypeImgSource; }
            set
            {
                _DocTypeImgSource = value;
                OnPropertyChanged("DocTypeImgSource");
            }
        }

        #endregion

        #region Commands

        public ICommand SettingsCommand
        {
            get;
            private set;
        }

        public ICommand ReloadCommand
        {
            get;
            private set;
        }

        public ICommand ToDoCommand
        {
            get;
            private set;
        }

        public ICommand DoneCommand
        {
            get;
            private set;
        }

        public ICommand CancelCommand
        {
            get
            {
                // A new Command is built on each read of the property.
                return new Command(() =>
                {
                    GoBack();
                });
            }
        }

        public ICommand DocInfoTappedCommand
        {
            get
            {
                return new Command(() =>
                {
                    DocDettVisible = !DocDettVisible;
                });
            }
        }

        #endregion

        #region ITravelView

        /// <summary>
        /// The selected tab gets a black background with white text, and the other tab gets the
        /// inverse.
        /// </summary>
        private void showToDo()
        {
            ToDoBackground = Color.Black;
            ToDoForeground = Color.White;
            DoneBackground = Color.White;
            DoneForeground = Color.Black;
        }
        private void showDone()
        {
            ToDoBackground = Color.White;
            ToDoForeground = Color.Black;
            DoneBackground = Color.Black;
            DoneForeground = Color.White;
        }

        /// <summary>
        /// Reapplies the current tab's colours and raises change notifications for the bound names.
        /// With no trip loaded the title shows no id. It also ends the pull-to-refresh spinner.
        /// </summary>
        public void Refresh()
        {
            if (this.showingToDo)
                showToDo();
            else
                showDone();

            _currentPage.Title = "Viaggio: " + Travel?.IDViaggio.ToString();
            OnPropertyChanged("Travel");
            OnPropertyChanged("Doc");
            OnPropertyChanged("ToDoButtonText");
            OnPropertyChanged("DoneButtonText");
            MovsAreRefreshing = false;
        }

        public void GoBack()
        {
            _presenter.ActionGoBack();
        }

        public void ReloadTravel()
        {
            // The spinner is cleared before the request, and with no trip loaded nothing is
            // requested. The page's ArrDep is passed here, not the field set by ExecuteLoadTravel.
            MovsAreRefreshing = false;
            if (Travel != null)
                _presenter.ActionGetTravel(Travel.IDViaggio, _currentPage.ArrDep); //Keep state

        }

        public void ExecuteLoadTravel(long idViaggio, DalraRel.EN_ARRDEP arrDep)
        {
            ArrDep = arrDep;
            // The title is set at once from the requested id, before any data arrives.
            _currentPage.Title = "Viaggio: " + idViaggio.ToString();
            _presenter.ActionGetTravel(idViaggio, arrDep);
        }

        /// <summary>
        /// The overloads differ by key: a trip id, idDettViaggio, or a label, the last two with
        /// onlyDett. Only the trip-id version sets the title.
        /// </summary>
        public void ExecuteLoadTravel(long idDettViaggio, bool onlyDett, DalraRel.EN_ARRDEP arrDep)
        {
            ArrDep = arrDep;
            _presenter.ActionGetTravel(idDettViaggio, onlyDett, arrDep);
        }

        public void ExecuteLoadTravel(string label, bool onlyDett, DalraRel.EN_ARRDEP arrDep)
        {
            ArrDep = arrDep;
            _presenter.ActionGetTravel(label, onlyDett, arrDep);
        }

        public void ExecuteGoToRowConfirmPage(TravelRowViewModel travelRow)
        {
            _presenter.ActionGoToRowConfirmPage(travelRow);
        }

        public async void ExecuteConfirmLabel(string label)
        {
            // With no trip or no rows loaded, confirmation is refused with an error popup. The
            // method is async void, so its caller does not wait for the popup.
            if (Travel == null || Travel.Rows == null || Travel.Rows.Count == 0)
                await App.PopUpErrMsg("Niente da confermare!");
            else
                _presenter.ActionConfirmLabel(label, ArrDep);
        }
        #endregion
    }



}
