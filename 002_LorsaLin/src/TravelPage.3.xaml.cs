namespace LorsaLin
{
    using Microsoft.AppCenter.Crashes;

    using LorsaLin.Services;
    using LorsaLin.Services.IoC;
    using LorsaLin.Static;

    using DalraRel;
    using DalraRel.IoC;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [QueryProperty(nameof(IDViaggio), "IDViaggio")]
    [QueryProperty(nameof(IDDettViaggio), "IDDettViaggio")]
    [QueryProperty(nameof(Label), "Label")]
    [QueryProperty(nameof(StrArrDep), "ArrDep")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPage : ContentBasePage
    {
        /// <summary>
        /// Shell fills the query properties after construction, so IDViaggio, IDDettViaggio, Label
        /// and StrArrDep are not yet set in the constructor.
        /// </summary>
        public TravelPage()
        {
            // Builds the XAML tree; the list's converters must be reachable as static resources by
            // now.
            InitializeComponent();
        }
    }
}
