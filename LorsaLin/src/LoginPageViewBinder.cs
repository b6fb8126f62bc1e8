/*
 * Binds the login page to a LoginPresenter. User, password and PIN are bindable properties with no
 * backing fields: they read and write straight through to the presenter. Commands expose login,
 * back and settings. Each login path first sets LoginEnabled to false and then hands off to the
 * presenter. Refresh and EnableLogin turn it back on. Biometric login fills the three fields from
 * SecureStorage before starting.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaLin
{
    public class LoginPageViewBinder : BaseViewModel, ILoginView
    {
        private LoginPage _currentPage;
        private ILoginDataPresenter _dataPresenter;
        private ILoginInputActionPresenter _presenter;

        private bool _LoginEnabled;

        public ICommand LoginCommand { get; private set; }
        public ICommand BackCommand { get; private set; }
        public ICommand SettingsCommand { get; private set; }
        public LoginPageViewBinder(LoginPage currentPage)
        {
            _currentPage = currentPage;
            // One object fills both presenter fields, so values stored through _dataPresenter and
            // actions sent through _presenter reach the same instance.
            var presenter = new LoginPresenter(this);
            _presenter = presenter;
            _dataPresenter = presenter;
            LoginCommand = new Command(() => ExecuteLogin());
            BackCommand = new Command(() => GoBack());
            // Navigates through Shell by the route name "SettingsPage", not through the presenter.
            SettingsCommand = new Command(async () => await Shell.Current.GoToAsync("SettingsPage"));
            ExecuteLoadLastLoginData();
        }

        public LoginPage CurrentPage
        {
            get => _currentPage;
        }
        public bool LoginEnabled { 
            get => _LoginEnabled; 
            set
            {
                _LoginEnabled = value;
                // Raises the change by its literal name, so the string must stay in step with the
                // property name.
                OnPropertyChanged("LoginEnabled");
            }
        }

        public void Refresh()
        {
            LoginEnabled = true;
        }
        public string LoginUser
        {
            // The value lives only in the data presenter; the binder keeps no copy.
            get => _dataPresenter.LoginUserText;
            set
            {
                _dataPresenter.LoginUserText = value;
                OnPropertyChanged("LoginUser");
            }
        }

        public string LoginPassword
        {
            get => _dataPresenter.LoginPasswordText;
            set
            {
                _dataPresenter.LoginPasswordText = value;
                OnPropertyChanged("LoginPassword");
            }
        }
        public string LoginPin
        {
            get => _dataPresenter.PinText;
            set
            {
                _dataPresenter.PinText = value;
                OnPropertyChanged("LoginPin");
            }
        }
        public void ExecuteLogin()
        {
            LoginEnabled = false;
            // The false argument marks a typed login; ExecuteBiometricLogin passes true.
            _presenter.ActionLoginStarted(false);
        }
        public async void ExecuteBiometricLogin()
        {
            // Each read is awaited in turn and goes through the property setters. All three values
            // are in the presenter before ActionLoginStarted(true) runs.
            LoginPin = await SecureStorage.GetAsync("pin");
            LoginUser = await SecureStorage.GetAsync("usrn");
            LoginPassword = await SecureStorage.GetAsync("pswd");
            LoginEnabled = false;
            _presenter.ActionLoginStarted(true);
        }
        public void EnableLogin()
        {
            LoginEnabled = true;
            // Besides re-enabling login, moves keyboard focus to the page's PIN entry.
            CurrentPage.FocusPinEntry();
        }
        public void GoBack()
        {
            _presenter.ActionGoBack();
        }
        public async void ExecuteLoadLastLoginData()
        {
            await SecureStorage.GetAsync("usrn");

            await SecureStorage.GetAsync("pswd");

            await SecureStorage.GetAsync("pin");
        }

    }
}
