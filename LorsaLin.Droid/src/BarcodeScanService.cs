/*
 * Intent-based scanner service for devices whose scanner software broadcasts each read. The
 * constructor stores itself in the static SCANNER field and calls Init. Init copies the IntentDefs
 * entry for App.MANUFACTORER into BarcodeScanReceiver's static fields, then creates and subscribes
 * a receiver and registers it with the static Context. The static Init(Context) must therefore run
 * first. Each received scan sends a stop broadcast, stores text and type in static fields and
 * raises ScanDataCollected with "Data". NEWLAND devices get an extra configuration broadcast after
 * registration, and DisposeScanner stops scanning and unregisters through SCANNER.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using LorsaLin.Droid;
using LorsaLin.Utilities;
using LorsaLin.Views;
using Xamarin.Forms;
using Environment = Android.OS.Environment;

[assembly: Xamarin.Forms.Dependency(typeof(BarcodeScanService))]
namespace LorsaLin.Droid
{
    public class BarcodeScanService : IBarcodeScanService
    {
        //Android Context
        private static Context _context;

        bool _bRegistered;
        /// <summary>
        /// Static and replaced on every Init, so only the newest receiver is reachable for
        /// unregistering.
        /// </summary>
        private static BarcodeScanReceiver _broadcastReceiver = null;

        /// <summary>
        /// The most recently constructed instance. DisposeScanner reaches the service through this
        /// field.
        /// </summary>
        public static BarcodeScanService SCANNER;

        // Motorola Category: "android.intent.category.DEFAULT"
        // Motorola Action: "barcodescanner.RECVR"

        private static readonly Dictionary<EN_MANUFACTORER, IntentClass> IntentDefs = new Dictionary<EN_MANUFACTORER, IntentClass>() 
        {
            { 
                EN_MANUFACTORER.OPTICON, 
                new IntentClass
                {
                    INTENT_CATEGORY = "com.opticon.decode.wedge.category",
                    INTENT_REGISTER_SCAN = "com.opticon.decode.wedge.action",
                    DATA_STRING_TAG1 = "com.opticon.decode.intentwedge.barcode_data",
                    LABEL_TYPE_TAG = "com.opticon.decode.intentwedge.barcode_type",
                    INTENT_CONFIG_SCAN = "",
                }
            },
                {
                EN_MANUFACTORER.NEWLAND,
                new IntentClass
                {
                    INTENT_CATEGORY = "android.intent.category.DEFAULT",
                    INTENT_REGISTER_SCAN = "nlscan.action.SCANNER_RESULT",
                    DATA_STRING_TAG1 = "CAN_BARCODE1",
                    DATA_STRING_TAG2 = "CAN_BARCODE2",
                    LABEL_TYPE_TAG = "SCAN_BARCODE_TYPE",
                    SCAN_STATE = "SCAN_STATE",
                    INTENT_START_SCAN = "nlscan.action.SCANNER_TRIG",
                    INTENT_STOP_SCAN = "nlscan.action.STOP_SCAN",
                    INTENT_CONFIG_SCAN = "ACTION_BAR_SCANCFG",
                }
            },
            { 
                EN_MANUFACTORER.ZEBRA, 
                new IntentClass
                {
                    SOURCE_TAG = "com.motorolasolutions.emdk.datawedge.source",
                    INTENT_CATEGORY = "android.intent.category.DEFAULT",
                    INTENT_REGISTER_SCAN = "barcodescanner.RECVR",
                    DATA_STRING_TAG1 = "com.solutions.emdk.datawedge.data_string",
                    LABEL_TYPE_TAG = "com.motorolasolutions.emdk.datawedge.label_type",
                    INTENT_START_SCAN = "nlscan.action.SCANNER_TRIG",
                    INTENT_STOP_SCAN = "nlscan.action.STOP_SCAN",
                    INTENT_CONFIG_SCAN = "ACTION_BAR_SCANCFG"

                }
            }
        };

        /// <summary>
        /// Static backing fields, so all instances share the latest scan and the ready flag.
        /// </summary>
        private static string _DataReceived;
        private static bool _IsReaderReady= false;
        private static string _BarcodeType;
        private string PackageName
        {
            get => _context.PackageName;
        }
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
            set { _BarcodeType = value; }
        }

        public static event System.ComponentModel.PropertyChangedEventHandler _ScanDataCollected;
        /// <summary>
        /// The setter assigns the static event, replacing every subscribed handler at once.
        /// </summary>
        public System.ComponentModel.PropertyChangedEventHandler ScanDataCollected
        { get { return _ScanDataCollected; } set { _ScanDataCollected = value; } }

        /// <summary>
        /// MainActivity calls this with ApplicationContext in OnCreate. It must run before the
        /// constructor, because registration and every broadcast use this context.
        /// </summary>
        public static void Init(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// Each construction reruns Init, which builds and registers a fresh receiver and
        /// overwrites the static one.
        /// </summary>
        public BarcodeScanService()
        {
            SCANNER = this;
            SCANNER.Init();
        }

        /// <summary>
        /// Data and type are stored before the notification, so handlers can read them from the
        /// properties right away.
        /// </summary>
        private void ScanDataReceived(StatusEventArgs data)
        {
            DataReceived = data.Data;
            BarcodeType = data.BarcodeType;
            ScanDataCollected?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Data"));
        }

        public void Init()
        {
            try
            {
                SetDeviceScanConfigType();

                //Register BarCode Receiver
                _broadcastReceiver = new BarcodeScanReceiver();
                _broadcastReceiver.scanDataReceived += (object s, StatusEventArgs scanData) =>
                {
                    // A stop broadcast goes out before the data is stored, on every received
                    // intent, including empty reads.
                    StopScan();
                    ScanDataReceived(scanData);
                };

                Enable();
            }
            catch(Exception ex)
            { 
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Must run before RegisterScan, since the IntentFilter is built from the IntentAction it
        /// sets. For an unknown maker, an error is reported and the receiver fields keep their
        /// previous values. Other exceptions are swallowed without reporting.
        /// </summary>
        public void SetDeviceScanConfigType()
        {
            try
            {
                if (!IntentDefs.ContainsKey(App.MANUFACTORER))
                {
                    App.TrackError(new Exception("No barcode defs found"));
                    return;
                }

                IntentClass currentIntentClass = IntentDefs[App.MANUFACTORER];

                BarcodeScanReceiver.IntentAction = currentIntentClass.INTENT_REGISTER_SCAN;
                BarcodeScanReceiver.IntentCategory = currentIntentClass.INTENT_CATEGORY;
                // Only the first data key is copied. The receiver reads scan text from this single
                // extra.
                BarcodeScanReceiver.DATA_STRING_TAG = currentIntentClass.DATA_STRING_TAG1;
                BarcodeScanReceiver.LABEL_TYPE_TAG = currentIntentClass.LABEL_TYPE_TAG;
                // OPTICON and ZEBRA define no SCAN_STATE, so this becomes null and the receiver
                // assumes the "ok" state.
                BarcodeScanReceiver.SCAN_STATE = currentIntentClass.SCAN_STATE;
                BarcodeScanReceiver.SOURCE_TAG = currentIntentClass.SOURCE_TAG;
                BarcodeScanReceiver.INTENT_START_SCAN = currentIntentClass.INTENT_START_SCAN;
                BarcodeScanReceiver.INTENT_STOP_SCAN = currentIntentClass.INTENT_STOP_SCAN;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Registration needs both a receiver and a context. If registration or NEWLAND
        /// configuration throws, IsReaderReady is set to false and the error is reported.
        /// </summary>
        public void Enable()
        {
            try
            {
                if (_broadcastReceiver != null && _context != null)
                {
                    RegisterScan();
                    // Only NEWLAND devices receive the extra configuration broadcast, sent after
                    // the receiver is registered.
                    if (App.MANUFACTORER == EN_MANUFACTORER.NEWLAND)
                        ConfigNewLandScan();
                }
                IsReaderReady = true;
            }
            catch (Exception ex)
            {
                IsReaderReady = false;
                App.TrackError(ex);
            }
        }

        private void RegisterScan()
        {
            try
            {
                var filter = new IntentFilter(BarcodeScanReceiver.IntentAction);
                // The category is added only when it is non-blank, so an empty category leaves an
                // action-only filter.
                if (!string.IsNullOrWhiteSpace(BarcodeScanReceiver.IntentCategory))
                {
                    filter.AddCategory(BarcodeScanReceiver.IntentCategory);
                }


                _context.RegisterReceiver(_broadcastReceiver, filter);
                // Set only after RegisterReceiver returns without throwing.
                _bRegistered = true;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// Static, so BarcodeScanReceiver.Dispose can reach the live service without holding a
        /// reference to it. Failures from the stop broadcast or from unregistering are reported and
        /// not rethrown.
        /// </summary>
        public static void DisposeScanner()
        {
            try
            {
                if (BarcodeScanService.SCANNER != null)
                {
                    SCANNER.StopScan();
                    SCANNER.UnregisterScan();
                }
            }
            catch(Exception ex)
            {
                App.TrackError(ex);
            }
        }
        /// <summary>
        /// Has no catch of its own. An exception from UnregisterReceiver is left to
        /// DisposeScanner's handler, and IsReaderReady then stays unchanged.
        /// </summary>
        private void UnregisterScan()
        {
            _context.UnregisterReceiver(_broadcastReceiver);
            IsReaderReady = false;
        }

        private void ConfigNewLandScan()
        {
            try
            {
                // The configuration is broadcast on the receiver's own action, with the two extras
                // passed exactly as written.
                Intent intent = new Intent(BarcodeScanReceiver.IntentAction);
                intent.PutExtra("EXTRA_SCAN_MODE", 3);
                intent.PutExtra("EXTRA_SCAN_NOTY_SND", 1);
                _context.SendBroadcast(intent);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }
        /// <summary>
        /// The action comes from the maker entry copied by SetDeviceScanConfigType. Errors are
        /// reported, not thrown.
        /// </summary>
        public void StartScan()
        {
            try
            {
                Intent intent = new Intent(BarcodeScanReceiver.INTENT_START_SCAN);
                _context.SendBroadcast(intent);
            }
            catch(Exception ex)
            { App.TrackError(ex); }
        }

        public void StopScan()
        {
            try
            {
                Intent intent = new Intent(BarcodeScanReceiver.INTENT_STOP_SCAN);
                _context.SendBroadcast(intent);
            }
            catch(Exception ex)
            { App.TrackError(ex); }
        }
    }
}
