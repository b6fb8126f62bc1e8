/*
 * Defines the JSON payloads for each action. Request classes derive from BaseActionModelRequest
 * and set ACTION_REQ_CODE to one EN_REQ_ACTION value in their constructors. Response classes
 * derive from BaseActionModelResponse, carry Success and Message, and add data specific to the
 * action. Newtonsoft JsonProperty attributes fix the wire names, so renaming a C# property keeps
 * the contract but editing an attribute string changes it. Most responses offer a parameterless
 * constructor plus an (ok, message) constructor that fills the two base fields in one step.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalraRel
{
    /// <summary>
    /// Exposes the action code read-only to code holding the interface; the implementing classes
    /// assign it in their constructors.
    /// </summary>
    public interface IBaseActionModelRequest
    {
        EN_REQ_ACTION ACTION_REQ_CODE { get;  }
    }

    public class PiatArrivalDetailModelResponse : BaseActionModelResponse
    {
        /// <summary>
        /// Serialized under the key piatArrival and left null unless a caller fills it, so
        /// consumers must handle null as well as an empty list.
        /// </summary>
        [JsonProperty("piatArrival")]
        public List<ClienteProdData> PiatRows { get; set; }
        public PiatArrivalDetailModelResponse() : base() { }
        /// <summary>
        /// Sets only Success and Message; PiatRows stays null.
        /// </summary>
        public PiatArrivalDetailModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }

    }

    public class ConfirmTravelDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {

        /// <summary>
        /// Nullable, so a confirmation can carry no travel detail id; IDDettOrdine below is a plain
        /// long and reads 0 when its key is absent from the JSON.
        /// </summary>
        [JsonProperty("idDettViaggio")]
        public long? IDDettViaggio { get; set; }

        [JsonProperty("idDettOrdine")]
        public long IDDettOrdine { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// Not initialized, so unless set it holds EN_ARRDEP.NULL, the member with value 0.
        /// </summary>
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

        [JsonProperty("lblToPrint")]
        public List<string> LblToPrint { get; set; }

        /// <summary>
        /// Defaults to true, so a request deserialized without a printLabels key still asks for
        /// printing.
        /// </summary>
        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;

        public ConfirmTravelDetailModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.CONFIRM_TRAVEL_DETAIL; }


    }

    public class ConfirmTravelDetailModelResponse : BaseActionModelResponse
    {
        
        /// <summary>
        /// Starts at 0, so a reply built only through (ok, message) reports no printed labels.
        /// </summary>
        [JsonProperty("printedLabels")]
        public int PrintedLabels { get; set; } = 0;


        public ConfirmTravelDetailModelResponse() : base() { }
        public ConfirmTravelDetailModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }

    }

    public class UndoTravelDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {

        /// <summary>
        /// Unlike the confirm request, this id is a non-nullable long, so a missing idDettViaggio
        /// key deserializes to 0 rather than null.
        /// </summary>
        [JsonProperty("idDettViaggio")]
        public long IDDettViaggio { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }




        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

        public UndoTravelDetailModelRequest() : base()  { ACTION_REQ_CODE = EN_REQ_ACTION.UNDO_TRAVEL_DETAIL; }
    }

    public class UndoTravelDetailModelResponse : BaseActionModelResponse
    {

        public UndoTravelDetailModelResponse() : base() { }
        public UndoTravelDetailModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }

    }


    public class ConfirmPiatDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        /// <summary>
        /// The JSON key is idDettOrd, not the idDettOrdine used by the travel confirm request; a
        /// client sending the other spelling leaves this at 0.
        /// </summary>
        [JsonProperty("idDettOrd")]
        public long IDDettOrd { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        /// <summary>
        /// As in the travel confirm request, defaults to true when the key is not sent.
        /// </summary>
        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;

        public ConfirmPiatDetailModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.CONFIRM_PIAT_DETAIL; }

    }

    public class ConfirmPiatDetailModelResponse : BaseActionModelResponse
    {
        [JsonProperty("printedLabels")]
        public int PrintedLabels { get; set; } = 0;


        public ConfirmPiatDetailModelResponse() : base() { }
        public ConfirmPiatDetailModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }

    }

    public class UndoPiatDetailModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {
        [JsonProperty("idDettOrd")]
        public long IDDettOrd { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        public UndoPiatDetailModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.UNDO_PIAT_DETAIL; }
    }

    public class UndoPiatDetailModelResponse : BaseActionModelResponse
    {

        public UndoPiatDetailModelResponse() : base() { }
        public UndoPiatDetailModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }

    }

    /// <summary>
    /// Several keys here are PascalCase (IDDettOrdine, IDDettViaggio, ArrDep) while others are
    /// camelCase, so client JSON must match each attribute exactly.
    /// </summary>
    public class PrintModelRequest : BaseActionModelRequest
    {
        [JsonProperty("IDDettOrdine")]
        public long IDDettOrdine { get; set; }

        [JsonProperty("IDDettViaggio")]
        public long? IDDettViaggio { get; set; }

        /// <summary>
        /// Defaults to BCSUP rather than the enum's NULL member.
        /// </summary>
        [JsonProperty("labelsType")]
        public EN_LABEL_TYPE LabelsType { get; set; } = EN_LABEL_TYPE.BCSUP;

        [JsonProperty("labelsToPrint")]
        public List<string> LabelsToPrint { get; set; }

        /// <summary>
        /// A plain int here, whereas the other requests carry a nullable magId; a missing key
        /// yields 0.
        /// </summary>
        [JsonProperty("magId")]
        public int MagId { get; set; }

        /// <summary>
        /// Defaults to ARR, whereas the ArrDep fields of the other requests start at NULL.
        /// </summary>
        [JsonProperty("ArrDep")]
        public EN_ARRDEP ArrDep { get; set; } = EN_ARRDEP.ARR;

        public PrintModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.PRINT; }

    }

    public class SetPrinterModelRequest : BaseActionModelRequest
    {
        [JsonProperty("PrinterCode")]
        public string PrinterCode { get; set; }


        public SetPrinterModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.SETPRINTER; }
        /// <summary>
        /// Sets the same action code as the parameterless constructor and also stores the code, so
        /// both paths build a SETPRINTER request.
        /// </summary>
        public SetPrinterModelRequest(string printerCode) : base()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.SETPRINTER;
            PrinterCode = printerCode;
        }

    }

    public class GetPrinterModelRequest : BaseActionModelRequest
    {
        public GetPrinterModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.GETPRINTER; }
    }

    public class ParameterModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {

        /// <summary>
        /// The C# name differs from the wire name: the value travels as IDUser.
        /// </summary>
        [JsonProperty("IDUser")]
        public int IDParameterUser { get; set; }


        /// <summary>
        /// The only constructor requires the user id, so this request cannot be built without one.
        /// </summary>
        public ParameterModelRequest(int idParameterUser)
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.GETPARAMETER;
            IDParameterUser = idParameterUser;
        }
    }

    public class DevInfoModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {

        [JsonProperty("devInfo")]
        public DevSysInfo DevInfo { get; set; }


        public DevInfoModelRequest()
        {
            ACTION_REQ_CODE = EN_REQ_ACTION.DEVINFO;
        }
    }

    /// <summary>
    /// Has exactly the same fields as ConfirmLabelModelRequest; the two differ only in the action
    /// code they stamp, GETLABELINFO here.
    /// </summary>
    public class LabelInfoModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {

        [JsonProperty("label")]
        public string Label { get; set; }

        /// <summary>
        /// Left unset it is EN_LABEL_TYPE.NULL.
        /// </summary>
        [JsonProperty("labelType")]
        public EN_LABEL_TYPE labelType { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

        [JsonProperty("lblToPrint")]
        public List<string> LblToPrint { get; set; }

        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;

        public LabelInfoModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.GETLABELINFO; }

    }

    public class LabelInfoModelResponse : BaseActionModelResponse
    {

        [JsonProperty("label")]
        public LabelModel Label { get; set; }

        [JsonProperty("clientOrder")]
        public ClienteProdData ClientOrder { get; set; }

        [JsonProperty("viaggio")]
        public TravelModel Viaggio { get; set; }

        /// <summary>
        /// Computed on every read from Viaggio, so it never needs separate updating; true only when
        /// a travel came back.
        /// </summary>
        public bool HasTravel => Viaggio != null;


        public LabelInfoModelResponse() : base() { }
        public LabelInfoModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }

    }

    public class ConfirmLabelModelRequest : BaseActionModelRequest, IBaseActionModelRequest
    {

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("labelType")]
        public EN_LABEL_TYPE labelType { get; set; }

        [JsonProperty("magId")]
        public int? MagId { get; set; }

        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }

        [JsonProperty("lblToPrint")]
        public List<string> LblToPrint { get; set; }

        [JsonProperty("printLabels")]
        public bool PrintLabels { get; set; } = true;

        public ConfirmLabelModelRequest() : base() { ACTION_REQ_CODE = EN_REQ_ACTION.CONFIRM_LABEL; }

    }

    /// <summary>
    /// Same three payload fields as LabelInfoModelResponse but without the HasTravel shortcut, so
    /// callers test Viaggio for null directly.
    /// </summary>
    public class ConfirmLabelModelResponse : BaseActionModelResponse
    {

        [JsonProperty("label")]
        public LabelModel Label { get; set; }

        [JsonProperty("clientOrder")]
        public ClienteProdData ClientOrder { get; set; }

        [JsonProperty("viaggio")]
        public TravelModel Viaggio { get; set; }

        public ConfirmLabelModelResponse() : base() { }
        public ConfirmLabelModelResponse(bool ok, string message = null)
        {
            Success = ok;
            Message = message;
        }

    }

    /// <summary>
    /// Declares no constructors, so in every derived response Success starts false and Message null
    /// until set.
    /// </summary>
    public class BaseActionModelResponse
    {

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class LoginModelResponse : BaseActionModelResponse
    {
        [JsonProperty("user")]
        public UserModel User { get; set; }

        /// <summary>
        /// Values are typed object, so after Newtonsoft deserialization they arrive as primitives
        /// such as long or string, or as JToken objects for nested data; callers convert them, for
        /// example with ToInt or ToStringTrim.
        /// </summary>
        [JsonProperty("parameters")]
        public Dictionary<string, object> Parameters { get; set; }

        public LoginModelResponse() : base() { }
        /// <summary>
        /// loginOk goes straight to Success; User and Parameters stay null.
        /// </summary>
        public LoginModelResponse(bool loginOk, string message = null)
        {
            Success = loginOk;
            Message = message;
        }
    }

    /// <summary>
    /// Has only the parameterless constructor, so Success, Message and PrintedLabels are set
    /// through properties.
    /// </summary>
    public class PrintModelResponse : BaseActionModelResponse
    {
        [JsonProperty("printedLabels")]
        public int PrintedLabels { get; set; }

        public PrintModelResponse() : base() { }
    }

    public class PrintersModelResponse : BaseActionModelResponse
    {
        [JsonProperty("idPrintersList")]
        public List<string> IDPrintersList { get; set; }

        /// <summary>
        /// Both the numeric id and the code of the selected printer are sent, and either may be
        /// null.
        /// </summary>
        [JsonProperty("selectedPrinterId")]
        public int? SelectedPrinterId { get; set; }

        [JsonProperty("selectedPrinterCode")]
        public string SelectedPrinterCode { get; set; }

        /// <summary>
        /// Nullable, so an absent value stays distinct from false.
        /// </summary>
        [JsonProperty("printAllColli")]
        public bool? PrintAllColli { get; set; }

        public PrintersModelResponse() : base() { }
    }

    public class ParameterModelResponse : BaseActionModelResponse
    {

        /// <summary>
        /// Same untyped dictionary shape as LoginModelResponse.Parameters.
        /// </summary>
        [JsonProperty("parameters")]
        public Dictionary<string, object> Parameters { get; set; }

        public ParameterModelResponse() : base() { }
    }

    public class SetPrinterModelResponse : BaseActionModelResponse
    {
        public SetPrinterModelResponse() : base() { }
    }

    public class GetPrinterModelResponse : BaseActionModelResponse
    {

        /// <summary>
        /// Serialized as printerCode, while SetPrinterModelRequest sends its code under
        /// PrinterCode; the keys differ in case.
        /// </summary>
        [JsonProperty("printerCode")]
        public string PrinterCode { get; set; }

        public GetPrinterModelResponse() : base() { }
    }

}
