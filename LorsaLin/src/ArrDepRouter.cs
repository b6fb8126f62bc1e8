using LorsaLin;
using DalraRel;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using System.Threading;
using System.Threading.Tasks;

namespace LorsaLin
{
    public class ArrDepRouter : IArrDepRouter
    {
        private IArrDepView _view;

        public ArrDepRouter(IArrDepView view)
        {
            _view = view;
        }

        public void GoToHomePage()
        {
            App.GoHome();
        }

        public async void GoToSettingsPage()
        {
        }

        public async void ActionGoToTravel(long idViaggio, EN_ARRDEP arrDep)
        {
            // Shell route with the trip id and direction as query parameters read by TravelPage.
            await Shell.Current.GoToAsync($"/{nameof(TravelPage)}?IDViaggio={idViaggio}&ArrDep={arrDep}");
        }

        public async void GoBack()
        {
            await Shell.Current.GoToAsync("..");
        }

        public async void ShowMessageError(string message)
        {
            await App.PopUpErrMsg(message);
        }

        public async void ShowMessage(string message)
        {
            await App.PopUpMsg(message);
        }

        /// <summary>
        /// Static, so one gate is shared by all router instances.
        /// </summary>
        private static SemaphoreSlim s = new SemaphoreSlim(1, 1);
        public async Task<bool> GoToScanOpePage(EN_ARRDEP arrdep)
        {
            try
            {
                // WaitAsync(0) does not wait: a request that finds the gate taken returns false.
                if (!await s.WaitAsync(0))
                    return false;
                // Returns false without opening a second popup while a row-operations popup is
                // active.
                if (PopUpRowOpe.Initialized)
                {
                    s.Release();
                    return false;
                }

                //https://github.com/rotorgames/Rg.Plugins.Popup#navigation-and-stack-managment

                var scanOpePage = new PopUpScanOpe(arrdep, false, null);

                // Released before the push so the gate is not held while the popup is open.
                s.Release();

                await PopupNavigation.Instance.PushAsync(scanOpePage, true);

                // Completes with true after a successful confirm or undo, with false when the popup closes.
                return await scanOpePage.Result;
            }
            catch (Exception ex)
            {
                // The gate is released on failure unless it already was before the push; the
                // result is always false.
                if (s.CurrentCount == 0)
                    s.Release();
                App.TrackError(ex, nameof(GoToScanOpePage));
                return false;
            }
        }
    }
}
