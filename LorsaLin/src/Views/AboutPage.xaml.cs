/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RLAClient.ViewModels;
namespace LorsaLin.Views {
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
