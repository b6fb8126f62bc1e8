/*
 * Contracts for login. The input presenter starts a login, with or without biometrics, the
 * interactor performs it and can store secure data from the view model, and the result returns
 * through the output presenter as a UserModel or a LoginException.
 */
using DalraRel;

using System.Threading.Tasks;

namespace LorsaLin
{
    public interface ILoginView
    {
        LoginPage CurrentPage { get; }

        void EnableLogin();
    }

    public interface ILoginOutputActionPresenter
    {
        void ActionLoginEndedWithSuccess(UserModel user);
        void ActionLoginEndedWithError(LoginException exception);
    }

    public interface ILoginInputActionPresenter
    {
        void ActionLoginStarted(bool biometric);
        void ActionGoBack();
    }

    public interface ILoginDataPresenter
    {
        string LoginUserText { get; set; }
        string LoginPasswordText { get; set; }
        string PinText { get; set; }
    }

    public interface ILoginInteractor
    {
        void DoLogin(LoginViewModel loginVM);
        Task SaveSecureData(LoginViewModel viewModel);
    }

    public interface ILoginRouter
    {
        /// <summary>
        /// Router messages return Tasks, so the caller can wait until they are dismissed;
        /// LoginErrorQuestion yields the user's answer as a bool.
        /// </summary>
        Task LoginErrorMessage(LoginException error);
        Task LoginErrorMessage(string message);

        Task UserKeyMessage(string message);

        Task<bool> LoginErrorQuestion(string message);

        void LoginSuccessMessage();

        void GoToHomePage();
        void GoToSettingsPage();

        void GoBack();
    }

    public interface ILoginDataService
    {
        Task<Outcome<LoginModelResponse, LoginException>> DoLogin(LoginViewModel loginAuthModel);
    }
}
