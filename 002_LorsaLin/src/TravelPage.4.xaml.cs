using DalraRel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorsaLin
{
    /// <summary>
    /// La pagina viene linkata al suo ViewBinder
    /// </summary>
    public partial class TravelPage : BaseContentPage
    {
        private DalraRel.EN_ARRDEP _ArrDep;

        #region Init

        /// <summary>
        /// The arrival/departure mode is stored before the binder is built, because the binder
        /// constructor reads ArrDep from this page and starts loading the trip with it.
        /// </summary>
        public TravelPage(long idViaggio, DalraRel.EN_ARRDEP arrDep)
        {
            _ArrDep = arrDep;
            // BindingContext is set before InitializeComponent so the XAML bindings resolve
            // against the binder from the start.
            BindingContext = new TravelPageViewBinder(this, idViaggio);
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            await Task.Delay(AppSettings.PAGEAPPEARINGDELAY);
        }

        #endregion

        #region Properties

        public TravelPageViewBinder ViewBinder
        {
            get
            {
                return (TravelPageViewBinder)BindingContext;
            }
        }

        public DalraRel.EN_ARRDEP ArrDep
        {
            get
            {
                return _ArrDep;
            }
        }

        #endregion

    }
}
