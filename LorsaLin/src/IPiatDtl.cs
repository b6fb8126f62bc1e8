/*
 * Contracts for the detail screen of one idPiat. The interactor loads its rows and confirms
 * scanned labels against them, and the output presenter receives either the rows or the confirmed
 * idDettOrdine with its tot and totDone counts. The data presenter shows the rows grouped under
 * string keys.
 */
using DalraRel;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace LorsaLin
{
    public interface IPiatDtlView
    {
        PiatDtlPage CurrentPage { get; }

        void Refresh();
    }

    public interface IPiatDtlInputActionPresenter
    {
        void ActionGoBack();
        void GoToSettingsPage();

        /// <summary>
        /// Parameters run dateRif, idCliente, idProd, idPiat, unlike the direct arrivals
        /// navigation, where idPiat comes second.
        /// </summary>
        void ActionLoadPiatDetail(int dateRif, int idCliente, int idProd, int idPiat);
        void ActionGoToRowConfirmPage(CliPiatRowModel row);

        void ActionConfirmLabel(string label);
    }

    public interface IPiatDtlDataPresenter
    {
        ObservableCollection<Grouping<string, CliPiatRowModel>> PiatDtl { get; set; }
    }

    public interface IPiatDtlInteractor
    {
        void LoadPiatDetail(int dateRif, int idCliente, int idProd, int idPiat);
        void ConfirmLabel(string label, List<ClienteProdData> PiatDtlRows);
    }

    public interface IPiatDtlOutputActionPresenter
    {
        void ActionLoadPiatDetailEndedWithSuccess(List<ClienteProdData> rows);
        void ActionLoadPiatDetailEndedWithError(DataException e);

        void ActionConfirmLabelEndedWithSuccess(long idDettOrdine, int tot, int totDone);
        void ActionConfirmLabelEndedWithError(DataException e);
    }

    public interface IPiatDtlRouter
    {
        void ShowMessageError(string message);
        void ShowMessage(string message);
        void GoToHomePage();
        void GoToSettingsPage();

        /// <summary>
        /// Returns a Task&lt;bool&gt; so the caller can await the outcome of the confirm page.
        /// </summary>
        Task<bool> GoToRowConfirmPage(CliPiatRowModel row);
        void GoBack();
    }
}
