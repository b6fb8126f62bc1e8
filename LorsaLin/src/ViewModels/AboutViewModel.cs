using System;
using System.Windows.Input;
using LorsaLin;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RLAClient.ViewModels
{
    /// <summary>
    /// Binding context of the About page: its title and the command that opens the web site.
    /// </summary>
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";
            OpenWebCommand = new Command(async () => await Launcher.TryOpenAsync(new Uri("https://www.obteren.it")));
        }

        public ICommand OpenWebCommand { get; }
    }
}
