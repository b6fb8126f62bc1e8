// Stand-in for the Honeywell AIDC cross-platform scanner SDK (a device library, not available here):
// one connected reader; OpenAsync connects it; Device.Scan is the trigger, raising BarcodeDataReady
// on every open reader as the device would when it reads a code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Honeywell.AIDC.CrossPlatform
{
    /// <summary>
    /// Imitates a scanner SDK with a single reader named by Device.ReaderName: OpenAsync adds the
    /// reader to Device.Opened and CloseAsync or Dispose removes it. Device.Scan copies that list
    /// under its lock and then raises BarcodeDataReady on each open reader, synchronously on the
    /// calling thread rather than through HeadlessDevice. SetAsync ignores its values and only
    /// reports whether the reader is open.
    /// </summary>
    public class BarcodeReaderInfo
    {
        public string ScannerName { get; set; }
    }

    public class BarcodeDataArgs : EventArgs
    {
        public string Data { get; set; }
        public string SymbologyName { get; set; }
        public uint SymbologyType { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    public static class Device
    {
        public const string ReaderName = "dcs.scanner.imager";
        internal static readonly List<BarcodeReader> Opened = new List<BarcodeReader>();

        /// <summary>The trigger: the connected reader reads a code.</summary>
        public static void Scan(string data, string symbology = "CODE128")
        {
            BarcodeReader[] readers;
            lock (Opened) readers = Opened.ToArray();
            foreach (var r in readers)
                r.Raise(new BarcodeDataArgs { Data = data, SymbologyName = symbology, TimeStamp = DateTime.Now });
        }
    }

    public class BarcodeReader : IDisposable
    {
        public class Result
        {
            public static class Codes
            {
                public const int SUCCESS = 0, READER_ALREADY_OPENED = 1, READER_NOT_OPENED = 2;
            }
            public int Code { get; }
            public Result(int code) { Code = code; }
        }

        public class SettingKeysList
        {
            public string Code128Enabled => "DEC_CODE128_ENABLED";
            public string Code39Enabled => "DEC_CODE39_ENABLED";
            public string Ean8Enabled => "DEC_EAN8_ENABLED";
            public string Ean8CheckDigitTransmitEnabled => "DEC_EAN8_CHECK_DIGIT_TRANSMIT";
            public string Ean13Enabled => "DEC_EAN13_ENABLED";
            public string Ean13CheckDigitTransmitEnabled => "DEC_EAN13_CHECK_DIGIT_TRANSMIT";
            public string Interleaved25Enabled => "DEC_I25_ENABLED";
            public string Interleaved25MaximumLength => "DEC_I25_MAX_LENGTH";
            public string Postal2DMode => "DEC_POSTAL_2D_MODE";
        }

        public class SettingValuesList
        {
            public string Postal2DMode_Usps => "USPS";
        }

        public event EventHandler<BarcodeDataArgs> BarcodeDataReady;
        public bool IsReaderOpened { get; private set; }
        public SettingKeysList SettingKeys { get; } = new SettingKeysList();
        public SettingValuesList SettingValues { get; } = new SettingValuesList();

        public BarcodeReader(string scannerName, object context)
        {
            if (scannerName != Device.ReaderName) throw new ArgumentException("No reader " + scannerName);
        }

        public static Task<IList<BarcodeReaderInfo>> GetConnectedBarcodeReaders(object context)
        {
            IList<BarcodeReaderInfo> list = new List<BarcodeReaderInfo> { new BarcodeReaderInfo { ScannerName = Device.ReaderName } };
            return Task.FromResult(list);
        }

        public Task<Result> OpenAsync()
        {
            if (IsReaderOpened) return Task.FromResult(new Result(Result.Codes.READER_ALREADY_OPENED));
            IsReaderOpened = true;
            lock (Device.Opened) Device.Opened.Add(this);
            return Task.FromResult(new Result(Result.Codes.SUCCESS));
        }

        public Task<Result> CloseAsync()
        {
            if (!IsReaderOpened) return Task.FromResult(new Result(Result.Codes.READER_NOT_OPENED));
            IsReaderOpened = false;
            lock (Device.Opened) Device.Opened.Remove(this);
            return Task.FromResult(new Result(Result.Codes.SUCCESS));
        }

        public Task<Result> SetAsync(IDictionary<string, object> values)
        {
            return Task.FromResult(new Result(IsReaderOpened ? Result.Codes.SUCCESS : Result.Codes.READER_NOT_OPENED));
        }

        internal void Raise(BarcodeDataArgs e) => BarcodeDataReady?.Invoke(this, e);

        public void Dispose()
        {
            if (IsReaderOpened) CloseAsync();
        }
    }
}
