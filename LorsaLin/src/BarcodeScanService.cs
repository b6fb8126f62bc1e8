/*
 * Bridges a platform scanning service, resolved through the Xamarin.Forms DependencyService, to an
 * EventDataRead event that carries a BarcodeModel. The constructor subscribes to ScanDataCollected
 * once and records whether the service was found. StartScan and StopScan forward to the service.
 */
using LorsaLin.BarcodeReaders;
using System;
using Xamarin.Forms;

namespace LorsaLin
{
    // Event argument
    public class BarcodeScannerEventArgs : EventArgs
    {
        public BarcodeModel BC;

        /// <summary>
        /// False when BC is null, so handlers can test Success without checking BC first.
        /// </summary>
        public bool Success => BC != null && BC.Success;

        public BarcodeScannerEventArgs(BarcodeModel bc)
        {
            BC = bc;
        }
    }

    // Barcode Reader Service
    public class BarcodeScanService
    {   public event EventHandler<BarcodeScannerEventArgs> EventDataRead;

        public bool IsReaderInitialized { get; private set; }
        public bool IsReaderReady => IsReaderInitialized;

        public BarcodeScanService()
        {
            try
            {
                IBarcodeScanService scanService = DependencyService.Get<IBarcodeScanService>();
                if (scanService != null)
                {
                    // On each notification the handler pulls the current DataReceived and
                    // BarcodeType from the service, so the service must set them before firing the
                    // event.
                    scanService.ScanDataCollected += delegate
                    {
                        string Data = DependencyService.Get<IBarcodeScanService>().DataReceived;
                        string BT = DependencyService.Get<IBarcodeScanService>().BarcodeType;
                        var barcode = new BarcodeModel() { Data = Data, SymbologyName = BT };
                        EventDataRead?.Invoke(this, new BarcodeScannerEventArgs(barcode));
                    };
                    IsReaderInitialized = true;
                }
                else
                    IsReaderInitialized = false;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, and the reader stays uninitialized.
                App.TrackError(ex, ".ctor");
            }
        }

        public void StartScan()
        {
            // Throws if no IBarcodeScanService is registered; check IsReaderReady before calling.
            DependencyService.Get<IBarcodeScanService>().StartScan();
        }

        public void StopScan()
        {
            DependencyService.Get<IBarcodeScanService>().StopScan();
        }

        void scanService_OnStatusChanged(object sender, string e)
        {

        }

        void scanService_OnScanDataCollected(object sender, StatusEventArgs e)
        {

        }
    }
}
