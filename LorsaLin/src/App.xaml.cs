using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    /// <summary>
    /// The application: restores the last saved session and opens the Shell, which shows Home for a
    /// logged user and Login otherwise. Its static helpers are shared by every page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public const bool ANIMATE_NAV = true;

        public static double BottomBarHeight = 50;

        /// <summary>
        /// The device maker whose name starts the name the device reports ("Zebra Technologies"),
        /// without regard to case; NULL when none does.
        /// </summary>
        public static EN_MANUFACTORER MANUFACTORER =>
            Enum.GetValues(typeof(EN_MANUFACTORER)).Cast<EN_MANUFACTORER>().FirstOrDefault(m => m != EN_MANUFACTORER.NULL
                && (DeviceInfo.Manufacturer ?? "").StartsWith(m.ToString(), StringComparison.OrdinalIgnoreCase));

        public App()
        {
            InitializeComponent();
            SessionManager.Instance.GetLastSession();
            MainPage = new AppShell();
        }

        public static void TrackError(Exception ex, string where = null)
        {
            Crashes.TrackError(ex, where == null ? null : new Dictionary<string, string> { { "where", where } });
        }

        public static void GoHome()
        {
            Shell.Current.GoToAsync($"//{nameof(HomePage)}");
        }

        /// <summary>
        /// Clears the current session and opens the Login page itself, not a page (Settings) still
        /// pushed on it.
        /// </summary>
        public static async void Logout()
        {
            SessionManager.Instance.CleanUserData();
            await Shell.Current.GoToAsync($"//{nameof(LoginPage)}");
            await Shell.Current.Navigation.PopToRootAsync();
        }

        public static void PlaySuccess()
        {
            DependencyService.Get<IPlaySoundService>()?.PlaySuccess();
        }

        public static Task PopUpMsg(string message) => ShowPopUp(new PopUpMsg(message));

        public static Task PopUpErrMsg(string message) => ShowPopUp(new PopUpMsg(message, warning: true));

        public static Task PopUpOkMsg(string message) => ShowPopUp(new PopUpMsg(message, ok: true));

        /// <summary>
        /// True when the user answers yes.
        /// </summary>
        public static Task<bool> PopUpAskMsg(string message) => ShowPopUp(new PopUpMsg(message, okCancel: true));

        private static async Task<bool> ShowPopUp(PopUpMsg popUp)
        {
            var result = popUp.Result;
            await PopupNavigation.Instance.PushAsync(popUp, ANIMATE_NAV);
            return await result;
        }
    }
}
