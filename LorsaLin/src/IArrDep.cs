/*
 * Contracts for the arrivals/departures screen, split into view, input presenter, data presenter,
 * interactor, output presenter and router roles. User actions reach the input presenter, which
 * passes a date and an optional idMag to the interactor. Results come back through the output
 * presenter's success or error callbacks, and navigation and messages go through the router.
 */
using DalraRel;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace LorsaLin
{
    public interface IArrDepView
    {
        ArrDepPage CurrentPage { get; }

        void Refresh();
    }

    public interface IArrDepInputActionPresenter
    {
        void ActionGetArrivals(int data);
        void ActionGetDepartures(int data);
        void ActionGoBack();
        void GoToSettingsPage();

        void ActionGoToTravel(long idViaggio, EN_ARRDEP arrDep);
        void ActionGoToScanOpePage(EN_ARRDEP arrdep);
    }

    public interface IArrDepDataPresenter
    {
        ObservableCollection<TravelHeadModel> ArrDep { get; set; }
    }

    public interface IArrDepInteractor
    {
        void GetArrivals(int data, int? idMag);
        void GetDepartures(int data, int? idMag);
    }

    public interface IArrDepOutputActionPresenter
    {
        void ActionGetArrivalsEndedWithSuccess(List<TravelHeadModel> arrivals);
        void ActionGetDeparturesEndedWithSuccess(List<TravelHeadModel> departures);
        void ActionGetArrivalsEndedWithError(DataException e);
        void ActionGetDeparturesEndedWithError(DataException e);
    }

    public interface IArrDepRouter
    {
        void ShowMessageError(string message);
        void ShowMessage(string message);
        void GoToHomePage();
        void GoToSettingsPage();

        void ActionGoToTravel(long idViaggio, EN_ARRDEP arrDep);
        /// <summary>
        /// Unlike the other navigation calls, this one returns a Task&lt;bool&gt; that the caller
        /// can await.
        /// </summary>
        Task<bool> GoToScanOpePage(EN_ARRDEP arrdep);

        void GoBack();
    }
}
