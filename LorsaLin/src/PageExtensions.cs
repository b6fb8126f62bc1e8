/*
 * Lets a ContentPage switch iOS safe-area layout on or off with one call to the Xamarin.Forms
 * iOS-specific API.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace LorsaLin
{
    public static class PageExtensions
    {
        public static void SetUseSafeArea(this ContentPage page, bool value)
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(page.On<Xamarin.Forms.PlatformConfiguration.iOS>(), value);
        }
    }
}
