/*
 * Contracts for the direct arrivals screen, using the same view, presenter, interactor and router
 * split as arrivals/departures but for arrivals only. Rows are ClienteProdDataHead items, and
 * choosing one passes its reference date with idPiat, idCliente and idProd to the router's detail
 * navigation.
 */
using DalraRel;

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorsaLin
{
    public interface IDirArrView
    {
        DirArrPage CurrentPage { get; }

        void Refresh();
    }

    public interface IDirArrInputActionPresenter
    {
        void ActionGetArrivals(int data);
        void ActionGoBack();
        void GoToSettingsPage();

        /// <summary>
        /// The argument order matches GoToPiatDetail but differs from
        /// IPiatDtlInputActionPresenter.ActionLoadPiatDetail, which takes idPiat last.
        /// </summary>
        void ActionGoToPiatDetail(int dateRif, int idPiat, int idCliente, int idProd);
    }

    public interface IDirArrDataPresenter
    {
        ObservableCollection<ClienteProdDataHead> DirArr { get; set; }
    }

    public interface IDirArrInteractor
    {
        void GetArrivals(int data, int? idMag);
    }

    public interface IDirArrOutputActionPresenter
    {
        void ActionGetArrivalsEndedWithSuccess(List<ClienteProdDataHead> arrivals);
        void ActionGetArrivalsEndedWithError(DataException e);
    }

    public interface IDirArrRouter
    {
        void ShowMessageError(string message);
        void ShowMessage(string message);
        void GoToHomePage();
        void GoToSettingsPage();

        void GoToPiatDetail(int dateRif, int idPiat, int idCliente, int idProd);

        void GoBack();
    }
}
