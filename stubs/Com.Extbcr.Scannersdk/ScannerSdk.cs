// Stand-in for the Opticon scanner SDK (Com.Extbcr.Scannersdk): the device has one reader;
// Init connects a manager to it (OnConnect follows on the UI thread), Deinit disconnects it.
// ScannerDevice.Scan is the trigger: the reader decodes the label and every connected manager's
// listener gets OnReadData on the UI thread, as from the real SDK.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Com.Extbcr.Scannersdk
{
    public interface IEventListener
    {
        void OnConnect();
        void OnDisconnect();
        void OnStart();
        void OnStop();
        void OnTimeout();
        void OnReadData(BarcodeData p0);
        void OnImgBuffer(byte[] p0, int p1);
    }

    public class BarcodeData : Java.Lang.Object
    {
        public BarcodeData(string text, int codeID) { Text = text; CodeID = codeID; }

        public string Text { get; }
        public int CodeID { get; }
    }

    public class ReadDataEventArgs : EventArgs
    {
        public ReadDataEventArgs(BarcodeData p0) { P0 = p0; }

        public BarcodeData P0 { get; }
    }

    public static class CodeID
    {
        public const int CODE39 = 0, CODABAR = 1, CODE128 = 2, EAN13 = 8, EAN8 = 9, QRCODE = 48, DATAMATRIX = 50;

        public static string CodeIDtoString(int codeID) => codeID switch
        {
            CODE39 => "CODE39",
            CODABAR => "CODABAR",
            CODE128 => "CODE128",
            EAN13 => "EAN13",
            EAN8 => "EAN8",
            QRCODE => "QRCODE",
            DATAMATRIX => "DATAMATRIX",
            _ => "UNKNOWN",
        };
    }

    public class BarcodeManager : Java.Lang.Object
    {
        internal static readonly List<BarcodeManager> Connected = new();
        internal IEventListener Listener;

        public BarcodeManager(Context context) { }

        public void Init()
        {
            lock (Connected)
            {
                if (Connected.Contains(this)) return;
                Connected.Add(this);
            }
            HeadlessDevice.Post(() => Listener?.OnConnect());
        }

        public void Deinit()
        {
            lock (Connected)
                if (!Connected.Remove(this)) return;
            HeadlessDevice.Post(() => Listener?.OnDisconnect());
        }

        public void AddListener(IEventListener listener) => Listener = listener;

        public void RemoveListener() => Listener = null;

        // The reader decodes only while its trigger is pressed (ScannerDevice.Scan): nothing to stop.
        public void StopDecode() { }
        public void StopTrigger() { }
    }

    /// <summary>Not part of the SDK: the device's scan trigger.</summary>
    public static class ScannerDevice
    {
        /// <summary>Decodes the label: OnReadData to each connected manager's listener, on the UI thread.</summary>
        public static void Scan(string data, int codeID = CodeID.CODE128)
        {
            List<BarcodeManager> managers;
            lock (BarcodeManager.Connected) managers = new List<BarcodeManager>(BarcodeManager.Connected);
            foreach (var m in managers)
                HeadlessDevice.Post(() => m.Listener?.OnReadData(new BarcodeData(data, codeID)));
        }
    }
}
