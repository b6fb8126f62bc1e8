/*
 * Carries out navigation and message pop-ups for the direct-arrivals presenter, through
 * Xamarin.Forms Shell routes and App helpers.
 */
using System;
using Xamarin.Forms;

namespace LorsaLin
{
    public class DirArrRouter : IDirArrRouter
    {
        private IDirArrView _view;

        public DirArrRouter(IDirArrView view)
        {
            this._view = view;
        }

        public void GoToHomePage()
        {
            App.GoHome();
        }
        public async void GoToSettingsPage()
        {
        }
        public async void GoToPiatDetail(int dateRif, int idPiat, int idCliente, int idProd)
        {
            // Builds a query route from the four values; for instance, idCliente 12 and idProd 5
            // put IDCliente=12&IDProd=5 in the string.
            await Shell.Current.GoToAsync($"/PiatDtlPage?DateRif={dateRif}&IDCliente={idCliente}&IDProd={idProd}&IDPiat={idPiat}");
        }

        /// <summary>
        /// The route .. pops back one level in Shell navigation.
        /// </summary>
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
    }
}
