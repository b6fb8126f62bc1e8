/*
 * An empty view-model with only a parameterless constructor; each HomePresenter creates one.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using DalraRel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace LorsaLin
{
    public class HomeViewModel
    {
        public HomeViewModel()
        {
        }
    }
}
