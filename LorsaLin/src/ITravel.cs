/*
 * Contracts for a travel screen, split into view, data presenter, input and output presenters,
 * interactor and router roles. Each ActionGetTravel overload on the input presenter has a
 * GetTravel counterpart on the interactor, which adds a nullable idMag. A travel can be fetched by
 * idViaggio, by idDettViaggio or by label, and the latter two take an onlyDett flag. The output
 * presenter receives success or DataException callbacks for getting a travel and for confirming a
 * label.
 */
using System.Threading.Tasks;
using DalraRel;

namespace LorsaLin
{
    public interface ITravelView
    {
        TravelPage CurrentPage { get; }

        void Refresh();

        void ReloadTravel();
    }

    public interface ITravelDataPresenter
    {
        TravelViewModel Travel { get; set; }

    }

    public interface ITravelInputActionPresenter
    {
        void ActionGetTravel(long idViaggio, EN_ARRDEP arrDep);
        void ActionGetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep);
        void ActionGetTravel(string label, bool onlyDett, EN_ARRDEP arrDep);
        Task ActionGoToRowConfirmPage(TravelRowViewModel travelRow);
        void ActionGoBack();
        void ActionConfirmLabel(string label, EN_ARRDEP arrDep);

    }

    public interface ITravelOutputActionPresenter
    {
        void ActionGetTravelEndedWithSuccess(TravelModel travel);
        void ActionGetTravelEndedWithError(DataException e);
        /// <summary>
        /// Carries the idDettViaggio together with the total and completed counts after a label is
        /// confirmed.
        /// </summary>
        void ActionConfirmLabelEndedWithSuccess(long idDettViaggio, int tot, int totDone, EN_ARRDEP arrDep);
        void ActionConfirmLabelEndedWithError(DataException e);
    }

    public interface ITravelInteractor
    {
        void GetTravel(long idViaggio, EN_ARRDEP arrDep, int? idMag);
        void GetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep, int? idMag);
        void GetTravel(string label, bool onlyDett, EN_ARRDEP arrDep, int? idMag);
        /// <summary>
        /// Unlike the presenter's ActionConfirmLabel, this takes the current TravelViewModel as an
        /// explicit argument.
        /// </summary>
        void ConfirmLabel(string label, TravelViewModel travel, EN_ARRDEP arrDep);
    }

    public interface ITravelRouter
    {
        void ShowMessageError(string message);
        void GoToHomePage();
        void GoToSettingsPage();
        Task<bool> GoToRowOpePage(TravelRowViewModel travelRow);
        void GoBack();
    }
}
