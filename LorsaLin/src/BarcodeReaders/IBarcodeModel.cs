/*
 * Declares the barcode event kinds and a scan record holding the decoded data, its symbology code
 * and name, and the capture time.
 */
using System;

namespace LorsaLin.BarcodeReaders
{
    public enum EN_BC_EVENTS
    {
        CHECKIN_DOC,      
        OUT_DOC,
        SETPRINTER,
        UDC,
        BARCODE,
        POSTAZIONE,
        EAN128
    }

    public interface IBarcodeModel
    {
        string Data { get; set; }
        UInt32 SymbologyType { get; set; }
        string SymbologyName { get; set; }
        DateTime TimeStamp { get; set; }
    }
}
