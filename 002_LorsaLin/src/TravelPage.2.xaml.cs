using DalraRel.DataWS;
using DalraRel.Exceptions;
using RLAClientLib.Travel.ViewModel;
using RLAClientLib.Travel.Model;
using RLAClientLib.BasePage.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [QueryProperty(nameof(IDViaggio), "IDViaggio")]
    [QueryProperty(nameof(IDDettViaggio), "IDDettViaggio")]
    [QueryProperty(nameof(Label), "Label")]
    [QueryProperty(nameof(StrArrDep), "ArrDep")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPage : ContentBasePage
    {
        public TravelPage()
        {
            // The view model is assigned before InitializeComponent, so the bindings declared in
            // XAML resolve against it as soon as the page loads.
            BindingContext = new TravelViewModel();
            InitializeComponent();
        }
    }
}
