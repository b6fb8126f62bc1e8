/*
 * Android broadcast receiver that turns a scanner's broadcast intents into StatusEventArgs. Its
 * static action, category and extra-key fields are filled by
 * BarcodeScanService.SetDeviceScanConfigType from the IntentClass entry for the device maker, so
 * that call must come before registration or any OnReceive. For a matching intent, OnReceive reads
 * the data and label-type extras and maps numeric symbology codes to names through SymbologyDict.
 * It then raises scanDataReceived, to which BarcodeScanService subscribes. Dispose hands cleanup
 * to BarcodeScanService.DisposeScanner.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using LorsaLin.Droid;
using System.ComponentModel;

namespace LorsaLin.Droid
{
    /// <summary>
    /// One maker's intent action names and extra keys. Fields a maker does not set stay null, and
    /// BarcodeScanService copies the needed ones into the receiver's static fields.
    /// </summary>
    class IntentClass
    {
        public string SOURCE_TAG;
        public string INTENT_CATEGORY;
        public string INTENT_REGISTER_SCAN;
        public string INTENT_START_SCAN;
        public string INTENT_STOP_SCAN;
        public string DATA_STRING_TAG1;
        public string DATA_STRING_TAG2;
        public string INTENT_CONFIG_SCAN;
        public string LABEL_TYPE_TAG;
        public string SCAN_STATE;
    }

    /// <summary>
    /// The attribute makes Xamarin.Android add a receiver element to the manifest. The filter used
    /// at run time is built in BarcodeScanService.RegisterScan.
    /// </summary>
    [BroadcastReceiver]
    public class BarcodeScanReceiver : BroadcastReceiver
    {
        public static string SOURCE_TAG;
        public static string LABEL_TYPE_TAG;
        public static string DATA_STRING_TAG;
        public static string IntentAction;
        public static string IntentCategory;
        public static string INTENT_START_SCAN;
        public static string INTENT_STOP_SCAN;
        /// <summary>
        /// While null, no state extra is read and the state is taken as "ok".
        /// </summary>
        public static string SCAN_STATE = null;

        public static event System.ComponentModel.PropertyChangedEventHandler _ScanDataCollected;
        /// <summary>
        /// Assigning through this instance property replaces all handlers of the static event
        /// instead of adding one.
        /// </summary>
        public System.ComponentModel.PropertyChangedEventHandler ScanDataCollected
        { get { return _ScanDataCollected; } set { _ScanDataCollected = value; } }

        /// <summary>
        /// Actual scan delivery goes through scanDataReceived, the event BarcodeScanService
        /// subscribes to.
        /// </summary>
        public event EventHandler<StatusEventArgs> OnScanDataCollected;
        public event EventHandler<string> OnStatusChanged;

        public event EventHandler<StatusEventArgs> scanDataReceived;

        /// <summary>
        /// Keys are the label-type strings exactly as they arrive in the intent. For example, "7"
        /// becomes "CODE128", while a code missing from the table, such as "999", is passed on
        /// unchanged.
        /// </summary>
        public static Dictionary<string, string> SymbologyDict = new Dictionary<string, string>
        {
            { "1", "CODE39" },
            { "2", "DISCRETE25" },
            { "3", "MATRIX25" },
            { "4", "INTERLEAVED25" },
            { "5", "CODABAR" },
            { "6", "CODE93" },
            { "7", "CODE128" },
            { "8", "UPCA" },
            { "9", "UPCE" },
            { "10", "EAN13" },
            { "11", "EAN8" },
            { "12", "MSI" },
            { "13", "GS1_14" },
            { "14", "GS1_LIMIT" },
            { "15", "GS1_EXP" },
            { "16", "PDF417" },
            { "17", "DATAMATRIX" },
            { "18", "MAXICODE" },
            { "19", "TRIOPTIC" },
            { "20", "CODE32" },
            { "21", "MICROPDF417" },
            { "22", "QRCODE" },
            { "23", "AZTEC" },
            { "24", "POSTAL_PLANET" },
            { "25", "POSTAL_POSTNET" },
            { "26", "POSTAL_4STATE" },
            { "27", "POSTAL_ROYALMAIL" },
            { "28", "POSTAL_AUSTRALIAN" },
            { "29", "POSTAL_KIX" },
            { "30", "POSTAL_JAPAN" },
            { "31", "GS1_128" },
            { "32", "MICRO_QR" },
            { "33", "UPCE1" },
            { "34", "KOREAN35" },
            { "35", "MAX_CODE_ID" },
            { "49", "EXT" },
            { "50", "UPCA_ADDON2" },
            { "51", "UPCE_ADDON2" },
            { "52", "EAN13_ADDON2" },
            { "53", "EAN8_ADDON2" },
            { "54", "UPCA_ADDON5" },
            { "55", "UPCE_ADDON5" },
            { "56", "EAN13_ADDON5" },
            { "57", "EAN8_ADDON5" },
            { "58", "ISSN" },
            { "59", "ISBN" },
            { "60", "UPCE1_ADDON2" },
            { "61", "UPCE1_ADDON5" },
            { "62", "ISBT_128" },
            { "63", "CODE39_FULLASCII" },
            { "64", "UPC_A" },
            { "65", "UPC_A_ADD2" },
            { "66", "UPC_A_ADD5" },
            { "67", "UPC_E" },
            { "68", "UPC_E_ADD2" },
            { "69", "UPC_E_ADD5" },
            { "70", "EAN_13" },
            { "71", "EAN_13_ADD2" },
            { "72", "EAN_13_ADD5" },
            { "73", "EAN_8" },
            { "74", "EAN_8_ADD2" },
            { "75", "EAN_8_ADD5" },
            { "76", "Code39" },
            { "77", "Code39_Full_ASCII" },
            { "78", "Italian_Pharmaceutical" },
            { "79", "Codabar" },
            { "80", "Codabar_ABC" },
            { "81", "Codabar_CX" },
            { "82", "Industrial_2of5" },
            { "83", "Interleaved_2of5" },
            { "84", "S_Code" },
            { "85", "Matrix_2of5" },
            { "86", "Chinese_Post" },
            { "87", "IATA" },
            { "88", "MSI_Plessey" },
            { "89", "Telepen" },
            { "90", "UK_Plessey" },
            { "91", "Code_128" },
            { "92", "Code_93" },
            { "93", "Code_11" },
            { "94", "Korean_Postal" },
            { "95", "Intelligent_Mail" },
            { "96", "POSTNET" },
            { "97", "GS1_Databar" },
            { "98", "CC_A" },
            { "99", "CC_B" },
            { "100", "CC_C" },
            { "101", "Codablock_F" },
            { "102", "DataMatrix" },
            { "103", "Aztec" },
            { "104", "Chinese_Sensible" },
            { "105", "QR_code" },
            { "106", "Micro_QR_Code" },
            { "107", "Maxi_Code" },
            { "108", "MicroPDF417" },
            { "109", "OCR" }
        };

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // Only intents with the configured action are parsed. Any other intent is
                // forwarded with its DataString and a null type.
                if (intent.Action.Equals(IntentAction))
                {
                    string scanData = "";
                    string barcodeScanType = "";
                    string source = intent.GetStringExtra(SOURCE_TAG);
                    // A missing source extra counts as "scanner". In the maker table, only ZEBRA
                    // defines a source key.
                    if (source == null)
                        source = "scanner";

                    String data = intent.GetStringExtra(DATA_STRING_TAG);
                    String state = SCAN_STATE != null ? intent.GetStringExtra(SCAN_STATE) : "ok";

                    // Empty or missing data leaves both scanData and barcodeScanType empty, but
                    // the event below is still raised.
                    if (source.Equals("scanner") && data != null && data.Length > 0)
                    {
                        barcodeScanType = intent.GetStringExtra(LABEL_TYPE_TAG);
                        // A missing or empty label type becomes "Unknown". A known code becomes
                        // its name, and any other value is kept as received.
                        if (barcodeScanType != null && barcodeScanType.Length > 0)
                        {
                            if (SymbologyDict.ContainsKey(barcodeScanType))
                            {
                                barcodeScanType = SymbologyDict[barcodeScanType];
                            }
                        }
                        else
                            barcodeScanType = "Unknown";

                        scanData = data;
                    }
                    // Raised for every intent with the configured action, including empty reads
                    // that carry ("", "").
                    scanDataReceived?.Invoke(this, new StatusEventArgs(scanData, barcodeScanType));
                }
                else
                {
                    scanDataReceived?.Invoke(this, new StatusEventArgs(intent.DataString, null));
                }
            }
            catch (Exception ex)
            {
                // Handlers are still notified on failure, with the intent's DataString and a null
                // type, before the error is reported.
                scanDataReceived?.Invoke(this, new StatusEventArgs(intent.DataString, null));
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Stops scanning and unregisters the receiver through the service singleton before the
        /// base class releases the Java peer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            BarcodeScanService.DisposeScanner();
            base.Dispose(disposing);
        }
    }
}
