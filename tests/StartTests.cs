/*
 * Checks the start page: login without a saved session and home once a session is saved, with the
 * page change logged.
 */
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
            var mark = Driver.Mark();
            Assert.IsType<LoginPage>(Driver.StartClean());
            Assert.True(Driver.Printed("PAGE: LorsaLin.LoginPage", mark));

            SessionManager.Instance.SaveSession(new UserModel { IdUser = "1", Token = "t", Username = "mario" });
            Assert.IsType<HomePage>(Driver.Restart());
        }
    }
}
