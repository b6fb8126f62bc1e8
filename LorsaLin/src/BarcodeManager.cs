/*
 * Routes scans from the device's barcode hardware to the rest of the app through one lazily
 * created singleton. The constructor picks a reader type from App.MANUFACTORER and subscribes one
 * of two handlers to it. Both handlers end in the private Elaborate, which first gives the raw
 * text to EvDataReceived subscribers. Then, when MessagingEnabled is true, it broadcasts one of
 * three things over MessagingCenter: a printer assignment, a parsed GS1-128 field map or the plain
 * string. Init must store the platform context before Start, because the Honeywell reader is
 * initialised with it. Start, Pause, Resume, Close, Dispose and Reset switch on the same
 * manufacturer value and act on the static reader fields.
 */
using LorsaLin.BarcodeReaders;
using DalraRel;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorsaLin
{
    public class BarcodeManager
    {
        //flag que nos indica que vamos a usar el JAR de AiDC SDK de Opticon para Xamarin
        private const bool UseOptJarSdk = true;

        /// <summary>
        /// The constructor assigns a reader chosen by manufacturer. Because these fields are
        /// static, each new instance overwrites what the previous one set.
        /// </summary>
        private static BarcodeReader_CK BCREADER_CK;
        private static BarcodeReader_OPT BCREADER_OPT;

        private static BarcodeScanService BCSCANSERVICE;

        /// <summary>
        /// Stays null until Init is called. Start passes it unchanged to the Honeywell reader's
        /// Init.
        /// </summary>
        public static object Context;

        /// <summary>
        /// Chiamata da App_Android
        /// </summary>
        public static void Init(object context)
        {
            BarcodeManager.Context = context;
        }

        private static BarcodeManager _Instance = null;
        /// <summary>
        /// Created on first access and reused afterwards; NewInstance replaces it.
        /// </summary>
        public static BarcodeManager Instance
        {
            get
            {
                if (_Instance != null)
                    return _Instance;
                _Instance = new BarcodeManager();
                return _Instance;
            }
        }

        /// <summary>
        /// Si forza la reistanziazione per gli sviluppi isolati (pagine con barcode ma non presenti nell'app)
        /// </summary>
        public static void NewInstance()
        {
            // The previous instance is disposed before the constructor reassigns the static reader
            // fields. On the first call _Instance is null and nothing is disposed.
            _Instance?.Dispose();
            _Instance = new BarcodeManager();
        }

        private BarcodeManager()
        {
            // Honeywell and any unlisted manufacturer get BarcodeReader_CK with the handler that
            // requires a parsed barcode. Zebra, Archos and Alps share BarcodeScanService, and
            // Opticon gets BarcodeReader_OPT; these readers use the handler that only checks for
            // non-null data.
            switch (App.MANUFACTORER)
            {
                case EN_MANUFACTORER.HONEYWELL:
                    BCREADER_CK = new BarcodeReader_CK();
                    BCREADER_CK.EventDataRead += BCREADER_EventDataRead;
                    break;
                case EN_MANUFACTORER.ZEBRA:
                case EN_MANUFACTORER.ARCHOS:
                case EN_MANUFACTORER.ALPS:
                    BCSCANSERVICE = new BarcodeScanService();
                    BCSCANSERVICE.EventDataRead += BCSCANNER_EventDataRead;
                    break;
                case EN_MANUFACTORER.OPTICON:
                    BCREADER_OPT = new BarcodeReader_OPT();
                    BCREADER_OPT.EventDataRead += BCSCANNER_EventDataRead;
                    break;
                default:
                    BCREADER_CK = new BarcodeReader_CK();
                    BCREADER_CK.EventDataRead += BCREADER_EventDataRead;
                    break;
            }
        }

        /// <summary>
        /// The parsed model is built first in every case, but Elaborate runs only when the raw data
        /// is not null.
        /// </summary>
        private async void BCSCANNER_EventDataRead(object sender, BarcodeScannerEventArgs e)
        {
            string data = e.BC.Data;
            ParsedBarcodeModel pb = new ParsedBarcodeModel(e.BC);
            if (data != null)
            {
                await this.Elaborate(pb);
            }
        }

        /// <summary>
        /// Ascoltatore del barcode: può stare a più livelli (utile per i popup)
        /// </summary>
        public event DlgDataReceived EvDataReceived;
        public delegate void DlgDataReceived(string data);

        /// <summary>
        /// When false, Elaborate returns right after notifying EvDataReceived subscribers, so no
        /// MessagingCenter message is sent.
        /// </summary>
        bool _MessagingEnabled = true;
        public bool MessagingEnabled
        {
            get
            {
                return _MessagingEnabled;
            }
            set
            {
                _MessagingEnabled = value;
            }
        }


        public bool IsReaderOpened
        {
            get
            {
                // The Zebra, Archos and Alps group is reported through BarcodeScanService, as is
                // any other manufacturer besides Honeywell and Opticon. Each case is false while
                // its reader object is null.
                switch (App.MANUFACTORER)
                {
                    case EN_MANUFACTORER.HONEYWELL:
                        return (BCREADER_CK != null && BCREADER_CK.IsReaderReady);
                    case EN_MANUFACTORER.OPTICON:
                        return (BCREADER_OPT != null && BCREADER_OPT.IsReaderReady);
                    default:
                        return (BCSCANSERVICE != null && BCSCANSERVICE.IsReaderReady);
                }
            }
        }

        public async System.Threading.Tasks.Task<Outcome<bool, Exception>> Start()
        {
            try
            {
                // Only Honeywell and Opticon need explicit set-up here. For other manufacturers
                // Start succeeds without touching the reader. An exception from Init or
                // OpenBarcodeReader is returned inside the Outcome, not thrown.
                switch (App.MANUFACTORER)
                {
                    case EN_MANUFACTORER.HONEYWELL:
                        // Context must already have been set through Init; nothing here checks it.
                        await BCREADER_CK.Init(BarcodeManager.Context);
                        BCREADER_CK.OpenBarcodeReader();
                        break;
                    case EN_MANUFACTORER.OPTICON:
                        BCREADER_OPT?.Init();
                        break;

                    default:
                        break;
                }
                return new Outcome<bool, Exception>(true);
            }
            catch (Exception ex)
            {
                return new Outcome<bool, Exception>(ex);
            }
        }

        public async System.Threading.Tasks.Task Close()
        {
            try
            {
                // Only the Honeywell reader is closed. Errors are logged through App.TrackError
                // and not rethrown.
                switch (App.MANUFACTORER)
                {
                    case EN_MANUFACTORER.HONEYWELL: 
                        await BCREADER_CK.CloseBarcodeReader();
                        break;
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void Resume()
        {
            try
            {
                // Only the Opticon reader reacts to the app resuming. It re-runs the same Init
                // that Start uses, and failures are only logged.
                if (App.MANUFACTORER == EN_MANUFACTORER.OPTICON)
                {
                    BCREADER_OPT?.Init();
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void Pause()
        {
            try
            {
                // Counterpart of Resume: it pauses the Opticon reader, logs failures, and does
                // nothing for other manufacturers.
                if (App.MANUFACTORER == EN_MANUFACTORER.OPTICON)
                {
                    BCREADER_OPT?.Pause();
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public async System.Threading.Tasks.Task<Outcome<int, Exception>> Dispose()
        {
            // Honeywell returns the reader's own Outcome. The other paths stop scanning and return
            // an Outcome wrapping 0. The reader objects stay in the static fields after this.
            switch (App.MANUFACTORER)
            {
                case EN_MANUFACTORER.HONEYWELL: return await BCREADER_CK.DisposeBarcodeReader();
                case EN_MANUFACTORER.OPTICON:
                    BCREADER_OPT.StopScan();
                    break;
                default:
                    BCSCANSERVICE?.StopScan();
                    break;
            }
            return new Outcome<int, Exception>(0);
        }

        public async System.Threading.Tasks.Task<Outcome<bool, Exception>> Reset()
        {
            // Works on the singleton from Instance, which need not be this object. A failed
            // dispose is only logged, and Start runs anyway, so Start's Outcome is the one
            // returned.
            var r1 = await Instance.Dispose();
            if(r1.Event != OutcomeEvents.success)
            {
                App.TrackError(r1.Error);
            }
            return await Instance.Start();
        }

        /// <summary>
        /// Unlike the scan-service handler, this one needs the reader to have produced a model with
        /// IsParsed set. Other reads are dropped.
        /// </summary>
        private async void BCREADER_EventDataRead(object sender, BarcodeReaders.BarcodeReaderEventArgs e)
        {
            ParsedBarcodeModel parsedBarcode = e.GetParsedBarcode();
            if (parsedBarcode != null && parsedBarcode.IsParsed)
            {
                await this.Elaborate(parsedBarcode);
            }
        }

        /// <summary>
        /// Splits a GS1-128 string on GS (ASCII 29) and reads fixed-length application identifiers
        /// from each part. For example, "0012345678901234567837" followed by "05" gives SSCC
        /// "123456789012345678" and COLLI "5". Any exception, including a duplicate key or a field
        /// shorter than its AI's fixed length, returns null.
        /// </summary>
        private Dictionary<en_barcode_fields, object> ParseBarcode128(string barcode)
        {

            // Read position inside the current part; it is reset to 0 for each part.
            int i = 0;
            string x = "";
            string prefix;
            string prefix4;
            Dictionary<en_barcode_fields, object> Results = new Dictionary<en_barcode_fields, object>();
            // Counts loop passes across all parts together and is never reset. After ten passes in
            // total the current part is abandoned, and each later part stops at its first pass.
            int cicliK = 0;

            try
            {
                // BUFFER holds the whole input, so a result that reaches the return is never
                // empty.
                Results.Add(en_barcode_fields.BUFFER, barcode);

                // ASCII 29 is the GS group separator that ends variable-length fields.
                char sep = (char)29;

                var barcodeParts = barcode.Split(sep);

                foreach (string barcodePart in barcodeParts)
                {
                    i = 0;

                    while (i < barcodePart.Length)
                    {
                        cicliK++;
                        if (cicliK > 10)
                        {
                            break;
                            
                        }
                        // x is everything from the read position to the end of the part. The
                        // prefixes are clipped with Math.Min so that a one-character tail does not
                        // throw here.
                        x = barcodePart.Substring(i); //Il "vecchio" barcode GS1
                        prefix = x.Substring(0, Math.Min(2, x.Length));
                        prefix4 = x.Substring(0, Math.Min(4, x.Length));

                        // An 18-char barcode is taken as a bare SSCC with no AI, and a 20-char
                        // remainder starting with "00" as AI 00 plus SSCC.
                        if (x.Length == 18 && x == barcode)
                        {
                            Results.Add(en_barcode_fields.SSCC, x);
                            i += 18;
                        }
                        else if (x.Length == 20 && prefix == "00")
                        {
                            Results.Add(en_barcode_fields.SSCC, x.Substring(2, 18));
                            i += 20;
                        }
                        else
                        {

                            // Each case consumes its AI plus its fixed data length and continues
                            // the loop. For example, "0112345678901234" stores SSCC14
                            // "12345678901234" and advances 16.
                            switch (prefix)
                            {
                                case "00":
                                    Results.Add(en_barcode_fields.SSCC, x.Substring(2, 18));
                                    i += 20;
                                    continue;
                                case "01":
                                    Results.Add(en_barcode_fields.SSCC14, x.Substring(2, 14));
                                    i += 16;
                                    continue;
                                case "02":
                                    Results.Add(en_barcode_fields.CODPRD, x.Substring(2, 14));
                                    i += 16;
                                    continue;
                                case "10":
                                    // With more than one part, the lot runs to the end of its
                                    // part. In a single-part barcode it is capped at 20
                                    // characters: "10ABC" gives lot "ABC" and ends the part, while
                                    // a longer remainder gives 20 characters and advances 22.
                                    if (barcodeParts.Length > 1) //Basta leggerlo fino alla fine, non ci sono separatori di sorta
                                    {
                                        Results.Add(en_barcode_fields.LOTTO, x.Substring(2));
                                        i = barcodePart.Length;
                                        continue;
                                    }
                                    if (i + 2 + 20 <= barcodePart.Length)
                                    {
                                        Results.Add(en_barcode_fields.LOTTO, x.Substring(2, 20));
                                        i += 22;
                                    }
                                    else
                                    {
                                        Results.Add(en_barcode_fields.LOTTO, x.Substring(2));
                                        i = barcodePart.Length;
                                    }
                                    continue;
                                case "17":
                                    // Assigned with the indexer, so it does not throw when
                                    // DATASCAD6 already exists.
                                    Results[en_barcode_fields.DATASCAD6] = x.Substring(2, 6);
                                    i += 8;
                                    continue;
                                // AIs 15 and 17 both map to DATASCAD6: in one barcode with both,
                                // the expiry date (17) is kept.
                                case "15":
                                    if (!Results.ContainsKey(en_barcode_fields.DATASCAD6))
                                        Results.Add(en_barcode_fields.DATASCAD6, x.Substring(2, 6));
                                    i += 8;
                                    continue;
                                case "37":
                                    // The count runs to the end of the part with leading zeros
                                    // removed. "3700012" gives "12", and "3700" gives an empty
                                    // string.
                                    Results.Add(en_barcode_fields.COLLI, x.Substring(2).TrimStart('0'));
                                    i = barcodePart.Length;
                                    continue;
                                case "91":
                                    // AI 91 also takes the rest of its part, with no length limit.
                                    Results.Add(en_barcode_fields.DATA1, x.Substring(2));
                                    i = barcodePart.Length;
                                    continue;

                            }
                            // Reached only when no two-character AI matched. The weight AIs need
                            // four characters: "3102000150" stores PESO2DEC "000150" and advances
                            // 10.
                            switch (prefix4)
                            {
                                case "3102":
                                    Results.Add(en_barcode_fields.PESO2DEC, x.Substring(4, 6));
                                    i += 10;
                                    continue;
                                case "3103":
                                    Results.Add(en_barcode_fields.PESO3DEC, x.Substring(4, 6));
                                    i += 10;
                                    continue;
                            }
                            // An unrecognised prefix ends the current part, skipping whatever
                            // follows it up to the next GS.
                            i = barcodePart.Length;
                        }
                    }
                }

                return Results;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// genera una data_received e manda un messaggio alla main
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="barcodeType"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task Elaborate(string barcode, string barcodeType)
        {
            // Blank or whitespace input is ignored. Otherwise the text and symbology name are
            // wrapped so that a string from a caller takes the same path as a hardware scan.
            if (string.IsNullOrWhiteSpace(barcode)) return;
            BarcodeModel bm = new BarcodeModel();
            bm.Data = barcode;
            bm.SymbologyName = barcodeType;
            ParsedBarcodeModel pb = new ParsedBarcodeModel(bm);
            await this.Elaborate(pb);
        }

        /// <summary>
        /// Subscribers to EvDataReceived always get the raw data, even when MessagingEnabled is
        /// false. Printer labels take priority over GS1 parsing, and a GS1 result is broadcast whenever
        /// ParseBarcode128 does not fail (its map always holds BUFFER).
        /// </summary>
        private async System.Threading.Tasks.Task Elaborate(ParsedBarcodeModel barcodeData)
        {
            // Reads whose model is not Success are dropped before any listener hears of them.
            if (barcodeData.Success)
            {
                //Codice autonomo che va necessariamente eseguito (es.: per le popup)
                if (EvDataReceived != null)
                {
                    EvDataReceived?.Invoke(barcodeData.Data);
                }

                //Se non c'è nessun contesto valido in cui operare, non eseguo alcuna azione
                if (!MessagingEnabled) 
                    return;


                //Se è un'etichetta pallet da stampante: imposto la stampante scelta
                if (barcodeData.IsPrinterSet)
                {
                    //Imposto la resta dei parametri di esecuzione
                    string printerCode = barcodeData.ParsedPrinterCode;
                    // SetPrinter returns null when offline or on failure. Then no SETPRINTER
                    // message is sent, but the scan is still consumed and goes no further.
                    var op = await SetPrinter(printerCode);
                    //Invio il messaggio di avvenuta asseganzione
                    if (op != null && op.Success)
                    {
                        MessagingCenter.Send<PrintersModelResponse>(op, EN_BC_EVENTS.SETPRINTER.ToString());
                    }
                    return;
                }
                else if (barcodeData.SymbologyName == "GS1_128" || barcodeData.SymbologyName == "EAN_128")
                {
                    // This branch parses the raw BUFFER text itself and sends nothing when
                    // ParseBarcode128 returns null.
                    var RetD = ParseBarcode128(barcodeData.Vals[EN_BARCODE_FIELDS.BUFFER].ToString());
                    if (RetD != null && RetD.Count > 0)
                    {
                        MessagingCenter.Send<Dictionary<en_barcode_fields, object>>(RetD, EN_BC_EVENTS.EAN128.ToString());
                    }
                    return;
                }
                else
                {
                    // Any other symbology is broadcast as its raw BUFFER text under the BARCODE
                    // event name.
                    string barcode = barcodeData.Vals[EN_BARCODE_FIELDS.BUFFER].ToString();
                    MessagingCenter.Send<string>(barcode, EN_BC_EVENTS.BARCODE.ToString());
                }

            }
        }

        public async System.Threading.Tasks.Task<PrintersModelResponse> SetPrinter(string printerCode)
        {
            // Without network no request is made, and callers get null just as for a failed call.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return null;
            }
            try
            {
                var res = await RemoteDataManager.Instance.UtlDataService.SetPrinter(printerCode);
                if (res.Event == OutcomeEvents.success)
                {
                    // On success the chosen printer becomes the user's default and the session is
                    // saved, so SelectedPrinterCode and SelectedPrinterId reflect it.
                    SessionManager.Instance.SetDefaultUserPrinter(res.Element.SelectedPrinterCode, res.Element.SelectedPrinterId);

                    return res.Event == OutcomeEvents.success ? res.Element : null;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return null;
            }
        }

    }
}
