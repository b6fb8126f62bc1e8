/*
 * Binds the settings page to bindable properties and commands, and forwards each user action to a
 * SettingsPresenter that it builds itself and that gets this object as its view. The presenter
 * reports back through CheckServerEnded, which re-enables the test button, shows the message and
 * clears it five seconds later. The server address and port are not kept here: they are read from
 * and written to SessionManager, and a changed value makes RemoteDataManager create a new
 * instance. Device and app details are read from Xamarin.Essentials and a dependency service on
 * every get.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorsaLin
{
    public class SettingsPageViewBinder : BaseViewModel, ISettingsView
    {
        private SettingsPage _currentPage;

        private ISettingsDataPresenter _dataPresenter;

        private ISettingsInputActionPresenter _presenter;

        #region Property

        public ICommand CheckServerCommand { get; private set; }

        public ICommand UpdateAppCommand { get; private set; }

        public ICommand OpenDownloadPageCommand { get; private set; }

        private string _CheckingServerState;

        private string _ServerIp;

        private string _ServerPort;

        /// <summary>
        /// These are the initial test-button text and state. CheckServer disables the button and
        /// CheckServerEnded enables it again.
        /// </summary>
        private string _CheckButtonText = "TEST";

        private bool _CheckButtonEnabled = true;
        #endregion

        public SettingsPageViewBinder(SettingsPage currentPage)
        {
            this._currentPage = currentPage;

            CheckServerCommand = new Command(CheckServer);
            UpdateAppCommand = new Command(UpdateApp);
            OpenDownloadPageCommand = new Command(OpenDownloadPage);


            // One SettingsPresenter object is both the input-action presenter and the data
            // presenter, so both fields refer to the same instance.
            var presenter = new SettingsPresenter(this);
            this._presenter = presenter;
            this._dataPresenter = presenter;
        }

        public SettingsPage CurrentPage { get { return _currentPage; } }

        #region Property
        public string CheckingServerState
        {
            get { return _CheckingServerState; }

            set
            {
                _CheckingServerState = value;
                OnPropertyChanged("CheckingServerState");
            }
        }

        public string CheckButtonText
        {
            get { return _CheckButtonText; }

            set
            {
                _CheckButtonText = value;
                OnPropertyChanged("CheckButtonText");
            }
        }

        public bool CheckButtonEnabled
        {
            get { return _CheckButtonEnabled; }

            set
            {
                _CheckButtonEnabled = value;
                OnPropertyChanged("CheckButtonEnabled");
            }
        }

        public string DeviceId { get { return SessionManager.DeviceID; } }

        public string AppVer { get { return Xamarin.Essentials.AppInfo.Version.ToString(); } }

        public string AppBuild { get { return Xamarin.Essentials.AppInfo.BuildString; } }

        public string Model { get { return Xamarin.Essentials.DeviceInfo.Model; } }

        public string Manufacturer { get { return Xamarin.Essentials.DeviceInfo.Manufacturer; } }

        public string SysVersion { get { return Xamarin.Essentials.DeviceInfo.Version.ToString(); } }

        /// <summary>
        /// Each read resolves INetworkService again. The null-conditional turns a null address into
        /// a null string instead of an exception.
        /// </summary>
        public string DeviceIP { get { return Xamarin.Forms.DependencyService.Get<INetworkService>().GetIPAddress()?.ToString(); } }

        public string PrinterCode { get { return SessionManager.Instance.SelectedPrinterCode; } }

        public string ServerIp
        {
            get { return SessionManager.ServerIP; }
            set
            {
                // A null value is stored but never counts as a change. A renewal needs a
                // different, non-blank value that passes IsValidIP. For example, changing the
                // address to a blank string stores it but keeps the current RemoteDataManager
                // instance.
                var difference = value != null && SessionManager.ServerIP != value;
                SessionManager.ServerIP = value;
                if (difference && !string.IsNullOrWhiteSpace(value) && value.IsValidIP())
                {
                    RemoteDataManager.NewInstance();
                }

                OnPropertyChanged("ServerIp");
            }
        }

        public string ServerPort
        {
            get { return SessionManager.ServerPort.ToString(); }
            set
            {
                // Text that is not a number gives a null port here, and null differs from any
                // stored port. So such text still renews RemoteDataManager, while the stored port
                // is whatever ToInt gives for it.
                int? port = value.ToIntNull();
                var difference = value != null && SessionManager.ServerPort != port;

                SessionManager.ServerPort = value.ToInt();
                if (difference)
                {
                    RemoteDataManager.NewInstance();
                }

                OnPropertyChanged("ServerPort");
            }
        }
        #endregion
        #region Input
        public void GoBack()
        {
            _presenter.GoBack();
        }

        public void DeleteData()
        {
            _presenter.DeleteData();
        }

        public void ResetBarcode()
        {
            _presenter.ResetBarcode();
        }

        public void CheckServer()
        {
            // The button is disabled before the presenter is called, so it can't start another
            // check until CheckServerEnded runs.
            CheckButtonEnabled = false;
            CheckingServerState = "checking...";
            _presenter.ActionCheckServerStarted();
        }

        public void UpdateApp()
        {
            _presenter.ActionUpdateApp();
        }

        public void OpenDownloadPage()
        {
            _presenter.ActionOpenDownloadPage();
        }
        #endregion
        #region Output

        public void CheckServerEnded(string msg)
        {
            CheckButtonEnabled = true;
            CheckingServerState = msg;
            // The callback returns false, so the timer fires once after five seconds instead of
            // repeating.
            Device.StartTimer(new TimeSpan(0, 0, 5), () =>
            {
                CheckingServerState = "";
                return false;
            });
        }

        #endregion
    }
}
