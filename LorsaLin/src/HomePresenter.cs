/*
 * Coordinates the home screen. It takes user actions from the view and sends navigation to a
 * HomeRouter and the printer lookup to a HomeInteractor. The interactor calls back into this same
 * object with the result. A printer result is stored in the session before the view refreshes,
 * while an error is only tracked.
 */
using System;
using Xamarin.Forms;

namespace LorsaLin
{
    public class HomePresenter : IHomeDataPresenter, IHomeInputActionPresenter, IHomeOutputActionPresenter
    {
        private IHomeView _view;
        private IHomeRouter _router;
        private IHomeInteractor Interactor;
        private HomeViewModel _viewModel;

        public HomePresenter(IHomeView view)
        {
            _view = view;
            _router = new HomeRouter(_view);
            Interactor = new HomeInteractor(this);
            _viewModel = new HomeViewModel();
        }

        /// <summary>
        /// Navigates only when the user taps "Sì" in the alert; cancelling leaves the session as it
        /// is.
        /// </summary>
        public async void Logout()
        {
            if (await _view.CurrentPage.DisplayAlert("Logout", "Sei sicuro di voler effettuare il logout?", "Sì", "Annulla"))
            {
                // The router's GoToLoginPage runs App.Logout.
                _router.GoToLoginPage();
            }
        }

        public void GoToLoginPage()
        {
            _router.GoToLoginPage();
        }

        public void GoToSettingsPage()
        {
            _router.GoToSettingsPage();
        }

        public void GoToArrParPage()
        {
            _router.GoToArrParPage();
        }

        public void GoToDirArrPage()
        {
            _router.GoToDirArrPage();
        }

        public void ActionGetPrinter()
        {
            Interactor.GetPrinter();
        }

        public void ActionGetPrinterEndedWithSuccess(DalraRel.PrintersModelResponse printerInfo)
        {
            // A null result skips the session update but still refreshes the view.
            if (printerInfo != null)
            {
                SessionManager.Instance.SetDefaultUserPrinter(printerInfo.SelectedPrinterCode, printerInfo.SelectedPrinterId);
                SessionManager.Instance.PrintAllColli = printerInfo.PrintAllColli;
            }

            _view.Refresh();
        }

        /// <summary>
        /// The view is not refreshed on error, so it keeps showing what it had.
        /// </summary>
        public void ActionGetPrinterEndedWithError(DataException e)
        {
            App.TrackError(e);
        }
    }
}
