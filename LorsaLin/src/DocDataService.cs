/*
 * Each method reads _docService and returns that service's task as is, without awaiting it.
 * Results, error Outcomes and faulted tasks therefore reach the caller just as the service
 * produced them. An instance is usable only after the injecting constructor has stored a service,
 * since no member checks the field.
 */
using LorsaLin.Services;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaLin
{
    /// <summary>
    /// Facade over IDocDataService. Each member forwards unchanged to the injected service.
    /// </summary>
    public class DocDataService
    {
        /// <summary>
        /// Set once by the injecting constructor and never reassigned here, so every call on one
        /// instance goes to the same service.
        /// </summary>
        private IDocDataService _docService;

        /// <summary>
        /// The parameterless constructor leaves _docService null, so every call on an instance
        /// built this way throws NullReferenceException.
        /// </summary>
        public DocDataService() { }

        /// <summary>
        /// The reference is stored without a null check, so a null docService fails only at the
        /// first forwarded call, not here.
        /// </summary>
        public DocDataService(IDocDataService docService)
        {
            _docService = docService;
        }

        #region GetData
        /// <summary>
        /// Parameters pass through unchanged, so a null idMag reaches the service as null.
        /// </summary>
        public Task<Outcome<ArrivalsModelResponse, DataException>> GetArrivals(int data, int? idMag) => _docService.GetArrivals(data, idMag);
        public Task<Outcome<DirectArrivalsModelResponse, DataException>> GetDirectArrivals(int data, int? idMag) => _docService.GetDirectArrivals(data, idMag);
        public Task<Outcome<DeparturesModelResponse, DataException>> GetDepartures(int data, int? idMag) => _docService.GetDepartures(data, idMag);
        /// <summary>
        /// The three GetTravel overloads look up a trip by trip id, by trip-detail id, or by label.
        /// </summary>
        public Task<Outcome<TravelModelResponse, DataException>> GetTravel(Int64 idViaggio, EN_ARRDEP arrDep, int? idMag) => _docService.GetTravel(idViaggio, arrDep, idMag);
        /// <summary>
        /// Overload resolution picks by parameter list. For example, GetTravel(5, EN_ARRDEP.ARR,
        /// null) binds to the trip-id overload, while GetTravel(5, true, EN_ARRDEP.ARR, null) binds
        /// to this one because of the bool argument.
        /// </summary>
        public Task<Outcome<TravelModelResponse, DataException>> GetTravel(Int64 idDettViaggio, bool onlyDett, EN_ARRDEP arrDep, int? idMag) => _docService.GetTravel(idDettViaggio, onlyDett, arrDep, idMag);
        public Task<Outcome<TravelModelResponse, DataException>> GetTravel(string label, bool onlydett, EN_ARRDEP arrDep, int? idMag) => _docService.GetTravel(label, onlydett, arrDep, idMag);
        public Task<Outcome<LabelInfoModelResponse, DataException>> GetLabelInfo(string label, EN_ARRDEP arrDep, int? idMag) => _docService.GetLabelInfo(label, arrDep, idMag);
        /// <summary>
        /// Unlike the other lookups, this one takes int ids and no arrDep or idMag.
        /// </summary>
        public Task<Outcome<PiatArrivalDetailModelResponse, DataException>> GetPiatArrivalDetail(int dateRif, int idCliente, int idProd, int idPiat) => _docService.GetPiatArrivalDetail(dateRif, idCliente, idProd, idPiat);
        #endregion

        /// <summary>
        /// A null idDettViaggio is forwarded as null. UndoTravelRow below is keyed by
        /// idDettViaggio, not by idDettOrdine.
        /// </summary>
        public Task<Outcome<ConfirmTravelDetailModelResponse, DataException>> ConfirmTravelRow(long idDettOrdine, long? idDettViaggio, EN_ARRDEP arrDep, int? idMag) => _docService.ConfirmTravelRow(idDettOrdine, idDettViaggio, arrDep, idMag);
        public Task<Outcome<UndoTravelDetailModelResponse, DataException>> UndoTravelRow(long idDettViaggio, EN_ARRDEP arrDep, int? idMag) => _docService.UndoTravelRow(idDettViaggio, arrDep, idMag);
        /// <summary>
        /// Both piat-row calls are keyed by idDettOrdine alone and take no arrDep.
        /// </summary>
        public Task<Outcome<ConfirmPiatDetailModelResponse, DataException>> ConfirmPiatRow(long idDettOrdine, int? idMag) => _docService.ConfirmPiatRow(idDettOrdine, idMag);
        public Task<Outcome<UndoPiatDetailModelResponse, DataException>> UndoPiatRow(long idDettOrdine, int? idMag) => _docService.UndoPiatRow(idDettOrdine, idMag);
        public Task<Outcome<ConfirmLabelModelResponse, DataException>> ConfirmLabel(string label, EN_LABEL_TYPE labelType, EN_ARRDEP arrDep, int? idMag) => _docService.ConfirmLabel(label, labelType, arrDep, idMag);
        /// <summary>
        /// labelsToPrint defaults to null and arrDep to ARR. Both are passed on as given.
        /// </summary>
        public Task<Outcome<PrintModelResponse, DataException>> PrintLabels(Int64 idDettOrdine, Int64? idDettViaggio, int magId, List<string> labelsToPrint = null, EN_ARRDEP arrDep = EN_ARRDEP.ARR) => _docService.PrintLabels(idDettOrdine, idDettViaggio, magId, labelsToPrint, arrDep);
    }
}
