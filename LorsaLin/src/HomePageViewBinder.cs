/*
 * Backs the home page bindings: fixed header labels, login state and printer code read from
 * SessionManager, nullable counters and per-button opacities used as tap feedback. The constructor
 * builds one HomePresenter with this binder as its view and keeps it under both presenter
 * interfaces before wiring the commands. Navigation methods send a logged-out user to the login
 * page instead of the target. Tile commands dim their button to 0.3 and restore it about 300 ms
 * later while navigation goes ahead. Refresh re-announces the printer code and resets every
 * opacity to 1.
 */
using DalraRel;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorsaLin
{
    public class HomePageViewBinder : BaseViewModel, IHomeView
    {
        /// <summary>
        /// Joins the short date and short time of DateTime.Now, in the current culture's formats,
        /// with " - " between them; the joined text is then used as the format string itself.
        /// </summary>
        private string DateTimeString()
        {
            return String.Format(DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
        }

        /// <summary>
        /// Set once by the constructor; IsBusy writes through it to the page.
        /// </summary>
        private HomePage _currentPage;
        public HomePage CurrentPage
        {
            get
            {
                return _currentPage;
            }
        }

        private IHomeDataPresenter _dataPresenter;
        private IHomeInputActionPresenter _presenter;

        public ICommand LogoutCommand { private set; get; }
        public ICommand ArrParCommand { private set; get; }
        public ICommand DirArrCommand { private set; get; }
        public ICommand SettingsCommand { private set; get; }
        public ICommand RefreshCommand { private set; get; }

        /// <summary>
        /// All five start fully opaque; a tap drops one to 0.3 for about 300 ms, and Refresh resets
        /// them together.
        /// </summary>
        private double _InvButtonOpacity = 1;
        private double _PickButtonOpacity = 1;
        private double _RifButtonOpacity = 1;
        private double _ChekinButtonOpacity = 1;
        private double _ArrDirButtonOpacity = 1;

        /// <summary>
        /// Each setter raises a change even when the value is the same; the name string must match
        /// the property or the bound button will not redraw.
        /// </summary>
        public double InvButtonOpacity
        {
            get
            {
                return _InvButtonOpacity;
            }

            set
            {
                _InvButtonOpacity = value;
                OnPropertyChanged("InvButtonOpacity");
            }
        }

        public double PickButtonOpacity
        {
            get
            {
                return _PickButtonOpacity;
            }

            set
            {
                _PickButtonOpacity = value;
                OnPropertyChanged("PickButtonOpacity");
            }
        }

        public double RifButtonOpacity
        {
            get
            {
                return _RifButtonOpacity;
            }

            set
            {
                _RifButtonOpacity = value;
                OnPropertyChanged("RifButtonOpacity");
            }
        }

        public double ChekinButtonOpacity
        {
            get
            {
                return _ChekinButtonOpacity;
            }

            set
            {
                _ChekinButtonOpacity = value;
                OnPropertyChanged("ChekinButtonOpacity");
            }
        }
        public double ArrDirButtonOpacity
        {
            get
            {
                return _ArrDirButtonOpacity;
            }

            set
            {
                _ArrDirButtonOpacity = value;
                OnPropertyChanged("ArrDirButtonOpacity");
            }
        }

        /// <summary>
        /// Counters start null, so a binding has no number to show until a value is set through
        /// these properties.
        /// </summary>
        private int? _NDocsChk = null;
        private int? _NDocsAll = null;
        private int? _NDocsPick = null;
        private int? _NActsStk = null;

        public int? NDocsChk
        {
            get
            {
                return _NDocsChk;
            }

            set
            {
                _NDocsChk = value;
                OnPropertyChanged("NDocsChk");
            }
        }
        public int? NDocsAll
        {
            get
            {
                return _NDocsAll;
            }

            set
            {
                _NDocsAll = value;
                OnPropertyChanged("NDocsAll");
            }
        }
        public int? NDocsPick
        {
            get
            {
                return _NDocsPick;
            }

            set
            {
                _NDocsPick = value;
                OnPropertyChanged("NDocsPick");
            }
        }
        public int? NActsStk
        {
            get
            {
                return _NActsStk;
            }

            set
            {
                _NActsStk = value;
                OnPropertyChanged("NActsStk");
            }
        }
        /// <summary>
        /// Read from SessionManager on every get; Refresh raises the change that makes bindings
        /// fetch it again.
        /// </summary>
        public string SelectedPrinterCode
        {
            get
            {
                return SessionManager.Instance.SelectedPrinterCode;
            }
        }
        public string ChkHeader
        {
            get
            {
                return "ARRIVI/PARTENZE";
            }
        }
        public string DirArrHeader
        {
            get
            {
                return "ARRIVI DA CLIENTE IN PIAT.";
            }
        }
        public string AllHeader
        {
            get
            {
                return "UBICAZIONE";
            }
        }
        public string RifHeader
        {
            get
            {
                return "MAG - RIFORNIMENTI";
            }
        }
        public string PickHeader
        {
            get
            {
                return "PREPARAZIONE";
            }
        }
        public string InvHeader
        {
            get
            {
                return "INVENTARIO";
            }
        }
        /// <summary>
        /// Reads the same flag as IsUserLogged; the logout text carries a space on each side, the
        /// login text none.
        /// </summary>
        public string LoginButtonText
        {
            get
            {
                 return SessionManager.Instance.IsUserLogged ? " LOGOUT " : "LOGIN";
            }
        }
        public bool IsUserLogged
        {
            get
            {
                return SessionManager.Instance.IsUserLogged;
            }
        }
        public bool IsBusy
        {
            set
            {
                CurrentPage.IsBusy = value;
            }
        }

        /// <summary>
        /// HomePresenter receives this binder as its view, and the same instance is stored as both
        /// _presenter and _dataPresenter.
        /// </summary>
        public HomePageViewBinder(HomePage currentPage)
        {
            _currentPage = currentPage;
            HomePresenter p = new HomePresenter(this);
            _presenter = p;
            _dataPresenter = p;

            LogoutCommand = new Command(Logout);
            SettingsCommand = new Command(GoToSettingsPage);
            // The flash starts first; its method is async void, so navigation runs at once without
            // waiting for the restore.
            ArrParCommand = new Command(() =>
            {
                changeChkInOpacity();
                GoToArrParPage();
            });
            DirArrCommand = new Command(() =>
            {
                changeDirArrOpacity();
                GoToDirArrPage();
            });
            // The title is read from UserDataOut only here; later session changes do not update it
            // through this class.
            CurrentPage.Title = SessionManager.Instance.UserDataOut;
        }

        public void Refresh()
        {
            this.OnPropertyChanged("SelectedPrinterCode");
            // The chained assignment runs right to left from ArrDirButtonOpacity, and each setter
            // raises its own change, giving five notifications.
            InvButtonOpacity = PickButtonOpacity = RifButtonOpacity = ChekinButtonOpacity = ArrDirButtonOpacity = 1;
        }

        /// <summary>
        /// One command serves as both login and logout: a logged-in user is logged out, anyone else
        /// goes to the login page.
        /// </summary>
        public void Logout()
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                _presenter.Logout();
            }
            else
            {
                _presenter.GoToLoginPage();
            }
        }
        public void GoToArrParPage()
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                _presenter.GoToArrParPage();
            }
            else
            {
                _presenter.GoToLoginPage();
            }
        }
        public void GoToDirArrPage()
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                _presenter.GoToDirArrPage();
            }
            else
            {
                _presenter.GoToLoginPage();
            }
        }

        public void GetPrinter()
        {
            _presenter.ActionGetPrinter();
        }

        public void GoToSettingsPage()
        {
            _presenter.GoToSettingsPage();
        }

        /// <summary>
        /// Dims the button at once; inside Task.Run a continuation is scheduled to set it back to 1
        /// after a 300 ms delay. The delay task itself is not awaited, so the await ends almost
        /// immediately and the restore happens later from that continuation. Example: tap, opacity
        /// 0.3, navigation starts, about 300 ms later opacity 1.
        /// </summary>
        async void changeChkInOpacity()
        {
            ChekinButtonOpacity = 0.3;
            await Task.Run(() =>
            {
                Task.Delay(300).ContinueWith(t =>
                {
                    return ChekinButtonOpacity = 1;
                });
            });
        }

        /// <summary>
        /// Same dim-and-restore sequence as changeChkInOpacity, for the DirArr button.
        /// </summary>
        async void changeDirArrOpacity()
        {
            ArrDirButtonOpacity = 0.3;
            await Task.Run(() =>
            {
                Task.Delay(300).ContinueWith(t =>
                {
                    return ArrDirButtonOpacity = 1;
                });
            });
        }

        /// <summary>
        /// Same sequence for the Inv, Pick and Rif buttons in this and the next two methods.
        /// </summary>
        async void changeInvOpacity()
        {
            InvButtonOpacity = 0.3;
            await Task.Run(() =>
            {
                Task.Delay(300).ContinueWith(t =>
                {
                    return InvButtonOpacity = 1;
                });
            });
        }

        async void changePickOpacity()
        {
            PickButtonOpacity = 0.3;
            await Task.Run(() =>
            {
                Task.Delay(300).ContinueWith(t =>
                {
                    return PickButtonOpacity = 1;
                });
            });
        }

        async void changeRifOpacity()
        {
            RifButtonOpacity = 0.3;
            await Task.Run(() =>
            {
                Task.Delay(300).ContinueWith(t =>
                {
                    return RifButtonOpacity = 1;
                });
            });
        }
    }
}
