/*
 * Wraps a Honeywell scanner. Init stores the platform context, lists the connected readers and
 * attaches to the first one, and OpenBarcodeReader opens that reader and enables a fixed set of
 * symbologies. Each decoded scan is then re-raised as EventDataRead with a BarcodeReaderEventArgs.
 * Calls must run Init, then open, then close or dispose; until Init selects a reader, open does
 * nothing and close reports 0. Errors go to App.TrackError, and close and dispose return them
 * inside an Outcome instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Honeywell.AIDC.CrossPlatform;

using Xamarin.Forms;

namespace LorsaLin.BarcodeReaders
{
    public class BarcodeReader_CK
    {
        private SynchronizationContext mUIContext = SynchronizationContext.Current;

        private const string DEFAULT_READER_KEY = "default";

        private IList<BarcodeReaderInfo> readerList;

        private BarcodeReader mSelectedReader = null;

        /// <summary>
        /// Static, so the context from the latest Init is shared by every instance.
        /// </summary>
        public static object Context;

        public event EventHandler<BarcodeReaderEventArgs> EventDataRead;

        public bool IsReaderReady => (mSelectedReader != null && mSelectedReader.IsReaderOpened);

        /// <summary>
        /// Null until PopulateReaders has succeeded, since readerList starts out null.
        /// </summary>
        public List<string> readersName => readerList?.Select((b) => { return b.ScannerName; }).ToList();

        public BarcodeReader_CK()
        {

        }

        public async Task Init(object context)
        {
            // A null context returns before anything is stored, leaving no reader selected.
            if (context == null) return;

            Context = context;

            // PopulateReaders catches its own errors, so readerList may still be null here; the
            // check below covers that case.
            await PopulateReaders();

            try
            {
                if (readerList != null && readerList.Count > 0)
                {
                    // Always takes the first reader listed; with none connected mSelectedReader
                    // stays null and IsReaderReady stays false.
                    mSelectedReader = new BarcodeReader(readerList[0].ScannerName, Context);

                    mSelectedReader.BarcodeDataReady += Reader_BarcodeDataReady;
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        /// <summary>
        /// async void means callers cannot await the open or see its result; only SUCCESS or
        /// READER_ALREADY_OPENED leads on to enabling symbologies.
        /// </summary>
        public async void OpenBarcodeReader()
        {
            if (mSelectedReader == null) return;

            if (!mSelectedReader.IsReaderOpened)
            {
                BarcodeReader.Result waitResult = await mSelectedReader.OpenAsync();

                if (waitResult.Code == BarcodeReader.Result.Codes.SUCCESS || waitResult.Code == BarcodeReader.Result.Codes.READER_ALREADY_OPENED)
                {
                    EnableSymbolgy();
                }
            }
        }

        public async Task<Outcome<int, Exception>> CloseBarcodeReader()
        {
            try
            {
                if (mSelectedReader != null && mSelectedReader.IsReaderOpened)
                {
                    var res = await mSelectedReader.CloseAsync();
                    // The reader's close result code becomes the Outcome's success value.
                    return new Outcome<int, Exception>(res.Code);
                }

                // 0 is returned when no open reader exists to close.
                return new Outcome<int, Exception>(0);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return new Outcome<int, Exception>(ex);
            }
        }

        public async Task<Outcome<int, Exception>> DisposeBarcodeReader()
        {
            try
            {
                // Closes any open reader before disposing it; CloseBarcodeReader catches its own
                // errors, so its Outcome, exception included, is what this method returns.
                var res = await CloseBarcodeReader();

                if (mSelectedReader != null)
                {
                    mSelectedReader.Dispose();
                }

                return res;
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                return new Outcome<int, Exception>(ex);
            }
        }

        /// <summary>
        /// Settings are applied only while the reader is open; a failure is tracked.
        /// </summary>
        private async void EnableSymbolgy()
        {
            try
            {
                if (mSelectedReader != null && mSelectedReader.IsReaderOpened)
                {
                    // Each listed symbology is switched on, Interleaved 2 of 5 accepts up to 100
                    // characters, and the postal 2D mode is set to the USPS value, all in one
                    // SetAsync call.
                    var settings = new Dictionary<string, object>
                    {
                        { mSelectedReader.SettingKeys.Code128Enabled, true },
                        { mSelectedReader.SettingKeys.Code39Enabled, true },
                        { mSelectedReader.SettingKeys.Ean8Enabled, true },
                        { mSelectedReader.SettingKeys.Ean8CheckDigitTransmitEnabled, true },
                        { mSelectedReader.SettingKeys.Ean13Enabled, true },
                        { mSelectedReader.SettingKeys.Ean13CheckDigitTransmitEnabled, true },
                        { mSelectedReader.SettingKeys.Interleaved25Enabled, true },
                        { mSelectedReader.SettingKeys.Interleaved25MaximumLength, 100 },
                        { mSelectedReader.SettingKeys.Postal2DMode, mSelectedReader.SettingValues.Postal2DMode_Usps }
                    };

                    await mSelectedReader.SetAsync(settings);
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        private async Task PopulateReaders()
        {
            try
            {
                this.readerList = await BarcodeReader.GetConnectedBarcodeReaders(Context);
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }

        }

        private void Reader_BarcodeDataReady(object sender, BarcodeDataArgs e)
        {
            // Each scan is copied into a BarcodeModel, which strips CR/LF, before subscribers see
            // it.
            var args = new BarcodeReaderEventArgs(e);

            EventDataRead?.Invoke(this, args);
        }
    }
}
