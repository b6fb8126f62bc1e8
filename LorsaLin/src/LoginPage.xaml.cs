/*
 * Login screen whose XAML binds to a LoginPageViewBinder; completing the PIN entry runs its login,
 * and each appearance refreshes the binder and refocuses the PIN field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentBasePage
    {
        private LoginPageViewBinder _viewBinder;

        public bool FromLogout{ get; private set;}

        public System.Windows.Input.ICommand StopLoadingCommand
        {
            // Each read of this property returns a fresh Command instance.
            get { return new Command(() => RemoteDataManager.Instance.DismissAll()); }
        }

        public LoginPage() : base(EN_PAGE.LOGIN)
        {
            InitializeComponent();

            _viewBinder = new LoginPageViewBinder(this);
            // XAML bindings on this page resolve against the binder, not the page itself.
            BindingContext = _viewBinder;
            LoginPinEntry.Completed += (sender, e) =>
                {
                    _viewBinder.ExecuteLogin();
                };
            Title = "Login";

            LoginPageControl.SetUseSafeArea(true);
        }

        public void FocusPinEntry()
        {
            LoginPinEntry.Focus();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refresh runs on every appearance, not just on construction, so the bound fields are
            // reloaded each time the page comes back.
            _viewBinder.Refresh();
            // Focus is set after Refresh, once the bound fields are reloaded.
            LoginPinEntry.Focus();
        }
    }
}
