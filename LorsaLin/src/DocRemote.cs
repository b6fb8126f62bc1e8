/*
 * Wraps the document service behind IDocDataService. Each public method builds a typed request
 * model and stamps it with the session token, user id and username from SessionManager.Instance.
 * It then posts the model through the shared _client to the single DocResource path. A reply
 * counts as success only when its HTTP status is in the success range and also equals
 * DocSuccessCode; the body is then deserialized with Newtonsoft.Json under the Italian culture
 * into the matching response type. Any other status becomes a RemoteException, and every exception
 * raised inside a call is turned by ReturnDataException into a failed Outcome, so callers get an
 * Outcome instead of a thrown exception.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DalraRel;

namespace LorsaLin
{
    /// <summary>
    /// Each method follows the same prepare, send, check status, deserialize steps. They differ
    /// only in which request model they fill and which response type they read, because the HTTP
    /// method and path never change.
    /// </summary>
    public class DocRemote : IDocDataService
    {
        /// <summary>
        /// Shared by every call. PrepareDeviceRequest loads it with method, path and body, and
        /// SendRequest takes no arguments, so the client must hold the prepared request between the
        /// two calls. Keep the two calls paired and in that order.
        /// </summary>
        private Client _client;
        private static readonly string source = "Doc REMOTE";
        /// <summary>
        /// Every method posts to this one path. What tells one operation from another in the
        /// outgoing request is only the request model type and its fields.
        /// </summary>
        private static readonly string DocResource = ClientConstants.Doc.Resource.ResourcePath;
        private static readonly string DocAuthHeaderKey = ClientConstants.Doc.HeaderKey.Authorization;
        /// <summary>
        /// The exact status a successful reply must carry. Any other code, even another 2xx, takes
        /// the RemoteException path; a 204 reply, for example, fails unless this constant equals
        /// 204.
        /// </summary>
        private static readonly int DocSuccessCode = ClientConstants.Doc.Resource.StatusCode.Ok;

        /// <summary>
        /// The client is stored with no null check. A null client makes the first call throw
        /// NullReferenceException inside its try block, and that call then returns a failed
        /// Outcome.
        /// </summary>
        public DocRemote(Client client)
        {
            _client = client;
        }

        #region Arrivals

        /// <summary>
        /// Fetches expected arrivals for the reference date data, optionally narrowed by idMag.
        /// data is sent unchanged as RifDate, and a null idMag goes out as a null MagId.
        /// </summary>
        public async Task<Outcome<ArrivalsModelResponse, DataException>> GetArrivals(int data, int? idMag)
        {
            try
            {
                //recupero dati orario arriv previsti 
                var method = HttpMethod.Post;
                var resource = DocResource;
                var data_request = new ArrivalsModelRequest
                {
                    MagId = idMag,
                    RifDate = data
                };
                // Session values are read from the singleton at call time, so a token changed
                // between two calls is carried by the next request.
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;
                data_request.Username = SessionManager.Instance.Username;

                // Prepares the request on the shared client and sends it right after. Nothing else
                // should touch _client between these two lines.
                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                // Casts the HttpStatusCode enum to its number so it can be compared with
                // DocSuccessCode and handed to RemoteException.
                var statusCode = (int)reqOutCome.StatusCode;

                // Both tests must pass. IsSuccessStatusCode alone would accept any 2xx, but this
                // code requires exactly DocSuccessCode.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    // Reads the whole body into a string before anything is deserialized.
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    // With the Italian culture, string values converted during deserialization
                    // follow Italian formats. A number sent as the string "1,5", for instance,
                    // reads as 1.5 when the target is a decimal.
                    settings.Culture = new CultureInfo("it-IT");
                    // A body that is the JSON literal null deserializes to null, which is still
                    // wrapped as a success. Malformed JSON throws inside the try and ends in the
                    // catch below.
                    return new Outcome<ArrivalsModelResponse, DataException>(JsonConvert.DeserializeObject<ArrivalsModelResponse>(responseContent, settings));
                }

                // Thrown for every status that fails the test above and caught a few lines down.
                // It carries the numeric status and the reason phrase into the failed Outcome.
                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                // Network errors, JSON errors and the RemoteException above all land here. They
                // become a failed Outcome of the response type, so the exception never reaches the
                // caller.
                return e.ReturnDataException<ArrivalsModelResponse>();
            }
        }

        #endregion

        #region Direct Arrivals

        /// <summary>
        /// Same inputs as GetArrivals, with the same MagId and RifDate fields. Only the request
        /// model type and the response type differ.
        /// </summary>
        public async Task<Outcome<DirectArrivalsModelResponse, DataException>> GetDirectArrivals(int data, int? idMag)
        {
            try
            {
                //recupero dati orario arriv Diretti previsti 
                var method = HttpMethod.Post;
                var resource = DocResource;
                var data_request = new DirectArrivalsModelRequest
                {
                    MagId = idMag,
                    RifDate = data
                };
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;
                data_request.Username = SessionManager.Instance.Username;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;

                // The same exact-status rule as the other methods. A success reply not equal to
                // DocSuccessCode is thrown as RemoteException and returned as a failure.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<DirectArrivalsModelResponse, DataException>(JsonConvert.DeserializeObject<DirectArrivalsModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<DirectArrivalsModelResponse>();
            }
        }

        #endregion

        #region Departures

        /// <summary>
        /// Departures counterpart of GetArrivals. data becomes RifDate and idMag becomes MagId, on
        /// the same request path.
        /// </summary>
        public async Task<Outcome<DeparturesModelResponse, DataException>> GetDepartures(int data, int? idMag)
        {
            try
            {
                //recupero dati orario Partenze previste 
                var method = HttpMethod.Post;
                var resource = DocResource;
                var data_request = new DeparturesModelRequest
                {
                    MagId = idMag,
                    RifDate = data
                };
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;
                data_request.Username = SessionManager.Instance.Username;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;

                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<DeparturesModelResponse, DataException>(JsonConvert.DeserializeObject<DeparturesModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<DeparturesModelResponse>();
            }
        }

        #endregion

        #region Travels

        /// <summary>
        /// Looks a travel up by label. Both identifiers are sent as null, and onlyDett becomes
        /// FilterTravelDetail.
        /// </summary>
        public async Task<Outcome<TravelModelResponse, DataException>> GetTravel(string label, bool onlyDett, EN_ARRDEP arrDep, int? idMag)
        {
            return await this.GetTravel(null, null, label, onlyDett, arrDep, idMag);
        }

        /// <summary>
        /// Looks a travel up by its id, with no label and FilterTravelDetail fixed to false. The
        /// bool parameter is what separates this from the detail-id overload: GetTravel(5, arrDep,
        /// mag) calls this one, while GetTravel(5, true, arrDep, mag) calls the next.
        /// </summary>
        public async Task<Outcome<TravelModelResponse, DataException>> GetTravel(long idViaggio, EN_ARRDEP arrDep, int? idMag)
        {
            return await this.GetTravel(idViaggio, null, null, false, arrDep, idMag);
        }

        /// <summary>
        /// Looks a travel up by detail id, with no travel id or label. onlyDett is passed through
        /// as FilterTravelDetail.
        /// </summary>
        public async Task<Outcome<TravelModelResponse, DataException>> GetTravel(long idDettViaggio, bool onlyDett, EN_ARRDEP arrDep, int? idMag)
        {
            return await this.GetTravel(null, idDettViaggio, null, onlyDett, arrDep, idMag);
        }

        /// <summary>
        /// The one place where travel requests are built. Each public overload sets exactly one of
        /// idViaggio, idDettViaggio and label and passes null for the others. Nothing here checks
        /// that a key is set, so a direct call with all three null is sent as built.
        /// </summary>
        private async Task<Outcome<TravelModelResponse, DataException>> GetTravel(long? idViaggio, long? idDettViaggio, string label, bool filterTravelDetail, EN_ARRDEP arrDep, int? idMag)
        {
            try
            {
                //recupero Viaggio ricercando per Label 
                var method = HttpMethod.Post;
                var resource = DocResource;

                // Every argument maps one-to-one onto a request field. Null keys stay null in the
                // model rather than being replaced by defaults.
                var data_request = new TravelModelRequest
                {
                    IDViaggio = idViaggio,
                    IDDettViaggio = idDettViaggio,
                    Label = label,
                    FilterTravelDetail = filterTravelDetail,
                    MagId = idMag,
                    ArrDep = arrDep
                };
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;
                data_request.Username = SessionManager.Instance.Username;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;

                
                  
                // The same exact-status rule as the other methods. A travel reply with another 2xx
                // status ends up as a failed Outcome, not an empty travel.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    // The response type is the same for all three lookup styles, so callers read
                    // label, id and detail-id results the same way.
                    return new Outcome<TravelModelResponse, DataException>(JsonConvert.DeserializeObject<TravelModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<TravelModelResponse>();
            }

        }

        #endregion

        #region Label

        /// <summary>
        /// Requests information about a label for the given direction and idMag. The label is
        /// passed unchanged, whether null, empty or padded, and is not validated before sending.
        /// </summary>
        public async Task<Outcome<LabelInfoModelResponse, DataException>> GetLabelInfo(string label, EN_ARRDEP arrDep, int? idMag)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = DocResource;

                var data_request = new LabelInfoModelRequest
                {
                    Label = label,
                    MagId = idMag,
                    ArrDep = arrDep
                };
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;
                data_request.Username = SessionManager.Instance.Username;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;


                // The label reply is deserialized only on the exact success code. Any other code
                // returns through the catch as a failure.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<LabelInfoModelResponse, DataException>(JsonConvert.DeserializeObject<LabelInfoModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<LabelInfoModelResponse>();
            }
        }

        #endregion

        #region PIAT

        /// <summary>
        /// Unlike the other reads, this sends no MagId and no ArrDep. The four ints go out as
        /// IDCliente, IDProd, IDPiat and RifDate. In the signature idProd comes before idPiat, so
        /// callers must keep that order, because all four are plain ints and a swap would not be
        /// caught at compile time.
        /// </summary>
        public async Task<Outcome<PiatArrivalDetailModelResponse, DataException>> GetPiatArrivalDetail(int dateRif, int idCliente, int idProd, int idPiat)
        {
            try
            {
                //recupero dati dettagli della piattaforma 
                var method = HttpMethod.Post;
                var resource = DocResource;

                // Property names are spelled as the request model declares them. Renaming here
                // means matching the model's fields.
                var data_request = new PiatArrivalDetailModelRequest
                {
                    IDCliente = idCliente,
                    IDPiat = idPiat,
                    IDProd = idProd,
                    RifDate = dateRif
                };
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;
                data_request.Username = SessionManager.Instance.Username;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;

                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");
                    return new Outcome<PiatArrivalDetailModelResponse, DataException>(JsonConvert.DeserializeObject<PiatArrivalDetailModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<PiatArrivalDetailModelResponse>();
            }
        }

        #endregion

        #region Travel Confirm

        /// <summary>
        /// Confirms one row of a travel. The order-detail id is required, while the travel-detail
        /// id may be null and is then sent as a null IDDettViaggio.
        /// </summary>
        public async Task<Outcome<ConfirmTravelDetailModelResponse, DataException>> ConfirmTravelRow(long idDettOrdine, long? idDettViaggio, EN_ARRDEP arrDep, int? idMag)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = DocResource;

                var data_request = new ConfirmTravelDetailModelRequest
                {
                    IDDettViaggio = idDettViaggio,
                    IDDettOrdine = idDettOrdine,
                    MagId = idMag,
                    ArrDep = arrDep
                };
                // The session fields are assigned in a different order than in the read methods.
                // They are plain property sets, so the order has no effect.
                data_request.Username = SessionManager.Instance.Username;
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;



                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<ConfirmTravelDetailModelResponse, DataException>(JsonConvert.DeserializeObject<ConfirmTravelDetailModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<ConfirmTravelDetailModelResponse>();
            }
        }

        /// <summary>
        /// Reverses a travel row confirmation using only the travel-detail id, which is required
        /// here, plus direction and idMag. Unlike ConfirmTravelRow, it sends no order-detail id.
        /// </summary>
        public async Task<Outcome<UndoTravelDetailModelResponse, DataException>> UndoTravelRow(long idDettViaggio, EN_ARRDEP arrDep, int? idMag)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = DocResource;

                var data_request = new UndoTravelDetailModelRequest
                {
                    IDDettViaggio = idDettViaggio,
                    MagId = idMag,
                    ArrDep = arrDep
                };
                data_request.Username = SessionManager.Instance.Username;
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;



                // Success again means exactly DocSuccessCode. The undo result is read from the
                // body only then.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<UndoTravelDetailModelResponse, DataException>(JsonConvert.DeserializeObject<UndoTravelDetailModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {                
                return e.ReturnDataException<UndoTravelDetailModelResponse>();
            }
        }

        #endregion

        #region Piat Confirm

        //Conferma RicevErrata / RestituzioneErrata
        public async Task<Outcome<ConfirmPiatDetailModelResponse, DataException>> ConfirmPiatRow(long idDettOrdine, int? idMag)
        {
            // The request carries only the order-detail id, in the field IDDettOrd, and MagId. No
            // direction is sent, unlike the travel confirmation.
            try
            {
                var method = HttpMethod.Post;
                var resource = DocResource;

                var data_request = new ConfirmPiatDetailModelRequest
                {
                    IDDettOrd = idDettOrdine,
                    MagId = idMag
                };
                data_request.Username = SessionManager.Instance.Username;
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;



                // Follows the same success test as every other method. Only the response type
                // differs.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<ConfirmPiatDetailModelResponse, DataException>(JsonConvert.DeserializeObject<ConfirmPiatDetailModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<ConfirmPiatDetailModelResponse>();
            }
        }


        //Annullla Conferma RicevErrata / RestituzioneErrata
        public async Task<Outcome<UndoPiatDetailModelResponse, DataException>> UndoPiatRow(long idDettOrdine, int? idMag)
        {
            // Mirrors ConfirmPiatRow with the same two fields, using the undo request model and
            // response type.
            try
            {
                var method = HttpMethod.Post;
                var resource = DocResource;

                var data_request = new UndoPiatDetailModelRequest
                {
                    IDDettOrd = idDettOrdine,
                    MagId = idMag
                };
                data_request.Username = SessionManager.Instance.Username;
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;

                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;



                // Any other status becomes a failed Outcome of UndoPiatDetailModelResponse.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<UndoPiatDetailModelResponse, DataException>(JsonConvert.DeserializeObject<UndoPiatDetailModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<UndoPiatDetailModelResponse>();
            }
        }

        #endregion


        #region Label Confirm

        /// <summary>
        /// Confirms a label of the given type for a direction and idMag. The label is sent
        /// unchanged.
        /// </summary>
        public async Task<Outcome<ConfirmLabelModelResponse, DataException>> ConfirmLabel(string label, EN_LABEL_TYPE labelType, EN_ARRDEP arrDep, int? idMag)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = DocResource;

                // The request model exposes the type as a lowercase labelType property, so
                // renaming it on the model side must be matched here.
                var data_request = new ConfirmLabelModelRequest
                {
                    Label = label,
                    labelType = labelType,
                    MagId = idMag,
                    ArrDep = arrDep
                };

                data_request.Username = SessionManager.Instance.Username;
                data_request.Token = SessionManager.Instance.Token;
                data_request.IdUser = SessionManager.Instance.UserId;


                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;



                // Same exact-status gate. The confirmation result is deserialized only when it
                // passes.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<ConfirmLabelModelResponse, DataException>(JsonConvert.DeserializeObject<ConfirmLabelModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                return e.ReturnDataException<ConfirmLabelModelResponse>();
            }
        }

        #endregion

        #region Printer

        /// <summary>
        /// Requests printing for an order detail. Unlike most methods, magId here is a plain int
        /// and cannot be null. labelsToPrint defaults to null and is sent as null when left out,
        /// and arrDep defaults to EN_ARRDEP.DEP when omitted.
        /// </summary>
        public async Task<Outcome<PrintModelResponse, DataException>> PrintLabels(long idDettOrdine, long? idDettViaggio, int magId, System.Collections.Generic.List<string> labelsToPrint = null, EN_ARRDEP arrDep = EN_ARRDEP.DEP)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = DocResource;

                // Unlike the other methods, the session values are set in the object initializer.
                // They are read at the moment the model is built.
                var data_request = new PrintModelRequest
                {
                    Username = SessionManager.Instance.Username,
                    IDDettViaggio = idDettViaggio,
                    IDDettOrdine = idDettOrdine,
                    LabelsToPrint = labelsToPrint,
                    Token = SessionManager.Instance.Token,
                    IdUser = SessionManager.Instance.UserId,
                    ArrDep = arrDep,
                    MagId = magId
                };

                
                _client.PrepareDeviceRequest(method, resource, data_request);
                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;

                // The print reply is read only on the exact success code. Otherwise the catch
                // below returns a failure.
                if (reqOutCome.IsSuccessStatusCode && statusCode == DocSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();
                    _client.Dispose();
                    var settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Culture = new CultureInfo("it-IT");

                    return new Outcome<PrintModelResponse, DataException>(JsonConvert.DeserializeObject<PrintModelResponse>(responseContent, settings));
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (Exception e)
            {
                // Any failure while printing, whether network, status or JSON, reaches the caller
                // as a failed Outcome of PrintModelResponse.
                return e.ReturnDataException<PrintModelResponse>();
            }
        }

        #endregion
    }
}
