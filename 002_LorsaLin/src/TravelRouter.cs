using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorsaLin
{
    public class TravelRouter : ITravelRouter
    {

        private ITravelView _view;
        /// <summary>
        /// Static and replaced by every new router, so all routers share the most recently created
        /// semaphore.
        /// </summary>
        private static SemaphoreSlim s;

        #region ITravelRouter

        public TravelRouter(ITravelView view)
        {
            _view = view;
            s = new SemaphoreSlim(1, 1);
        }

        public void GoToHomePage()
        {
            var rootPage = new NavigationPage(new HomePage());
            Application.Current.MainPage = rootPage;
        }

        public void GoToSettingsPage()
        {

        }

        public async void GoBack()
        {
            await _view.CurrentPage.Navigation.PopAsync();
        }

        public async void ShowMessageError(string message)
        {
            await App.PopUpErrMsg(message);
        }
        
        public async Task<bool> GoToRowOpePage(TravelRowViewModel travelRow)
        {
            try
            {
                // A zero timeout returns at once, so the code goes ahead whether or not the
                // semaphore was taken.
                await s.WaitAsync(0);
                // Only one row popup at a time; a second request returns false.
                if(PopUpRowOpe.Initialized)
                {
                    return false;
                }
                var rowOpePage = new PopUpRowOpe(travelRow);

                s.Release();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(rowOpePage, true);

                // Waits until the popup sets its result, which tells the caller whether to reload.
                return await rowOpePage.Result;

            }
            catch(Exception e)
            {
                s?.Release();
                App.TrackError(e);
                return false;
            }
        }
        #endregion
    }
}
