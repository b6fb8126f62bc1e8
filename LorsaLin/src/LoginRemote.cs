/*
 * Signs a user in through the shared Client. The view model builds the request, the client
 * prepares and sends it, and when the status is exactly the login success code the JSON body is
 * parsed into a LoginModelResponse. Failures are not thrown to the caller: each one comes back as
 * a LoginException inside the Outcome, with its type chosen by the kind of exception caught.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DalraRel;

namespace LorsaLin
{
    public class LoginRemote : ILoginDataService
    {
        /// <summary>
        /// Passed in by the caller; DoLogin disposes it after a successful login.
        /// </summary>
        private Client _client;
        private static readonly string source = "LOGIN REMOTE";
        private static readonly string loginResource = ClientConstants.Login.Resource.ResourcePath;
        private static readonly string loginAuthHeaderKey = ClientConstants.Login.HeaderKey.Authorization;
        private static readonly int loginSuccessCode = ClientConstants.Login.Resource.StatusCode.Ok;

        public LoginRemote(Client client)
        {
            _client = client;
        }

        /// <summary>
        /// Signs in with the values from the view model; a null loginVm yields a null request body
        /// rather than an immediate error.
        /// </summary>
        public async Task<Outcome<LoginModelResponse, LoginException>> DoLogin(LoginViewModel loginVm)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = loginResource;
                var data_request = loginVm?.GenerateLoginRequest();

                // SendRequest takes no arguments and sends whatever was last prepared, so this
                // call must come first.
                _client.PrepareDeviceRequest(method, resource, data_request);

                var reqOutCome = await _client.SendRequest();
                var statusCode = (int)reqOutCome.StatusCode;

                // Only the exact login success code counts. Any other status, even another 2xx
                // code, is thrown as a RemoteException below.
                if (reqOutCome.IsSuccessStatusCode && statusCode == loginSuccessCode)
                {
                    var responseContent = await reqOutCome.Content.ReadAsStringAsync();

                    // The body is parsed with default culture settings, unlike the document calls
                    // which use Italian culture.
                    var content = new Outcome<LoginModelResponse, LoginException>(JsonConvert.DeserializeObject<LoginModelResponse>(responseContent));
                    // Disposed only after a successful parse; a JSON failure above skips this and
                    // leaves the client open.
                    _client.Dispose();
                    return content;
                }

                throw new RemoteException(statusCode, reqOutCome.ReasonPhrase);
            }
            catch (HttpRequestException)
            {
                // A transport failure is reported as nointernet, and the device connection message
                // takes the place of the original exception's message.
                var ex = new InternetConnectionException(GenericExceptionErrors.DeviceInternetConnectionErrorMessage);                
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.nointernet, GenericExceptionErrors.DeviceInternetConnectionErrorTitle + ex.Message, ex));
            }
            catch (RemoteException re)
            {
                // Non-success statuses thrown in the try land here and are mapped by
                // LoginException.FromRemoteException.
                return new Outcome<LoginModelResponse, LoginException>(LoginException.FromRemoteException(re));
            }
            catch (NullReferenceException nrEx)
            {
                // A null reference raised anywhere in the try is reported as invalidData, the same
                // type as malformed JSON below.
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.invalidData, nrEx.Message));
            }
            catch (JsonException jsonEx)
            {
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.invalidData, jsonEx.Message));
            }
            catch (TimeoutException toEx)
            {
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.timedOut, toEx.Message));
            }
            catch (OperationCanceledException ocEx)
            {
                // Cancellation is reported as canceled, apart from timedOut, which needs a
                // TimeoutException.
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.canceled, ocEx.Message));
            }
            catch (Exception e)
            {
                // Any other exception type ends here as generic and keeps its message.
                return new Outcome<LoginModelResponse, LoginException>(new LoginException(LoginException.Types.generic, e.Message));
            }
        }





    }
}
