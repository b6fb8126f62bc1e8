using LorsaLin.Views;
using System;
using Xamarin.Forms;

namespace LorsaLin
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // Registered routes allow relative navigation like "../LoginPage"; the names must
            // match the page class names. HomePage is only the route of its ShellContent: a global
            // route of the same name makes every route below it ambiguous.
            Routing.RegisterRoute(nameof(ArrDepPage), typeof(ArrDepPage));
            Routing.RegisterRoute(nameof(DirArrPage), typeof(DirArrPage));
            Routing.RegisterRoute(nameof(LoginPage), typeof(LoginPage));
            Routing.RegisterRoute(nameof(TravelPage), typeof(TravelPage));
            Routing.RegisterRoute(nameof(PiatDtlPage), typeof(PiatDtlPage));
            Routing.RegisterRoute(nameof(SettingsPage), typeof(SettingsPage));

            // Shell opens on the first FlyoutItem by default; with no signed-in user it is
            // switched to ShcLogin, whose flyout is disabled, so the menu stays out of reach until
            // login.
            if (!SessionManager.Instance.IsUserLogged)
            {
                CurrentItem = ShcLogin;
            }

            Shell.SetTabBarIsVisible(this, false);
            // Tapping the flyout header only closes the menu.
            TapFlyout.Command = new Command(() =>
            {
                Current.FlyoutIsPresented = false;
            });
        }

        async void OnMenuItemClicked(object sender, EventArgs e)
        {
            if (SessionManager.Instance.IsUserLogged)
            {
                App.Logout();
            }
            else
            {
                await Current.GoToAsync($"../{nameof(LoginPage)}");
            }

        }

        async void OnMenuSettingsClicked(object sender, EventArgs e)
        {
            try
            {
                // The absolute "//" route resets the navigation stack to the settings page; any
                // navigation failure is ignored.
                await Current.GoToAsync($"//{nameof(SettingsPage)}");
            }
            catch (Exception) { }
        }
    }
}
