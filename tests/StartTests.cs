using Android.App;
using DalraRel;
using Xunit;

namespace LorsaLin.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoginWithoutSessionAndHomeWithOne()
        {
            Assert.IsType<LoginPage>(Driver.StartClean());
            Assert.Contains("PAGE: LorsaLin.LoginPage", HeadlessDevice.Output);

            SessionManager.Instance.SaveSession(new UserModel { IdUser = "1", Token = "t", Username = "mario" });
            Assert.IsType<HomePage>(Driver.Restart());
        }
    }
}
