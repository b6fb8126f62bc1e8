/*
 * Turns Home navigation requests into Shell route pushes, alert dialogs on the view's current
 * page, or an application logout; the pick and settings targets do nothing.
 */
using Xamarin.Forms;

namespace LorsaLin
{
    public class HomeRouter : IHomeRouter
    {
        private IHomeView _view;

        /// <summary>
        /// The view is kept so that alerts appear on whichever page it currently reports.
        /// </summary>
        public HomeRouter(IHomeView view)
        {
            _view = view;
        }

        public void ShowErrorMessage(string message = null)
        {
            // A null message falls back to a generic retry text.
            _view.CurrentPage.DisplayAlert("Errore", message == null ? "Errore. Riprovare." : message, "Ok");
        }

        public void ShowMessage(string message)
        {
            // An empty title shows the message alone, without the error heading.
            _view.CurrentPage.DisplayAlert("", message, "Ok");
        }

        public void GoToArrParPage()
        {
            // Pushes the registered page on top of Home.
            Shell.Current.GoToAsync("/ArrDepPage");
        }

        public void GoToDirArrPage()
        {
            Shell.Current.GoToAsync("/DirArrPage");
        }

        public void GoToPickPage()
        {
        }

        public void GoToLoginPage()
        {
            App.Logout();
        }

        public void GoToSettingsPage()
        {
        }
    }
}
