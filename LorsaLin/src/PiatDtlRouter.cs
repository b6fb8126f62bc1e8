/*
 * Carries out navigation and popups for the detail presenter. Back goes through the Shell relative
 * route "..", messages go through App popups, and row confirmation opens a popup page whose Result
 * supplies the caller's bool.
 */
using Rg.Plugins.Popup.Services;
using DalraRel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorsaLin
{
    public class PiatDtlRouter : IPiatDtlRouter
    {
        private IPiatDtlView _view;

        public PiatDtlRouter(IPiatDtlView view)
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

        public async Task<bool> GoToRowConfirmPage(CliPiatRowModel row)
        {
            PopUpPiatRowOpe page = new PopUpPiatRowOpe(row);
            await PopupNavigation.Instance.PushAsync(page, true);

            // Push completes once the popup is shown; the method then waits on the page's Result
            // task for the value.
            return await page.Result;
        }
    }
}
