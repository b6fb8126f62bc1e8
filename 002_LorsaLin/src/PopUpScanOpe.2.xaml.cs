using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
		[XamlCompilation(XamlCompilationOptions.Compile)]
		public partial class PopUpScanOpe : PopupPage
		{
				public PopUpScanOpe ()
				{
						// Builds the XAML layout; handlers named in the XAML must exist on this
						// class.
						InitializeComponent ();

				}


		}


}
