/*
 * Data-access contract for the document operations the screens use: fetching arrivals, direct
 * arrivals, departures, travels, label info and detail rows, confirming or undoing rows and
 * labels, and printing. Each call is async and returns an Outcome carrying either the response
 * model or a DataException, so callers branch on the outcome instead of catching.
 */
using DalraRel;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaLin
{
    public interface IDocDataService
    {
        Task<Outcome<ArrivalsModelResponse, DataException>> GetArrivals(int data, int? idMag);
        Task<Outcome<DirectArrivalsModelResponse, DataException>> GetDirectArrivals(int data, int? idMag);
        Task<Outcome<DeparturesModelResponse, DataException>> GetDepartures(int data, int? idMag);

        /// <summary>
        /// The overloads select a travel by travel id, by detail id or by label text; onlyDett
        /// appears only on the last two.
        /// </summary>
        Task<Outcome<TravelModelResponse, DataException>> GetTravel(long idViaggio, EN_ARRDEP arrDep, int? idMag);
        Task<Outcome<TravelModelResponse, DataException>> GetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep, int? idMag);
        Task<Outcome<TravelModelResponse, DataException>> GetTravel(string label, bool onlyDett, EN_ARRDEP arrDep, int? idMag);

        Task<Outcome<LabelInfoModelResponse, DataException>> GetLabelInfo(string label, EN_ARRDEP arrDep, int? idMag);

        Task<Outcome<PiatArrivalDetailModelResponse, DataException>> GetPiatArrivalDetail(int dateRif, int idCliente, int idProd, int idPiat);
        /// <summary>
        /// idDettViaggio is nullable here but required by UndoTravelRow.
        /// </summary>
        Task<Outcome<ConfirmTravelDetailModelResponse, DataException>> ConfirmTravelRow(long idDettOrdine, long? idDettViaggio, EN_ARRDEP arrDep, int? idMag);
        Task<Outcome<UndoTravelDetailModelResponse, DataException>> UndoTravelRow(long idDettViaggio, EN_ARRDEP arrDep, int? idMag);

        Task<Outcome<ConfirmPiatDetailModelResponse, DataException>> ConfirmPiatRow(long idDettOrdine, int? idMag);
        Task<Outcome<UndoPiatDetailModelResponse, DataException>> UndoPiatRow(long idDettOrdine, int? idMag);

        Task<Outcome<ConfirmLabelModelResponse, DataException>> ConfirmLabel(string label, EN_LABEL_TYPE labelType, EN_ARRDEP arrDep, int? idMag);

        /// <summary>
        /// A null labelsToPrint is the default; arrDep defaults to ARR when it is omitted.
        /// </summary>
        Task<Outcome<PrintModelResponse, DataException>> PrintLabels(long idDettOrdine, long? idDettViaggio, int magId, List<string> labelsToPrint = null, EN_ARRDEP arrDep = EN_ARRDEP.ARR);
    }

}
