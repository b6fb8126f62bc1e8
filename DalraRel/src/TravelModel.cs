/*
 * Describes a trip in JSON. TravelHeadModel is the summary used in arrival and departure lists,
 * and TravelModel extends it with dates, detail rows, clients and Comuni. TravelRowModel and
 * CliPiatRowModel are per-row records. When a row's DettOrdine is a tratta, its derived properties
 * read from DettOrdineTratta instead. JsonIgnore properties are computed and never serialized.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace DalraRel
{
    public class TravelHeadModel
    {
        [JsonProperty("id_viaggio")]
        public long IDViaggio { get; set; }
        [JsonProperty("targa")]
        public string Targa { get; set; }
        [JsonProperty("autista1")]
        public string Autista1 { get; set; }
        [JsonProperty("autista2")]
        public string Autista2 { get; set; }
        [JsonProperty("noteAut")]
        public string NoteAut { get; set; }
        [JsonProperty("presa")]
        public string Presa { get; set; }
        [JsonProperty("postiPallet")]
        public int PostiPallet { get; set; }
        [JsonProperty("stateInfo")]
        public StateModel StateInfo { get; set; }
        /// <summary>
        /// Joins both names with a space, and null concatenates as empty: "A" and null give "A ",
        /// and two nulls give " ".
        /// </summary>
        [JsonIgnore]
        public string Autista => Autista1 + " " + Autista2;
    }

    public class TravelModel : TravelHeadModel {
        [JsonProperty("dataCarico")]
        public int? DataCarico { get; set; }
        [JsonProperty("dataScarico")]
        public int? DataScarico { get; set; }
        [JsonProperty("oraChiusCarico")]
        public int? OraChiusCarico { get; set; }
        [JsonProperty("dettaglio")]
        public List<TravelRowModel> Rows { get; set; }
        [JsonProperty("clienti")]
        public List<Cliente> Clienti { get; set; }
        [JsonProperty("arrDep")]
        public EN_ARRDEP ArrDep { get; set; }
        /// <summary>
        /// Unlike its neighbours it has no JsonProperty, so it is serialized under its C# name
        /// Comuni.
        /// </summary>
        public List<Comune> Comuni { get; set; }
    }

    public class TravelRowModel
    {
        [JsonProperty("idViaggio")]
        public long IDViaggio { get; set; }
        [JsonProperty("idDettViaggio")]
        public long IDDettViaggio { get; set; }
        [JsonProperty("idDettOrdine")]
        public long IDDettOrdine { get; set; }
        [JsonProperty("idCliente")]
        public int IDCliente { get; set; }

        [JsonProperty("idLocCarico")]
        public int IDLocCarico { get; set; }
        [JsonProperty("idLocScarico")]
        public int IDLocScarico { get; set; }
        [JsonProperty("qtaSup")]
        public QtaSupporti QtaSup { get; set; }
        [JsonProperty("dataCarico")]
        public int? DataCarico { get; set; }
        [JsonProperty("dataScarico")]
        public int? DataScarico { get; set; }
        [JsonProperty("destinazioneOut")]
        public string DestinazioneOut { get; set; }
        [JsonProperty("dettOrdine")]
        public DettOrdine DettOrdine { get; set; }
        [JsonProperty("dettOrdineTratta")]
        public DettOrdine DettOrdineTratta { get; set; }
        [JsonProperty("state")]
        public EN_ROW_STATE RowState { get; set; }
        [JsonProperty("Labels")]
        public List<LabelState> Labels { get; set; }

        /// <summary>
        /// A null DettOrdine counts as not a tratta.
        /// </summary>
        [JsonIgnore]
        public bool IsTratta => DettOrdine?.IsTratta ?? false;
        /// <summary>
        /// When IsTratta is true the value comes from DettOrdineTratta, otherwise from DettOrdine.
        /// A missing object gives null rather than an exception.
        /// </summary>
        [JsonIgnore]
        public string DestFinale => IsTratta ? DettOrdineTratta?.DestFinale : DettOrdine?.DestFinale;
        /// <summary>
        /// Chooses its source exactly as DestFinale does.
        /// </summary>
        [JsonIgnore]
        public string CaricoIniziale => IsTratta ? DettOrdineTratta?.CaricoIniziale : DettOrdine?.CaricoIniziale;
    }

    public class CliPiatRowModel
    {
        [JsonProperty("group")]
        public int Group { get; set; }
        [JsonProperty("idCliente")]
        public int IDCliente { get; set; }
        [JsonProperty("idProd")]
        public int? IDProd { get; set; }
        /// <summary>
        /// NomePod, CaricoIniz, NomePiat, DestScarico and Labels carry no JsonProperty, so they
        /// keep their C# names in JSON.
        /// </summary>
        public string NomePod { get; set; }
        public string CaricoIniz { get; set; }
        public string NomePiat { get; set; }
        public string DestScarico { get; set; }
        [JsonProperty("idDettOrdine")]
        public long IDDettOrdine { get; set; }
        [JsonProperty("qtaSup")]
        public QtaSupporti QtaSup { get; set; }
        [JsonProperty("dataPart")]
        public int? DataPart { get; set; }
        [JsonProperty("dataScarico")]
        public int? DataScarico { get; set; }
        [JsonProperty("note")]
        public string Note { get; set; }
        [JsonProperty("note2")]
        public string Note2 { get; set; }
        [JsonProperty("state")]
        public EN_ROW_STATE STATE { get; set; }
        public List<LabelState> Labels { get; set; }
        /// <summary>
        /// Counts only labels in state CON, and a null Labels gives 0. For example, three labels
        /// with two CON give 2 here and 3 for TotLabels.
        /// </summary>
        public int TotDoneLabels => Labels==null ? 0 : Labels.Where(l => l.State == EN_LABEL_STATE.CON).Count();
        public int TotLabels => Labels == null ? 0 : Labels.Count;
        /// <summary>
        /// Adds the hyphen only when both parts are non-blank: "P1" and "X" give "P1-X", while "P1"
        /// and null give "P1".
        /// </summary>
        public string Carico => NomePiat + ((!string.IsNullOrWhiteSpace(NomePiat) && !string.IsNullOrWhiteSpace(NomePod)) ? "-" : "")  + NomePod;
    }

}
