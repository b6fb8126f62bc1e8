/*
 * Holds the login fields bound through LoginPresenter and builds the service request from them,
 * adding the device identity kept in SessionManager.
 */
using DalraRel;
using Xamarin.Essentials;

namespace LorsaLin
{

    public class LoginViewModel
    {
        public string Pin { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }

        /// <summary>
        /// Token is not copied; only the three credentials and two device fields go into the
        /// request.
        /// </summary>
        public LoginModelRequest GenerateLoginRequest()
        {
            LoginModelRequest LoginReq = new LoginModelRequest();
            LoginReq.Username = UserName;
            LoginReq.Password = Password;
            LoginReq.Pin = Pin;
            LoginReq.DeviceID = SessionManager.DeviceID;
            LoginReq.DeviceInfo = SessionManager.DeviceInfo;

            return LoginReq;
        }

    }

}
