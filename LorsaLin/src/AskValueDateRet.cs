using System;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Honeywell.AIDC.CrossPlatform;

namespace LorsaLin
{
    /// <summary>
    /// Holds the user's value and an optional date.
    /// </summary>
    public class AskValueDateRet
    {
        public Object Value { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>
        /// Computed on every read, so it always follows Date.
        /// </summary>
        public int? DateInt { get { return Date.ToDBIntN(); } }
    }
}
