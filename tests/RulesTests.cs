/*
 * Checks the rules the jobs rest on without driving full screens. These cover barcode parsing for
 * printer, document and GS1-128 labels, time and number conversions, row and outcome wrappers,
 * page task handling, support totals, device maker detection and session storage. Most tests call
 * the code directly. The GS1-128 test instead listens on MessagingCenter for the parsed fields,
 * and the maker and session tests steer the code through process environment variables. Test
 * parallelization is turned off for the assembly, so tests that change those variables or the
 * SessionManager singleton never run at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DalraRel;
using LorsaLin;
using LorsaLin.BarcodeReaders;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorsaLin.Tests
{
    /// <summary>
    /// The barcode, support and session rules the jobs rest on.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void PrinterLabelGivesThePrinterCode()
        {
            // The "@PR" prefix is dropped and the trailing space trimmed, so "@PRPRT01 " gives
            // "PRT01". A label without the prefix is not a printer label.
            var parsed = new ParsedBarcodeModel("@PRPRT01 ");
            Assert.True(parsed.IsPrinterSet);
            Assert.Equal("PRT01", parsed.ParsedPrinterCode);
            // The lower-case prefix "@pr" is still recognised as BCPRT.
            Assert.Equal(EN_BARCODE_TYPE.BCPRT, "@prPRT01".GetBCRAFType());
            Assert.False(new ParsedBarcodeModel("L1001A").IsPrinterSet);
        }

        [Fact]
        public void DocumentLabelGivesTypeNumberAndDate()
        {
            // Fields follow "@IN" and are split on "@": USC is the document type, 20240115 becomes
            // the integer date, and ABC is the document number.
            var vals = BarcodeDefs.Parse("@INUSC@20240115@ABC");
            Assert.Equal(EN_BARCODE_DOCTYPE.USC, vals[EN_BARCODE_FIELDS.DOCTYPE]);
            Assert.Equal("ABC", vals[EN_BARCODE_FIELDS.NDOC]);
            Assert.Equal(20240115, vals[EN_BARCODE_FIELDS.DATADOC]);

            // An unknown document type leaves only the buffer; a bad date leaves it null.
            Assert.Single(BarcodeDefs.Parse("@OUXXX@20240115@ABC"));
            // The date here has only seven digits, 2024011, so the DATADOC entry exists but is
            // null.
            Assert.Null(BarcodeDefs.Parse("@OUCHK@2024011@ABC")[EN_BARCODE_FIELDS.DATADOC]);
        }

        [Fact]
        public async System.Threading.Tasks.Task Gs1128CodeIsSplitIntoItsFields()
        {
            // Subscribes to the EAN128 event, enables messaging and runs Elaborate with the
            // "GS1_128" type, keeping the dictionary the event carries. Unsubscribing in finally
            // keeps a failing parse from leaving a handler for later tests. The result is null if
            // no message arrives.
            async System.Threading.Tasks.Task<Dictionary<en_barcode_fields, object>> Parse(string code)
            {
                Dictionary<en_barcode_fields, object> got = null;
                var subscriber = new object();
                MessagingCenter.Subscribe<Dictionary<en_barcode_fields, object>>(subscriber, EN_BC_EVENTS.EAN128.ToString(), d => got = d);
                try
                {
                    BarcodeManager.Instance.MessagingEnabled = true;
                    await BarcodeManager.Instance.Elaborate(code, "GS1_128");
                }
                finally
                {
                    MessagingCenter.Unsubscribe<Dictionary<en_barcode_fields, object>>(subscriber, EN_BC_EVENTS.EAN128.ToString());
                }
                return got;
            }
            var got = await Parse("00123456789012345678" + "10LOT7\u001d" + "3705");
            Assert.Equal("123456789012345678", got[en_barcode_fields.SSCC]);
            Assert.Equal("LOT7", got[en_barcode_fields.LOTTO]);
            Assert.Equal("5", got[en_barcode_fields.COLLI]);

            // An 18-character lot is no SSCC; a short last field is read.
            got = await Parse("10ABCDEFGHIJKLMNOP\u001d" + "17250101" + "375");
            // AI 17 takes the fixed six digits 250101, which leaves "375" as AI 37 with value "5".
            Assert.Equal("ABCDEFGHIJKLMNOP", got[en_barcode_fields.LOTTO]);
            Assert.False(got.ContainsKey(en_barcode_fields.SSCC));
            Assert.Equal("5", got[en_barcode_fields.COLLI]);
        }

        [Fact]
        public void TimesBeforeTenAndLongNumbersKeepTheirDigits()
        {
            // 93005 is read as HHMMSS 09:30:05. The hour is padded to two digits and the seconds
            // are dropped. The converter gives the same text for a nullable int.
            Assert.Equal("09:30", 93005.ToTimeString());
            Assert.Equal("09:30", new OutTimeConverter().Convert((int?)93005, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture));
            // 3000000000 is above int.MaxValue (2147483647), so it must parse as a long without
            // overflow.
            Assert.Equal(3000000000L, "3000000000".ToLong());
        }

        [Fact]
        public void ARowWithoutAnOrderKeepsItsStateAndQuantities()
        {
            var qta = new QtaSupporti { Pedane = 1 };
            // The row has no order, so the view model passes RowState and QtaSup through unchanged
            // and takes ArrDep from the travel. Both out dates stay null.
            var row = new TravelRowViewModel(new TravelRowModel { RowState = EN_ROW_STATE.TODO, QtaSup = qta }, new TravelModel { ArrDep = EN_ARRDEP.DEP });
            Assert.Equal((EN_ROW_STATE.TODO, qta, EN_ARRDEP.DEP), (row.RowState, row.QtaSup, row.ArrDep));
            Assert.Null(row.DataCaricoOut);
            Assert.Null(row.DataScaricoOut);
        }

        [Fact]
        public void AWrappedErrorStaysAnError()
        {
            // An Outcome built from a DataException must give the error event when wrapped,
            // whether it is passed typed or as a plain object.
            var error = new Outcome<object, DataException>(new DataException(DataException.Types.generic, "x"));
            Assert.Equal(OutcomeDataEvents.error, new OutcomeData<object, DataException>(error, true).Event);
            Assert.Equal(OutcomeDataEvents.error, new OutcomeData<object, DataException>((object)error, true).Event);
        }

        [Fact]
        public async System.Threading.Tasks.Task APageTaskEndsBusyAndNavigationLockWhateverItsEnd()
        {
            // RunTask returns the task's bool when the task completes and false when it is
            // canceled. With handleException false it rethrows the fault. Each of the three
            // endings is checked to clear IsBusy and restore CanNavigate.
            var page = new ContentBasePage(EN_PAGE.ARRDEP);
            Assert.True(await page.RunTask(System.Threading.Tasks.Task.FromResult(true)));
            Assert.True(!page.IsBusy && page.CanNavigate);
            Assert.False(await page.RunTask(System.Threading.Tasks.Task.FromCanceled<bool>(new System.Threading.CancellationToken(true))));
            Assert.True(!page.IsBusy && page.CanNavigate);
            await Assert.ThrowsAsync<InvalidOperationException>(() => page.RunTask(System.Threading.Tasks.Task.FromException<bool>(new InvalidOperationException()), handleException: false));
            Assert.True(!page.IsBusy && page.CanNavigate);
        }

        [Fact]
        public void SupportTotalsRoundEachTypeUp()
        {
            // Each support type is rounded up: Pedane 1.2 gives 2, Roll 0.5 gives 1 and Colli 4
            // stays 4. Euro 0 is left out of ValuesInt and Peso is not counted, so TotSupporti is
            // 2+1+4 = 7.
            var qta = new QtaSupporti { Pedane = 1.2, Roll = 0.5, Colli = 4, Peso = 300, Euro = 0 };
            Assert.Equal(7, qta.TotSupporti);
            Assert.Equal(new Dictionary<EN_SUP_TYPE, int> { { EN_SUP_TYPE.PEDANA, 2 }, { EN_SUP_TYPE.ROLL, 1 }, { EN_SUP_TYPE.COLLO, 4 } }, qta.ValuesInt);
            // A comma decimal separator is accepted: "2,5" gives 2.5.
            Assert.Equal(2.5, "2,5".ToDblN());
        }

        [Fact]
        public void DeviceMakerIsTheOneWhoseNameStartsTheReportedName()
        {
            // The maker name is read from LORSALIN_MANUFACTURER. A name that starts with a listed
            // maker maps to that EN_MANUFACTORER member, and an unlisted one gives NULL. The
            // variable is cleared at the end.
            Environment.SetEnvironmentVariable("LORSALIN_MANUFACTURER", "Zebra Technologies");
            Assert.Equal(EN_MANUFACTORER.ZEBRA, App.MANUFACTORER);
            Environment.SetEnvironmentVariable("LORSALIN_MANUFACTURER", "Samsung");
            Assert.Equal(EN_MANUFACTORER.NULL, App.MANUFACTORER);
            Environment.SetEnvironmentVariable("LORSALIN_MANUFACTURER", null);
        }

        [Fact]
        public void SessionIsSavedRestoredAndDeleted()
        {
            // A fresh folder means no earlier test's saved sessions are visible.
            TestData.UseTempFolder();
            var session = SessionManager.Instance;
            // Two users are saved. The second becomes the current user, and both stay in the
            // per-user list.
            session.SaveSession(new UserModel { IdUser = "1", Token = "t1", Username = "mario" });
            session.SaveSession(new UserModel { IdUser = "2", Token = "t2", Username = "luca" });

            // CleanUserData logs out and also leaves no last session to restore.
            session.CleanUserData();
            Assert.False(session.IsUserLogged);
            Assert.False(session.GetLastSession());

            // The per-user list survives a logout, so a saved user can be restored.
            Assert.True(session.TryToRestoreSession("1"));
            Assert.Equal("mario", session.UserData.Username);
            Assert.True(session.GetLastSession());

            // Deleting user 1's saved session stops it from being restored. CleanSessionData then
            // removes the rest, so user 2 cannot be restored either.
            Assert.True(session.DeleteSavedSession("1"));
            Assert.False(session.TryToRestoreSession("1"));
            session.CleanSessionData();
            Assert.False(session.TryToRestoreSession("2"));
        }
    }

    public static class TestData
    {
        /// <summary>
        /// Points the stand-in device's preferences at a new empty folder.
        /// </summary>
        public static string UseTempFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own folder
            // name.
            var dir = Path.Combine(Path.GetTempPath(), "lorsalin-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // LORSALIN_DATA is process-wide, so the folder applies to every test that runs after
            // this call.
            Environment.SetEnvironmentVariable("LORSALIN_DATA", dir);
            return dir;
        }
    }
}
