/*
 * Order detail record whose nullable ints leave fields unset instead of forcing zero. IsTratta
 * flags the record from IDRDett.
 */
namespace DalraRel
{
    public class DettOrdine
    {
        public long IDDettOrdine { get; set; }

        public int IDPod { get; set; }
        public int IDPodDes { get; set; }

        public int? DataPart { get; set; }
        public int? DataScarico { get; set; }
        public long? IDRDett { get; set; }

        public string CaricoIniziale { get; set; }
        public string Dest { get; set; }
        public string DestFinale { get; set; }
        public int? IDProd { get; set; }
        public int? LocCarico { get; set; }
        public int? LocScarico { get; set; }
        public string CliCarico { get; set; }
        public int? IDLocPresso { get; set; }
        public int? MagRitiro { get; set; }
        public int? NumTratta { get; set; }
        public bool TrasfAccess { get; set; }
        public string Prod { get; set; }
        public string TargaPrevLast { get; set; }
        public string InfTarga { get; set; }
        /// <summary>
        /// Both null and 0 count as no link: IDRDett 0 gives false and 57 gives true.
        /// TravelRowModel relies on this to choose between its two DettOrdine objects.
        /// </summary>
        public bool IsTratta => IDRDett != null && IDRDett != 0;
    }
}
