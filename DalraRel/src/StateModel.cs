/*
 * Document state with optional date and time, under the keys docState, date and time.
 */
using Newtonsoft.Json;

namespace DalraRel
{
    public class StateModel
    {
        [JsonProperty("docState")]
        public EN_DOC_STATE DocState { get; set; }
        [JsonProperty("time")]
        public int? Time { get; set; }
        [JsonProperty("date")]
        public int? Date { get; set; }
    }
}
