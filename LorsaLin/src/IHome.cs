/*
 * Contracts for the home screen. The input presenter handles logout and navigation and asks the
 * interactor for the printer, whose PrintersModelResponse or DataException comes back through the
 * output presenter, while the router performs page changes and messages.
 */
using DalraRel;


namespace LorsaLin
{
    public interface IHomeDataPresenter
    {
    }

    public interface IHomeView
    {
        HomePage CurrentPage { get; }

        /// <summary>
        /// Write-only, so the presenter can set the busy state but cannot read it back.
        /// </summary>
        bool IsBusy { set; }

        void Refresh();
    }

    public interface IHomeInputActionPresenter
    {
        void Logout();
        void GoToLoginPage();
        void GoToSettingsPage();
        void GoToArrParPage();
        void GoToDirArrPage();

        void ActionGetPrinter();
    }

    public interface IHomeInteractor
    {
        void GetPrinter();
    }

    public interface IHomeOutputActionPresenter
    {
        void ActionGetPrinterEndedWithSuccess(PrintersModelResponse printerInfo);
        void ActionGetPrinterEndedWithError(DataException e);
    }

    public interface IHomeRouter
    {
        void GoToLoginPage();
        void ShowErrorMessage(string message = null);
        void ShowMessage(string message);

        void GoToArrParPage();
        void GoToPickPage();
        void GoToDirArrPage();

        void GoToSettingsPage();
    }
}
