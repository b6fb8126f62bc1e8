/*
 * Turns login results into alerts on the login view's current page and performs navigation to the
 * home page or back one Shell level.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorsaLin
{
    public class LoginRouter : ILoginRouter
    {
        private ILoginView _view;

        public LoginRouter(ILoginView view)
        {
            _view = view;
        }

        public async Task LoginErrorMessage(string message)
        {
            // The comparison is on the upper-cased text, so "Socket closed" in any letter case
            // becomes "Impossibile connettersi"; a null message skips the replacement and is shown
            // as is.
            if (message?.ToUpper() == "SOCKET CLOSED")
                message = "Impossibile connettersi";
            await _view.CurrentPage.DisplayAlert("ERRORE", message, "OK");
        }

        /// <summary>
        /// Maps each LoginException type to a fixed title and text; types not listed, such as
        /// generic or canceled, get the general error alert.
        /// </summary>
        public async Task LoginErrorMessage(LoginException error)
        {
            switch (error.Type)
            {
                case LoginException.Types.authFailed:
                    await _view.CurrentPage.DisplayAlert("Autenticazione fallita", "Autenticazione fallita. Riprovare.", "Ok");
                    break;
                case LoginException.Types.invalidUser:
                    await _view.CurrentPage.DisplayAlert("Credeziali errate", "Le credenziali inserite sono errate. Riprovare.", "Ok");
                    break;
                case LoginException.Types.nointernet:
                    await _view.CurrentPage.DisplayAlert("Problema di connessione", "La connessione internet non sta funzionando correttamente. Riprovare", "Ok");
                    break;
                case LoginException.Types.invalidEndPoint:
                    await _view.CurrentPage.DisplayAlert("Problema di connessione", "Server RAF non configurato!", "Ok");
                    break;
                default:
                    await _view.CurrentPage.DisplayAlert("Errore generale", "Si è verificato un errore sconosciuto. Riprovare.", "Ok");
                    break;
            }
        }

        public async Task UserKeyMessage(string message)
        {
            await _view.CurrentPage.DisplayAlert("Chiave utente", message, "Ok");
        }

        /// <summary>
        /// Resolves to true when the user taps "Si" and false for "No".
        /// </summary>
        public async Task<bool> LoginErrorQuestion(string message)
        {
            return await _view.CurrentPage.DisplayAlert("Attenzione", message, "Si", "No");
        }

        public void GoToHomePage()
        {
            try
            {
                App.GoHome();
            }
            catch (System.Exception)
            {

            }
        }

        public async void GoToSettingsPage()
        {
        }

        /// <summary>
        /// The alert is not awaited, so this returns while it is still shown.
        /// </summary>
        public void LoginSuccessMessage()
        {
            _view.CurrentPage.DisplayAlert("Successo", "Login effettuato con successo", "Ok");
        }

        /// <summary>
        /// ".." is the Shell route for going back one level in the navigation stack.
        /// </summary>
        public async void GoBack()
        {
            await Shell.Current.GoToAsync("..");
        }
    }
}
