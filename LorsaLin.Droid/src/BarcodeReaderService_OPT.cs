/*
 * Connects a barcode scanner SDK's BarcodeManager to the app's IBarcodeReaderService_OPT, and
 * registers the service with the Xamarin.Forms DependencyService. BarcodeScannerEvents implements
 * the SDK listener and re-raises each callback as a .NET event, and the service constructor
 * subscribes to those events. The constructor builds the manager from the static Context, so the
 * static Init(Context) must run before any instance exists. The instance Init() then attaches the
 * listener, and Pause detaches it. Connect and disconnect callbacks keep bcrServerConnect, which
 * decides whether StopDecode is called. Each read is stored in static fields and announced through
 * ScanDataCollected.
 */
using Android.Content;
using Com.Extbcr.Scannersdk;
using LorsaLin.Droid;
using LorsaLin.Views;
using System;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(LorsaLin.Droid.BarcodeReaderService_OPT))]
namespace LorsaLin.Droid
{
    using BarcodeManager = Com.Extbcr.Scannersdk.BarcodeManager;

    /// <summary>
    /// Derives from Java.Lang.Object so the Java SDK can hold it as its listener. The service
    /// constructor attaches a handler to all six events before Init registers this object with the
    /// manager.
    /// </summary>
    public class BarcodeScannerEvents : Java.Lang.Object, IEventListener
    {
        public event EventHandler OnTimeoutEvent;
        public event EventHandler OnConnectEvent;
        public event EventHandler OnDisconnectEvent;
        public event EventHandler OnStartEvent;
        public event EventHandler OnStopEvent;
        public event EventHandler OnReadDataEvent;

        public void OnTimeout()
        {
            OnTimeoutEvent(this, EventArgs.Empty);
        }

        public void OnConnect()
        {
            OnConnectEvent(this, EventArgs.Empty);
        }

        public void OnDisconnect()
        {
            OnDisconnectEvent(this, EventArgs.Empty);
        }

        public void OnStart()
        {
            OnStartEvent(this, EventArgs.Empty);
        }

        public void OnStop()
        {
            OnStopEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps the SDK's BarcodeData in ReadDataEventArgs so the read handler can cast the plain
        /// EventArgs back and reach the decoded text and code id.
        /// </summary>
        public void OnReadData(BarcodeData bcrData)
        {
            OnReadDataEvent(this, new ReadDataEventArgs(bcrData));
        }

        /// <summary>
        /// Image buffer callbacks are received and dropped, and no event is raised for them.
        /// </summary>
        public void OnImgBuffer(byte[] p0, int p1)
        {
        }
    }

    public class BarcodeReaderService_OPT : IBarcodeReaderService_OPT
    {
        /// <summary>
        /// Set once by the static Init(Context). Read by the constructor and by StartScan and
        /// StopScan.
        /// </summary>
        private static Context _context;

        public static BarcodeReaderService_OPT SCANNER;

        /// <summary>
        /// Static, so every instance shares the manager built by the most recent constructor call.
        /// </summary>
        private static BarcodeManager BMOpticon;
        private static BarcodeScannerEvents bcrScannerEvents;
        /// <summary>
        /// True only between an OnConnect and the next OnDisconnect callback. Decode and trigger
        /// stop calls are skipped while it is false.
        /// </summary>
        public bool bcrServerConnect = false;

        /// <summary>
        /// Backed by a static field, so every instance reports the most recent scan, whichever
        /// instance received it.
        /// </summary>
        public string DataReceived
        {
            get { return _DataReceived; }
            set { _DataReceived = value; }
        }

        public bool IsReaderReady
        {
            get { return _IsReaderReady; }
            set { _IsReaderReady = value; }
        }

        public string BarcodeType
        {
            get { return _BarcodeType; }
            set {  _BarcodeType = value; }
        }

        /// <summary>
        /// The event is static, but it is exposed through an instance property. Assigning through
        /// the setter replaces the whole handler list instead of adding one handler.
        /// </summary>
        public static event System.ComponentModel.PropertyChangedEventHandler _ScanDataCollected;
        public System.ComponentModel.PropertyChangedEventHandler ScanDataCollected
        { get { return _ScanDataCollected; } set { _ScanDataCollected = value; } }

