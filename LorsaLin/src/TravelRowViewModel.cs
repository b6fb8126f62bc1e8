/*
 * Builds the view model for one trip row from the server row and its enclosing trip: ids and order
 * data are copied, client and town ids are resolved against the trip's lookup lists, and label
 * totals are counted. Display properties choose between the main order and the leg order through
 * IsTratta. TotLabels and TotDoneLabels raise change notifications because the presenter
 * overwrites them after each confirmed label without rebuilding the row.
 */
using DalraRel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorsaLin
{
    public class TravelRowViewModel : BaseViewModel
    {
        /// <summary>
        /// Read by the presenter to reload the whole trip after the row popup completes.
        /// </summary>
        public long IDViaggio { get; set; }
        public long IDDettViaggio { get; set; }
        public long IDDettOrdine { get; set; }
        public Cliente Cliente { get; set; }

        public DettOrdine Ordine { get; set; }
        public DettOrdine OrdineTratta { get; set; }

        public string DestinazioneOut { get; set; }
        public Localita LocCarico { get; set; }
        public Localita LocScarico { get; set; }

        public Comune ComCarico { get; set; }

        public Comune ComScarico { get; set; }
        public QtaSupporti QtaSup { get; set; }

        public EN_ROW_STATE RowState { get; set; }
        public EN_ARRDEP ArrDep { get; set; }

        public List<LabelState> Labels { get; set; }

        /// <summary>
        /// True only when a leg order exists and it carries InfTarga.
        /// </summary>
        public bool HasInfTargaTratta { get { return OrdineTratta != null && OrdineTratta.InfTarga != null; } }

        public bool TrasfAccess { get; set; }

        private int _TotLabels;
        /// <summary>
        /// Set again by ActionConfirmLabelEndedWithSuccess, so the notification updates the bound
        /// counter in place.
        /// </summary>
        public int TotLabels 
        {
            get { return _TotLabels; }
            set
            {
                _TotLabels = value;
                OnPropertyChanged("TotLabels");
            }

        }
        private int _TotDoneLabels;
        public int TotDoneLabels 
        {
            get { return _TotDoneLabels; }
            set
            {
                _TotDoneLabels = value;
                OnPropertyChanged("TotDoneLabels");
            }

        }

        /// <summary>
        /// Null when Ordine or its date is missing.
        /// </summary>
        public string DataCaricoOut => Ordine?.DataPart?.ToDateString();
        public string DataScaricoOut => Ordine?.DataScarico?.ToDateString();
        /// <summary>
        /// When IsTratta is true but OrdineTratta is null, these return null and do not fall back
        /// to Ordine.
        /// </summary>
        public string Dest => IsTratta ? OrdineTratta?.Dest : Ordine?.Dest;
        public string DestFinale => IsTratta ? OrdineTratta?.DestFinale : Ordine?.DestFinale;
        public string CaricoIniziale => IsTratta ? OrdineTratta?.CaricoIniziale : Ordine?.CaricoIniziale;
        public string CliCarico => IsTratta ? OrdineTratta?.CliCarico : Ordine?.CliCarico;

        /// <summary>
        /// A row without Ordine counts as not a leg, so the display fields read from Ordine.
        /// </summary>
        public bool IsTratta => (Ordine == null) ? false : Ordine.IsTratta;

        /// <summary>
        /// Rows locked by anyone, including this device, count as locked.
        /// </summary>
        public bool IsLocked => RowState == EN_ROW_STATE.LOCKED || RowState == EN_ROW_STATE.LOCKED_BY_ME;

        /// <summary>
        /// Any missing lookup list throws here; the error is tracked and the row is left partly
        /// filled.
        /// </summary>
        public TravelRowViewModel(TravelRowModel travelRow, TravelModel travel)
        {
            try
            {
                // Ids are set first, so they survive a later lookup that throws.
                IDViaggio = travelRow.IDViaggio;
                IDDettOrdine = travelRow.IDDettOrdine;
                IDDettViaggio = travelRow.IDDettViaggio;

                // Ids of 0 or below mean no reference, so Cliente stays null.
                if (travelRow.IDCliente > 0)
                    Cliente = travel.Clienti.FirstOrDefault(c => c.IDCliente == travelRow.IDCliente);

                if (travelRow.IDCliente > 0)
                    Cliente = travel.Clienti.FirstOrDefault(c => c.IDCliente == travelRow.IDCliente);

                // Load and unload locality ids are looked up in the trip's town list, Comuni.
                if (travelRow.IDLocCarico > 0)
                    ComCarico = travel.Comuni.FirstOrDefault(c => c.IDComune == travelRow.IDLocCarico);

                if (travelRow.IDLocScarico > 0)
                    ComScarico = travel.Comuni.FirstOrDefault(c => c.IDComune == travelRow.IDLocScarico);
                
                Labels = travelRow.Labels;
                // Counts are taken from the server label list at load time, for example 5 labels
                // with 2 CONFIRMED give 5 and 2, and are later overwritten by confirm results.
                TotLabels = travelRow.Labels != null ? travelRow.Labels.Count : 0;
                TotDoneLabels = travelRow.Labels != null ? travelRow.Labels.Where(l => l.State == EN_LABEL_STATE.CON).Count(): 0;

                // Assigned after the lookups, so a throwing lookup leaves Ordine null and IsTratta
                // false.
                Ordine = travelRow.DettOrdine;
                OrdineTratta = travelRow.DettOrdineTratta;
                // A row without DettOrdine has no access to transfer.
                TrasfAccess = travelRow.DettOrdine?.TrasfAccess ?? false;

                RowState = travelRow.RowState;
                QtaSup = travelRow.QtaSup;

                DestinazioneOut = travelRow.DestinazioneOut;
                // Taken from the trip, so every row of one trip shares the same direction.
                ArrDep = travel.ArrDep;
            }
            catch(Exception e)
            {
                App.TrackError(e);
            }
        }
    }
}
