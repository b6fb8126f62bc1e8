/*
 * Performs the remote login and reports the outcome through the presenter's output callbacks; it
 * also writes credentials to secure storage when asked. DoLogin checks connectivity, awaits the
 * login service, maps its outcome to success or a typed LoginException, and records the IdMag
 * parameter in SessionManager before reporting success.
 */
using System;
using System.Threading.Tasks;
using DalraRel;
using Xamarin.Essentials;

namespace LorsaLin
{
    public class LoginInteractor : ILoginInteractor
    {
        ILoginOutputActionPresenter _presenter;

        public LoginInteractor(ILoginOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// async void, so the caller never waits; any NetworkAccess other than None, Unknown
        /// included, goes on to the remote call.
        /// </summary>
        public async void DoLogin(LoginViewModel loginVM)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.None)
            {
                try
                {
                    var loginOutcome = await RemoteDataManager.Instance.LoginDataService.DoLogin(loginVM);
                    switch (loginOutcome.Event)
                    {
                        // A null element counts as an invalid user with an empty message; Success
                        // false gives invalidUser with the server message, or "Utente non valido"
                        // when that message is blank.
                        case OutcomeEvents.success:
                            if (loginOutcome.Element != null)
                            {
                                if (loginOutcome.Element.Success)
                                {
                                    // The platform the user works on comes with the login parameters.
                                    SessionManager.IdMag = loginOutcome.Element.Parameters != null && loginOutcome.Element.Parameters.TryGetValue("IdMag", out var idMag) ? idMag.ToIntN() : null;
                                    // IdMag is already set when this runs; missing parameters or a
                                    // missing key reset it to null instead of keeping an earlier
                                    // value.
                                    _presenter.ActionLoginEndedWithSuccess(loginOutcome.Element.User);
                                }
                                else
                                {
                                    _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.invalidUser, string.IsNullOrWhiteSpace(loginOutcome.Element.Message)? "Utente non valido" : loginOutcome.Element.Message ));
                                }
                            }
                            else
                            {
                                _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.invalidUser, ""));
                            }
                            break;
                        case OutcomeEvents.error:
                            _presenter.ActionLoginEndedWithError(loginOutcome.Error);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Service exceptions are logged, then reported as a generic LoginException
                    // carrying their message.
                    App.TrackError(ex);
                    _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.generic, ex.Message));
                }
            }
            else
            {
                _presenter.ActionLoginEndedWithError(new LoginException(LoginException.Types.nointernet));
            }
        }

        /// <summary>
        /// Writes each non-null field under the keys the presenter reads back for biometric login;
        /// a null field leaves the earlier stored value in place.
        /// </summary>
        public async Task SaveSecureData(LoginViewModel viewModel)
        {
            if (viewModel.Password != null)
            {
                await SecureStorage.SetAsync("pswd", viewModel.Password);
            }
            if (viewModel.UserName != null)
            {
                await SecureStorage.SetAsync("usrn", viewModel.UserName);
            }
            if (viewModel.Pin != null)
            {
                await SecureStorage.SetAsync("pin", viewModel.Pin);
            }
        }
    }
}