        public static void Init(Context context)
        {
            _context = context;
        }

        bool _bRegistered;
        private static string _DataReceived;
        private static bool _IsReaderReady;
        private static string _BarcodeType;

        /// <summary>
        /// Stores the text and type before notifying, so handlers can read DataReceived and
        /// BarcodeType as soon as the "Data" notification arrives.
        /// </summary>
        private void ScanDataReceived(StatusEventArgs data)
        {
            DataReceived = data.Data;
            BarcodeType = data.BarcodeType;
            ScanDataCollected?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Data"));
        }

        /// <summary>
        /// Uses the start action that BarcodeScanService copied into BarcodeScanReceiver, not the
        /// SDK manager. Any failure is passed to App.TrackError.
        /// </summary>
        public void StartScan()
        {
            try
            {
                Intent intent = new Intent(BarcodeScanReceiver.INTENT_START_SCAN);
                _context.SendBroadcast(intent);
            }
            catch (Exception ex)
            { App.TrackError(ex); }
        }

        public void StopScan()
        {
            try
            {
                Intent intent = new Intent(BarcodeScanReceiver.INTENT_STOP_SCAN);
                _context.SendBroadcast(intent);
            }
            catch (Exception ex)
            { App.TrackError(ex); }
        }

        /// <summary>
        /// Decoding and the trigger are stopped only while connected. The listener is removed and
        /// the manager deinitialised in every case, so Init() must run again before reads arrive.
        /// </summary>
        public void Pause()
        {
            try
            {
                if (BMOpticon == null)
                    return;

                if (bcrServerConnect == true)
                {
                    BMOpticon.StopDecode();
                    BMOpticon.StopTrigger();
                }
                BMOpticon.RemoveListener();
                BMOpticon.Deinit();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public BarcodeReaderService_OPT()
        {
            BMOpticon = new BarcodeManager(_context);

            bcrScannerEvents = new BarcodeScannerEvents();
            bcrScannerEvents.OnTimeoutEvent += _bcrScannerEvents_OnTimeoutEvent;
            bcrScannerEvents.OnConnectEvent += _bcrScannerEvents_OnConnectEvent;
            bcrScannerEvents.OnDisconnectEvent += _bcrScannerEvents_OnDisconnectEvent;
            bcrScannerEvents.OnStartEvent += _bcrScannerEvents_OnStartEvent;
            bcrScannerEvents.OnStopEvent += _bcrScannerEvents_OnStopEvent;
            bcrScannerEvents.OnReadDataEvent += _bcrScannerEvents_OnReadDataEvent;
        }

        /// <summary>
        /// Must follow construction: it initialises the manager and then adds the listener whose
        /// events the constructor already wired.
        /// </summary>
        public void Init()
        {
            try
            {
                BMOpticon.Init();
                BMOpticon.AddListener(bcrScannerEvents);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// On timeout, the pending decode is stopped only if the scanner server is connected.
        /// </summary>
        private void _bcrScannerEvents_OnTimeoutEvent(object sender, EventArgs e)
        {
            if (bcrServerConnect == true)
                BMOpticon.StopDecode();
        }

        private void _bcrScannerEvents_OnConnectEvent(object sender, EventArgs e)
        {
            bcrServerConnect = true;
        }

        private void _bcrScannerEvents_OnDisconnectEvent(object sender, EventArgs e)
        {
            bcrServerConnect = false;
        }

        private void _bcrScannerEvents_OnStartEvent(object sender, EventArgs e)
        {
        }

        private void _bcrScannerEvents_OnStopEvent(object sender, EventArgs e)
        {
        }

        private void _bcrScannerEvents_OnReadDataEvent(object sender, EventArgs bcrData)
        {
            // The cast holds because OnReadData always raises this event with a ReadDataEventArgs.
            ReadDataEventArgs data = (ReadDataEventArgs)bcrData;
            string code = data.P0.Text;
            string codeID = CodeID.CodeIDtoString(data.P0.CodeID);

            // The SDK code id is turned into a name by CodeID.CodeIDtoString and passed as the
            // barcode type.
            ScanDataReceived(new StatusEventArgs( code, codeID) );

            // Decoding is stopped after each delivered read while connected.
            if (bcrServerConnect == true)
                BMOpticon.StopDecode();
        }
    }
}
