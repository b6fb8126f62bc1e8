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
        /// Static and made by the first router, so all routers share one semaphore.
        /// </summary>
        private static SemaphoreSlim s;

        #region ITravelRouter

        public TravelRouter(ITravelView view)
        {
            _view = view;
            s = s ?? new SemaphoreSlim(1, 1);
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
                // A zero timeout returns at once: a request that finds the semaphore taken returns
                // false.
                if (!await s.WaitAsync(0))
                    return false;
                // Only one row popup at a time; a second request returns false.
                if(PopUpRowOpe.Initialized)
                {
                    s.Release();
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
                // Released here only if the failure came before the release above.
                if (s.CurrentCount == 0)
                    s.Release();
                App.TrackError(e);
                return false;
            }
        }
        #endregion
    }
}
