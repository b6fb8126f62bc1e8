/*
 * Two scanner service contracts with the same data surface: decoded text and barcode type are
 * exposed as properties and announced through a PropertyChanged-style handler, and the second
 * contract adds Init and Pause around StartScan and StopScan.
 */
using System.ComponentModel;

namespace LorsaLin
{
    public interface IBarcodeScanService
    {
        System.ComponentModel.PropertyChangedEventHandler ScanDataCollected { get; set; }
        string DataReceived { get; set; }
        string BarcodeType { get; set; }
        bool IsReaderReady { get; }

        void StartScan();
        void StopScan();
    }

    public interface IBarcodeReaderService_OPT
    {
        PropertyChangedEventHandler ScanDataCollected { get; set; }
        string DataReceived { get; set; }
        string BarcodeType { get; set; }
        bool IsReaderReady { get; }

        void Init();

        void Pause();

        void StartScan();
        void StopScan();
    }
}
