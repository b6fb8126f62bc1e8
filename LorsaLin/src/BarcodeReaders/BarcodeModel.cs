/*
 * Models one scan. BarcodeModel holds the reader's decoded text and symbology,
 * BarcodeReaderEventArgs builds it from a Honeywell BarcodeDataArgs, and ParsedBarcodeModel copies
 * it and runs BarcodeDefs.ParseBarcode to fill a field map. GetParsedBarcode and
 * ParsedBarcodeModel.Parse are the two routes from an event to parsed fields; GetParsedBarcode
 * returns null for an empty scan.
 */
using Honeywell.AIDC.CrossPlatform;

using DalraRel;

using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace LorsaLin.BarcodeReaders
{
    public class BarcodeModel : IBarcodeModel
    {
        private string _Data;
        public uint SymbologyType { get; set; }
        public string SymbologyName { get; set; }
        public DateTime TimeStamp { get; set; }
        public string ErrorMessage { get; set; }

        public string Data
        {
            get => _Data;
            // Carriage returns and line feeds are dropped on every assignment, so a reader suffix
            // such as "ABC\r\n" is stored as "ABC" and never reaches the parser.
            set => _Data = value?.Replace("\r", "").Replace("\n", "");
        }

        public bool Success
        {
            get
            {
                // Depends only on Data being non-blank; ErrorMessage is not consulted.
                return !string.IsNullOrWhiteSpace(Data);
            }
        }
    }

    public class ParsedBarcodeModel : BarcodeModel
    {
        public Dictionary<DalraRel.EN_BARCODE_FIELDS, object> Vals { get; private set; }

        /// <summary>
        /// True whenever parsing ran on non-blank data, since BUFFER is always added.
        /// </summary>
        public bool IsParsed => Vals != null && Vals.Count > 0;

        /// <summary>
        /// True only for scans that took the printer-prefix branch, since only that branch adds
        /// PRINTERID.
        /// </summary>
        public bool IsPrinterSet => IsParsed && Vals.ContainsKey(EN_BARCODE_FIELDS.PRINTERID);

        public string ParsedPrinterCode
        {
            get
            {
                if (!IsParsed || !Vals.ContainsKey(EN_BARCODE_FIELDS.PRINTERID)) return null;

                return Vals[EN_BARCODE_FIELDS.PRINTERID].ToString();
            }
        }

        public ParsedBarcodeModel(BarcodeModel barcodeModel)
        {
            Data = barcodeModel.Data;
            TimeStamp = barcodeModel.TimeStamp;
            SymbologyName = barcodeModel.SymbologyName;
            SymbologyType = barcodeModel.SymbologyType;
            ErrorMessage = barcodeModel.ErrorMessage;

            if (barcodeModel != null && barcodeModel.Success)
            {
                // For CODE39 scans every "%V" becomes '@' before parsing, so "X%V1%V2" is parsed
                // as "X@1@2" and its document fields can be split.
                if (this.SymbologyName.ToUpper() == "CODE39")
                {
                    this.Data = Data.Replace("%V", "@");
                }

                Vals = BarcodeDefs.ParseBarcode(this.Data);
            }
        }

        /// <summary>
        /// Unlike the copy constructor, this one parses without a Success check or CODE39 handling
        /// and stamps the current local time.
        /// </summary>
        public ParsedBarcodeModel(string barcode) 
        {
            Data = barcode;

            Vals = BarcodeDefs.ParseBarcode(this.Data);

            TimeStamp = DateTime.Now;
        }

        public static ParsedBarcodeModel Parse(BarcodeReaderEventArgs args)
        {
            // Goes through the copy constructor, so the CODE39 replacement applies.
            return new ParsedBarcodeModel(args.BC);
        }
    }

    public class BarcodeReaderEventArgs : EventArgs
    {
        public BarcodeModel BC;

        public bool Success
        {
            get
            {
                return BC != null && BC.Success;
            }
        }

        public BarcodeReaderEventArgs(BarcodeDataArgs e)
        {
            BC = new BarcodeModel()
            {
                Data = e.Data,
                SymbologyName = e.SymbologyName,
                SymbologyType = e.SymbologyType,
                TimeStamp = e.TimeStamp
            };
        }

        public BarcodeReaderEventArgs()
        {

        }

        public ParsedBarcodeModel GetParsedBarcode()
        {
            // Returns null rather than a model when there is no non-blank scan, so callers must
            // check for null.
            if(BC != null && BC.Success)
            {
                return new ParsedBarcodeModel(BC);
            }

            return null;
        }
    }
}
