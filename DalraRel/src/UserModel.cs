/*
 * User session data as JSON, including the token and default printer. IsOk decides validity from
 * IdUser alone.
 */
using Newtonsoft.Json;

namespace DalraRel
{
    public class UserModel
    {
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("date")]
        public int? Date { get; set; }
        [JsonProperty("time")]
        public int? Time { get; set; }
        [JsonProperty("id_user")]
        public string IdUser { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("category")]
        public string Category { get; set; }
        [JsonProperty("defaultPrinterId")]
        public int? DefaultPrinterId { get; set; }
        [JsonProperty("defaultPrinterCode")]
        public string DefaultPrinterCode { get; set; }
        /// <summary>
        /// A null or empty IdUser gives false, but a whitespace-only id still counts as present.
        /// </summary>
        public bool IsOk => !string.IsNullOrEmpty(IdUser);
    }
}
