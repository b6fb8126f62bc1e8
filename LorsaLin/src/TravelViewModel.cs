/*
 * Holds a flat copy of a TravelModel's fields for the trip screen, with each row wrapped in a
 * TravelRowViewModel together with its parent trip. The parameterless constructor leaves Rows
 * null, and ConfirmLabel treats that as having no row to confirm.
 */
using DalraRel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace LorsaLin
{
    public class TravelViewModel 
    {
        public long IDViaggio { get; set; }
        public string Targa { get; set; }
        public string Autista1 { get; set; }
        public string Autista2 { get; set; }

        public StateModel StateInfo { get; set; }

        /// <summary>
        /// A null name counts as empty in the concatenation. For example, Autista1 "A" with a null
        /// Autista2 gives "A " with a trailing space.
        /// </summary>
        public string Autista { get { return Autista1 + " " + Autista2; } }

        public int? DataCarico { get; set; }
        public int? DataScarico { get; set; }
        public int? OraChiusCarico { get; set; }
        public int PostiPallet { get; set; }

        public List<TravelRowViewModel> Rows { get; set; }

        public TravelViewModel()
        {

        }

        public TravelViewModel(TravelModel travel)
        {

            IDViaggio = travel.IDViaggio;
            Targa = travel.Targa;
            Autista1 = travel.Autista1;
            Autista2 = travel.Autista2;
            StateInfo = travel.StateInfo;

            DataCarico = travel.DataCarico;
            DataScarico = travel.DataScarico;

            PostiPallet = travel.PostiPallet;

            OraChiusCarico = travel.OraChiusCarico;

            // Null source rows give a null Rows list, not an empty one.
            Rows = travel.Rows?.Select(r => new TravelRowViewModel(r, travel)).ToList();
        }
    }
}
