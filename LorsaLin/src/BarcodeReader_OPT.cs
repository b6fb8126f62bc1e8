/*
 * Wraps a platform barcode reader, obtained through the Xamarin.Forms DependencyService, and
 * re-raises each scan as an EventDataRead event that carries a BarcodeModel. The constructor looks
 * up the service once and subscribes to its ScanDataCollected event. It sets IsReaderInitialized
 * only when that lookup succeeds. Init, Pause, StartScan and StopScan each look up the service
 * again and forward the call to it.
 */
using LorsaLin.BarcodeReaders;
using System;
using Xamarin.Forms;

namespace LorsaLin
{
    /// <summary>
    /// Holds a barcode's text and type, which are set only through the constructor.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        string barcodeData, barcodeType;

        public StatusEventArgs(string dataIn, string barcodeTypeIn)
        {
            barcodeData = dataIn;
            barcodeType = barcodeTypeIn;
        }

        public string Data
        {
            get
            {
                return barcodeData;
            }
        }

        public string BarcodeType
        {
            get
            {
                return barcodeType;
            }
        }
    }


    public class BarcodeReader_OPT
    {
        public event EventHandler<BarcodeScannerEventArgs> EventDataRead;

        public bool IsReaderInitialized { get; private set; }
        /// <summary>
        /// True only if the constructor found a registered service and subscribed to it. It stays
        /// false when no implementation is registered or the constructor threw.
        /// </summary>
        public bool IsReaderReady => IsReaderInitialized;

        public BarcodeReader_OPT()
        {
            try
            {
                IBarcodeReaderService_OPT scanService = DependencyService.Get<IBarcodeReaderService_OPT>();
                if (scanService != null)
                {
                    // The handler ignores its event arguments and reads DataReceived and
                    // BarcodeType from the service, so the service must set both before it raises
                    // ScanDataCollected.
                    scanService.ScanDataCollected += delegate
                    {
                        string Data = DependencyService.Get<IBarcodeReaderService_OPT>().DataReceived;
                        string BT = DependencyService.Get<IBarcodeReaderService_OPT>().BarcodeType;
                        var barcode = new BarcodeModel() { Data = Data, SymbologyName = BT };
                        // If nothing subscribes to EventDataRead, the scan is dropped.
                        EventDataRead?.Invoke(this, new BarcodeScannerEventArgs(barcode));
                    };
                    IsReaderInitialized = true;
                }
                else
                    IsReaderInitialized = false;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so IsReaderInitialized keeps its default
                // of false.
                App.TrackError(ex, ".ctor");
            }
        }

        public void Init()
        {
                // With no registered service, Get returns null and this call throws, so callers
                // should check IsReaderReady first.
                DependencyService.Get<IBarcodeReaderService_OPT>().Init();
        }
        public void Pause()
        {
            DependencyService.Get<IBarcodeReaderService_OPT>().Pause();
        }

        public void StartScan()
        {
            DependencyService.Get<IBarcodeReaderService_OPT>().StartScan();
        }

        public void StopScan()
        {
            DependencyService.Get<IBarcodeReaderService_OPT>().StopScan();
        }

        void scanService_OnStatusChanged(object sender, string e)
        {

        }

        void scanService_OnScanDataCollected(object sender, StatusEventArgs e)
        {

        }
    }
}
