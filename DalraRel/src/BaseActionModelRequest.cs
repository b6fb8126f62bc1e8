/*
 * Defines the JSON request and response shapes exchanged per action. Every request derives from
 * BaseActionModelRequest, which carries the token, user id and username. Each request's
 * parameterless constructor stamps ACTION_REQ_CODE with its own action, so a caller only fills in
 * the payload fields. Responses derive from BaseActionModelResponse and add one list or object
 * payload, and their (ok, message) constructors set the inherited Success and Message in one step.
 * Wire names come from the JsonProperty attributes, so renaming a C# property leaves the JSON
 * unchanged, but editing an attribute string changes it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraRel
{
    public class BaseActionModelRequest
    {
        [JsonProperty("token")]
        public string Token { get; set; }
        /// <summary>
        /// NullValueHandling.Ignore drops idUser from the serialized JSON when it is null, whereas
        /// token and username are written out as null.
        /// </summary>
        [JsonProperty("idUser", NullValueHandling = NullValueHandling.Ignore)]
        public string IdUser { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft serializes it under its C# name
        /// ACTION_REQ_CODE; each subclass constructor assigns it.
        /// </summary>
        public EN_REQ_ACTION ACTION_REQ_CODE { get; set; }
    }

    public class LoginModelRequest: BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("pin")]
        public string Pin { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("device_id")]
        public string DeviceID { get; set; }
        [JsonProperty("device_info")]
        public string DeviceInfo { get; set; }
        public LoginModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.LOGIN;
        }
    }

    public class ArrivalsModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }
        /// <summary>
        /// Nullable, so an unset MagId goes out as null rather than 0, while RifDate is a plain int
        /// and defaults to 0.
        /// </summary>
        [JsonProperty("magId")]
        public int? MagId { get; set; }
        public ArrivalsModelRequest() {
            ACTION_REQ_CODE = EN_REQ_ACTION.ARRIVALS;
        }
    }

    public class ArrivalsModelResponse : BaseActionModelResponse
    {
        [JsonProperty("arrivals")]
        public List<TravelHeadModel> Arrivals { get; set; }
        /// <summary>
        /// Leaves Arrivals null; this public parameterless constructor is the one Newtonsoft picks
        /// when deserializing.
        /// </summary>
        public ArrivalsModelResponse() { }
        /// <summary>
        /// Builds a response without payload: Arrivals stays null and only Success and the optional
        /// Message are set.
        /// </summary>
        public ArrivalsModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }
    }

    public class DirectArrivalsModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }
        [JsonProperty("magId")]
        public int? MagId { get; set; }
        public DirectArrivalsModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.DIRARRIVALS;
        }
    }

    /// <summary>
    /// Follows the same pattern as ArrivalsModelResponse under the same arrivals key, but the list
    /// holds ClienteProdDataHead entries.
    /// </summary>
    public class DirectArrivalsModelResponse : BaseActionModelResponse
    {
        [JsonProperty("arrivals")]
        public List<ClienteProdDataHead> Arrivals { get; set; }
        public DirectArrivalsModelResponse() { }
        public DirectArrivalsModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }
    }

    public class DeparturesModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }
        [JsonProperty("magId")]
        public int? MagId { get; set; }
        public DeparturesModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.DEPARTURES;
        }
    }

    public class DeparturesModelResponse : BaseActionModelResponse
    {
        [JsonProperty("departures")]
        public List<TravelHeadModel> Departures { get; set; }
        public DeparturesModelResponse() { }
        public DeparturesModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }
    }

    /// <summary>
    /// IDViaggio and IDDettViaggio are nullable, so a request can leave either one unset, while
    /// Label, FilterTravelDetail, MagId and ArrDep are sent alongside them.
    /// </summary>
    public class TravelModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("idViaggio")]
        public long? IDViaggio { get; set; }
        [JsonProperty("idDettViaggio")]
        public long? IDDettViaggio { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("filterTravelDetail")]
        public bool FilterTravelDetail { get; set; }
        [JsonProperty("magId")]
        public int? MagId { get; set; }
        /// <summary>
        /// Not nullable, so when it is left unset it is sent as the enum's default value.
        /// </summary>
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }
        public TravelModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.TRAVEL;
        }
    }

    public class TravelModelResponse : BaseActionModelResponse
    {
        [JsonProperty("viaggio")]
        public TravelModel Viaggio { get; set; }
        public TravelModelResponse() { }
        public TravelModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }
    }

    public class PiatArrivalDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("date")]
        public int RifDate { get; set; }
        [JsonProperty("idPiat")]
        public int IDPiat { get; set; }
        [JsonProperty("idCliente")]
        public int IDCliente { get; set; }
        [JsonProperty("idProd")]
        public int IDProd { get; set; }
        /// <summary>
        /// Both constructors stamp DIRARRIVAL_DETAIL. The four-argument one takes idPiat before
        /// idCliente, so callers must keep that order; swapping the two ints would not be caught by
        /// the compiler.
        /// </summary>
        public PiatArrivalDetailModelRequest() {
            ACTION_REQ_CODE = EN_REQ_ACTION.DIRARRIVAL_DETAIL;
        }
        public PiatArrivalDetailModelRequest(int rifDate, int idPiat, int idCliente, int idProd)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.DIRARRIVAL_DETAIL;
            RifDate = rifDate;
            IDCliente = idCliente;
            IDPiat = idPiat;
            IDProd = idProd;
        }
    }
}
