/*
 * Drives the login page: the three text properties fill one LoginViewModel, a LoginInteractor
 * created with this presenter as its callback target runs the login, and the outcome either saves
 * session and credentials and routes home or shows an error and re-enables login.
 */
using DalraRel;
using System;
using Xamarin.Essentials;

namespace LorsaLin
{
    public class LoginPresenter : ILoginDataPresenter, ILoginInputActionPresenter, ILoginOutputActionPresenter
    {
        private ILoginView _view;
        private ILoginRouter _router;

        private LoginViewModel _viewModel;
        public ILoginInteractor Interactor;

        public LoginPresenter(ILoginView view)
        {
            _view = view;
            _router = new LoginRouter(_view);
            _viewModel = new LoginViewModel();
            Interactor = new LoginInteractor(this);
        }

        /// <summary>
        /// With biometric, the typed values are replaced by those SaveSecureData stored after an
        /// earlier successful login. DoLogin is not awaited; an outcome callback clears the busy
        /// flag.
        /// </summary>
        public async void ActionLoginStarted(bool biometric)
        {
            _view.CurrentPage.IsBusy = true;

            if(biometric)
            {
                _viewModel.Password = await SecureStorage.GetAsync("pswd");
                _viewModel.UserName = await SecureStorage.GetAsync("usrn");
                _viewModel.Pin = await SecureStorage.GetAsync("pin");
            }

            Interactor?.DoLogin(_viewModel);
        }

        /// <summary>
        /// Steps run in order: saved session looked up, busy cleared, session saved, credentials
        /// stored, home opened. Any exception, a null user included, shows "Errore login" and
        /// re-enables login.
        /// </summary>
        public async void ActionLoginEndedWithSuccess(UserModel user)
        {
            try
            {
                SessionManager.Instance.GetSavedSession(user.IdUser);
                _view.CurrentPage.IsBusy = false;
                SessionManager.Instance.SaveSession(user);
                await Interactor.SaveSecureData(_viewModel);
                _router.GoToHomePage();

            }
            catch (Exception ex)
            {
                _view.CurrentPage.IsBusy = false;
                App.TrackError(ex);
                await _router.LoginErrorMessage("Errore login");
                _view.EnableLogin();
            }
        }

        public void ActionLoginEndedWithError(LoginException exception)
        {
            _view.CurrentPage.IsBusy = false;
            // A canceled login clears busy and re-enables login with no alert.
            if (exception.Type != LoginException.Types.canceled)
            {
                _router.LoginErrorMessage(exception.Message);
            }
            _view.EnableLogin();
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public string PinText
        {
            get
            {
                return _viewModel.Pin;
            }
            set
            {
                // Empty input becomes null, which SaveSecureData skips: clearing the PIN to ""
                // keeps the previously stored PIN.
                _viewModel.Pin = !String.IsNullOrEmpty(value) ? value : null;
            }
        }

        public string LoginUserText
        {
            get
            {
                return _viewModel.UserName;
            }
            set
            {
                _viewModel.UserName = !String.IsNullOrEmpty(value) ? value : null;
            }
        }

        public string LoginPasswordText
        {
            get
            {
                return _viewModel.Password;
            }
            set
            {
                _viewModel.Password = !String.IsNullOrEmpty(value) ? value : null;
            }
        }
    }
}
