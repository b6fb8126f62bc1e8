/*
 * JSON shape of a document with optional client and supplier references. HasCliente and
 * HasFornitore are JsonIgnore helpers that treat a null or non-positive id as absent.
 */
using Newtonsoft.Json;

namespace DalraRel
{
    public class DocumentoModel
    {
        /// <summary>
        /// JSON keys mix casing (idDocumento, NDoc, desCliente, IDCliente), so each attribute
        /// string must match the JSON exactly, letter case included.
        /// </summary>
        [JsonProperty("idDocumento")]
        public int IDDocumento { get; set; }
        [JsonProperty("NDoc")]
        public string NDoc { get; set; }
        [JsonProperty("DataDoc")]
        public int? DataDoc { get; set; }
        [JsonProperty("TipoDoc")]
        public EN_DOC_TYPE TipoDoc { get; set; }
        [JsonProperty("IDCliente")]
        public int? IDCliente { get; set; }
        [JsonProperty("desCliente")]
        public string DesCliente { get; set; }
        [JsonProperty("codCliente")]
        public string CodCliente { get; set; }
        [JsonProperty("IDFornitore")]
        public int? IDFornitore { get; set; }
        [JsonProperty("desFornitore")]
        public string DesFornitore { get; set; }
        [JsonProperty("codFornitore")]
        public string CodFornitore { get; set; }
        [JsonProperty("area")]
        public string Area { get; set; }
        [JsonProperty("Stato")]
        public string Stato { get; set; }
        [JsonProperty("StatoExt")]
        public string StatoExt { get; set; }
        [JsonProperty("NBolla")]
        public string NBolla { get; set; }
        /// <summary>
        /// The property is named DataBolla but its JSON key is DatBolla, so searches for one name
        /// will not find the other.
        /// </summary>
        [JsonProperty("DatBolla")]
        public int? DataBolla { get; set; }
        [JsonProperty("Note")]
        public string Note { get; set; }
        [JsonProperty("NColliD")]
        public int? NColliD { get; set; }
        [JsonProperty("NColliND")]
        public int? NColliND { get; set; }

        /// <summary>
        /// A lifted comparison: IDCliente &gt; 0 is false for null. So null, 0 or -3 give false and
        /// 15 gives true; HasFornitore applies the same rule.
        /// </summary>
        [JsonIgnore]
        public bool HasCliente => IDCliente.HasValue && IDCliente > 0;
        [JsonIgnore]
        public bool HasFornitore => IDFornitore.HasValue && IDFornitore > 0;
    }
}
