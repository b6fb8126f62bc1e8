/*
 * Implements the utility calls against a remote HTTP service. Each method checks its
 * preconditions, builds a request body carrying the session's user id, username and token,
 * prepares and sends it through the shared Client, and turns the reply into an Outcome. A reply
 * counts as success only when it has a success status that also equals the configured OK code;
 * anything else is thrown as RemoteException. Exceptions raised inside each request are caught and
 * returned as a failed Outcome holding a DataException. All four calls post to the same resource
 * path and differ only in their request bodies.
 */
using Xamarin.Essentials;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace LorsaLin
{
    using DalraRel;
    using LorsaLin.Services;

    public class UtlRemote : IUtlDataService
    {
        const string source = "UTL REMOTE";
        /// <summary>
        /// Read from ClientConstants once, when the type is first used, and shared by every call
        /// here.
        /// </summary>
        static readonly string UtlResource = ClientConstants.Doc.Resource.ResourcePath;
        static readonly string UtlAuthHeaderKey = ClientConstants.Doc.HeaderKey.Authorization;

        /// <summary>
        /// Success needs this exact code, not just any 2xx status, so a 2xx reply with a different
        /// code still ends as a RemoteException.
        /// </summary>
        static readonly int UtlSuccessCode = ClientConstants.Doc.Resource.StatusCode.Ok;

        /// <summary>
        /// SendRequest takes no arguments, so it relies on the PrepareDeviceRequest call made just
        /// before it on this same client.
        /// </summary>
        private Client _client;

        public UtlRemote(Client client)
        {
            _client = client;
        }

        #region Printer
        public async Task<Outcome<PrintersModelResponse, DataException>> SetPrinter(string printerCode)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = UtlRemote.UtlResource;

                // Without a logged-in session, no request is sent and the outcome carries an
                // invalidUser error.
                if (!SessionManager.Instance.IsUserLogged) return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.invalidUser));

                // Session credentials are copied when the call is made; printerCode goes to the
                // request constructor.
                var requestBody = new SetPrinterModelRequest(printerCode)
                {
                    IdUser = SessionManager.Instance.UserId,
                    Username = SessionManager.Instance.Username,
                    Token = SessionManager.Instance.Token
                };

                _client.PrepareDeviceRequest(method, resource, requestBody);
                var httpResponse = await _client.SendRequest();

                var statusCode = (int)httpResponse.StatusCode;

                if (httpResponse.IsSuccessStatusCode && statusCode == UtlRemote.UtlSuccessCode)
                {
                    var resultJson = await httpResponse.Content.ReadAsStringAsync();

                    // Deserialization runs with the it-IT culture, which Newtonsoft applies where
                    // it converts text to values; SendDevInfo and GetParameter parse with default
                    // settings instead.
                    var serializerSettings = new JsonSerializerSettings { Culture = new CultureInfo("it-IT") };
                    return new Outcome<PrintersModelResponse, DataException>(JsonConvert.DeserializeObject<PrintersModelResponse>(resultJson, serializerSettings));
                }
                else
                {
                    // Thrown inside the try so the RemoteException catch below converts it with
                    // DataException.FromRemoteException.
                    throw new RemoteException(statusCode, httpResponse.ReasonPhrase);
                }
            }
            catch (HttpRequestException)
            {
                // A transport failure becomes a nointernet error whose message is the title text
                // followed by the connection message, keeping the InternetConnectionException as
                // its inner exception.
                var ex = new InternetConnectionException(GenericExceptionErrors.DeviceInternetConnectionErrorMessage);
                return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.nointernet, GenericExceptionErrors.DeviceInternetConnectionErrorTitle + ex.Message, ex));
            }
            catch (RemoteException remEx)
            {
                return new Outcome<PrintersModelResponse, DataException>(DataException.FromRemoteException(remEx));
            }
            catch (NullReferenceException nEx)
            {
                // A NullReferenceException raised anywhere in the request, for example on a null
                // response, is reported as invalidData with its message.
                return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.invalidData, nEx.Message));
            }
            catch (JsonException jsonEx)
            {
                // Malformed or mismatched JSON is also reported as invalidData.
                return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.invalidData, jsonEx.Message));
            }
            catch (TimeoutException ex)
            {
                // Timeouts get their own timedOut type, so callers can tell them apart from other
                // failures.
                return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.timedOut, ex.Message));
            }
            catch (Exception ex)
            {
                // This general catch must come after the specific ones, which C# requires so that
                // they take precedence.
                return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.generic, ex.Message));
            }
        }
        public async Task<Outcome<PrintersModelResponse, DataException>> GetPrinter()
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = UtlRemote.UtlResource;

                if (!SessionManager.Instance.IsUserLogged) return new Outcome<PrintersModelResponse, DataException>(new DataException(DataException.Types.invalidUser));

                // The body carries only session fields, with no printer code.
                var requestBody = new GetPrinterModelRequest()
                {
                    IdUser = SessionManager.Instance.UserId,
                    Username = SessionManager.Instance.Username,
                    Token = SessionManager.Instance.Token
                };

                _client.PrepareDeviceRequest(method, resource, requestBody);
                var httpResponse = await _client.SendRequest();

                var statusCode = (int)httpResponse.StatusCode;

                if (httpResponse.IsSuccessStatusCode && statusCode == UtlRemote.UtlSuccessCode)
                {
                    var resultJson = await httpResponse.Content.ReadAsStringAsync();

                    var serializerSettings = new JsonSerializerSettings { Culture = new CultureInfo("it-IT") };
                    return new Outcome<PrintersModelResponse, DataException>(JsonConvert.DeserializeObject<PrintersModelResponse>(resultJson, serializerSettings));
                }
                else
                {
                    throw new RemoteException(statusCode, httpResponse.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                // Every failure here, including the RemoteException thrown above, is turned into a
                // failed Outcome for this response type by the ReturnDataException extension.
                return ex.ReturnDataException<PrintersModelResponse>();
            }
        }
        #endregion

        #region DevInfo
        public async Task<Outcome<BaseActionModelResponse, DataException>> SendDevInfo(DevSysInfo devInfo)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = UtlRemote.UtlResource;

                // No login check is made here, so the body carries whatever user id, username and
                // token the session holds, with devInfo sent as given.
                var requestBody = new DevInfoModelRequest()
                {
                    IdUser = SessionManager.Instance.UserId,
                    Username = SessionManager.Instance.Username,
                    Token = SessionManager.Instance.Token,
                    DevInfo = devInfo
                };

                _client.PrepareDeviceRequest(method, resource, requestBody);
                HttpResponseMessage httpResponse = await _client.SendRequest();

                var statusCode = (int)httpResponse.StatusCode;

                if (httpResponse.IsSuccessStatusCode && statusCode == UtlRemote.UtlSuccessCode)
                {
                    var resultJson = await httpResponse.Content.ReadAsStringAsync();

                    // Parsed with default serializer settings.
                    var ret = new Outcome<BaseActionModelResponse, DataException>(JsonConvert.DeserializeObject<BaseActionModelResponse>(resultJson));

                    // The client is disposed only after a successful reply has been read and
                    // parsed; failure paths return through the catch without disposing it.
                    _client.Dispose();
                    return ret;
                }
                else
                {
                    throw new RemoteException(statusCode, httpResponse.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                return ex.ReturnDataException<BaseActionModelResponse>();
            }
        }
        #endregion

        #region Parameters
        public async Task<Outcome<ParameterModelResponse, DataException>> GetParameter(string idParameterUser)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = UtlRemote.UtlResource;

                // Null or blank ids, and ids that fail IsNumeric, are rejected before any request
                // is built and are reported as invalidUser.
                if (string.IsNullOrWhiteSpace(idParameterUser) || !idParameterUser.IsNumeric())
                    return new Outcome<ParameterModelResponse, DataException>(new DataException(DataException.Types.invalidUser));

                // The numeric check above runs first, so ToInt receives text that IsNumeric
                // accepted, and the request carries the id as an integer.
                var requestBody = new ParameterModelRequest(idParameterUser.ToInt(true))
                {
                    Token = SessionManager.Instance.Token,
                    IdUser = SessionManager.Instance.UserId,
                    Username = SessionManager.Instance.Username
                };

                _client.PrepareDeviceRequest(method, resource, requestBody);
                var httpResponse = await _client.SendRequest();

                var statusCode = (int)httpResponse.StatusCode;

                if (httpResponse.IsSuccessStatusCode && statusCode == UtlRemote.UtlSuccessCode)
                {
                    var resultJson = await httpResponse.Content.ReadAsStringAsync();

                    var ret = new Outcome<ParameterModelResponse, DataException>(JsonConvert.DeserializeObject<ParameterModelResponse>(resultJson));

                    // As in SendDevInfo, disposal happens only on the success path.
                    _client.Dispose();
                    return ret;
                }
                else
                {
                    throw new RemoteException(statusCode, httpResponse.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                return ex.ReturnDataException<ParameterModelResponse>();
            }
        }
        #endregion
    }
}
