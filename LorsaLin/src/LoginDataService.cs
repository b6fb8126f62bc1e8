/*
 * Forwards login requests to the ILoginDataService passed to the constructor; an instance built
 * without one has a null service, so DoLogin throws NullReferenceException.
 */
using DalraRel;
using System.Threading.Tasks;

namespace LorsaLin
{
    public class LoginDataService
    {
        private ILoginDataService _loginService;

        public LoginDataService() { }

        public LoginDataService(ILoginDataService loginService)
        {
            _loginService = loginService;
        }

        public Task<Outcome<LoginModelResponse, LoginException>> DoLogin(LoginViewModel loginAuthModel) => _loginService.DoLogin(loginAuthModel);
    }
}
