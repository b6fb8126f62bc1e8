/*
 * Drives the arrivals and departures list, the trip page, its row and scan popups, and barcode
 * scans against the test server's trip data. The helpers at the top log in, open the arrivals
 * list, open a trip or a row popup and read the binders' data inside Driver.Ui. Each step triggers
 * a command, a button click, a tap or a scan, then Driver.Wait polls until the binder shows the
 * reloaded data. Prompts are read and answered with Driver.AnswerMessage, and failures are
 * expected as messages rather than entries in HeadlessDevice.Errors.
 */
using System;
using System.Linq;
using Android.App;
using DalraRel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace LorsaLin.Tests
{
    public class TravelTests
    {
        /// <summary>
        /// The page appears before its data, so it is returned only after ArrDepToShow is non-null.
        /// </summary>
        static ArrDepPage OpenArrivals(string user = "mario", string password = "mario1")
        {
            var home = Driver.Login(user, password);
            Driver.Ui(() => ((HomePageViewBinder)home.BindingContext).ArrParCommand.Execute(null));
            var page = Driver.WaitForPage<ArrDepPage>();
            Driver.Wait(() => Binder(page).ArrDepToShow != null, "the arrivals");
            return page;
        }

        static ArrDepPageViewBinder Binder(ArrDepPage page) => (ArrDepPageViewBinder)page.BindingContext;

        /// <summary>
        /// Ids are sorted so the checks do not depend on list order. A null list reads as an empty
        /// array.
        /// </summary>
        static long[] Shown(ArrDepPage page) => Driver.Ui(() => Binder(page).ArrDepToShow?.Select(t => t.IDViaggio).OrderBy(i => i).ToArray() ?? new long[0]);

        /// <summary>
        /// Waits until the binder's Travel carries the tapped id, not just until the page shows.
        /// </summary>
        static TravelPage OpenTrip(long id, string user = "mario", string password = "mario1")
        {
            var arrivals = OpenArrivals(user, password);
            Driver.Tap(arrivals, Binder(arrivals).ArrDepToShow.Single(t => t.IDViaggio == id));
            var page = Driver.WaitForPage<TravelPage>();
            Driver.Wait(() => Binder(page).Travel?.IDViaggio == id, "the trip");
            return page;
        }

        static TravelPageViewBinder Binder(TravelPage page) => (TravelPageViewBinder)page.BindingContext;

        /// <summary>
        /// Single throws unless exactly one row has that id.
        /// </summary>
        static TravelRowViewModel Row(TravelPage page, long idDettViaggio) => Driver.Ui(() => Binder(page).Travel.Rows.Single(r => r.IDDettViaggio == idDettViaggio));

        [Fact]
        public void ArrivalsAndDeparturesOfADateFilteredByStateAndId()
        {
            var page = OpenArrivals();
            var binder = Binder(page);
            Assert.Equal(new long[] { 100, 101, 102 }, Shown(page));
            Assert.Equal("Arrivi", page.Title);

            Driver.Ui(() => binder.DoneCommand.Execute(null));
            Driver.Wait(() => Shown(page).SequenceEqual(new long[] { 200 }), "the departures");
            Driver.Ui(() => binder.ToDoCommand.Execute(null));
            Driver.Wait(() => Shown(page).Length == 3, "the arrivals again");

            // Sets the three state checkboxes and the id text, then clicks the filter button. Only
            // ChkDocToDo gives {100}, and ChkDocEnd with ChkDocLock gives {101, 102}. An id of 101
            // narrows the list to that trip, while 999 matches nothing and shows the empty
            // message.
            void Filter(bool done, bool toDo, bool inProgress, string id)
            {
                Driver.Ui(() =>
                {
                    binder.ChkDocEnd = done;
                    binder.ChkDocLock = toDo;
                    binder.ChkDocToDo = inProgress;
                    binder.IDViaggioToFilter = id;
                    page.FindByName<ImageButton>("MenuFilterStateButton").SendClicked();
                });
            }
            Filter(false, false, true, null);
            Assert.Equal(new long[] { 100 }, Shown(page));
            Filter(true, true, false, null);
            Assert.Equal(new long[] { 101, 102 }, Shown(page));
            Filter(true, true, true, "101");
            Assert.Equal(new long[] { 101 }, Shown(page));
            Filter(true, true, true, "999");
            Assert.True(binder.EmptyMessageVisible);
            // The clear button restores all three trips and hides the empty message.
            Driver.Ui(() => page.FindByName<ImageButton>("MenuFilterClearButton").SendClicked());
            Assert.Equal(3, Shown(page).Length);
            Assert.False(binder.EmptyMessageVisible);

            void PickDate(DateTime date) => Driver.Ui(() => page.FindByName<DatePicker>("DatePicketCtrl").Date = date);
            PickDate(DateTime.Today.AddDays(1));
            // Trip 200 is loaded here today and unloaded at Milano tomorrow: not an arrival here.
            Driver.Wait(() => Shown(page).SequenceEqual(new long[] { 300 }), "tomorrow's arrivals");
            // No trips exist 30 days ahead, so the empty message shows.
            PickDate(DateTime.Today.AddDays(30));
            Driver.Wait(() => binder.EmptyMessageVisible, "LISTA VUOTA");
            PickDate(DateTime.Today);
            // Waiting for idle lets the load for today's date finish before the reload is sent.
            HeadlessDevice.WaitIdle();
            Driver.Ui(() => binder.ReloadCommand.Execute(null));
            Driver.Wait(() => Shown(page).Length == 3, "the reload");

            // A load that fails while a filter is set leaves an empty list.
            var errors = HeadlessDevice.Errors.Count;
            Filter(false, false, true, null);
            Driver.Server.Stop();
            Driver.Ui(() => binder.ReloadCommand.Execute(null));
            Assert.False(string.IsNullOrEmpty(Driver.AnswerMessage()));
            Driver.Wait(() => binder.EmptyMessageVisible, "LISTA VUOTA");
            Assert.Equal(errors, HeadlessDevice.Errors.Count);
        }

        [Fact]
        public void TripPageShowsHeaderAndRows()
        {
            var page = OpenTrip(100);
            var travel = Binder(page).Travel;
            Assert.Equal("Viaggio: 100", page.Title);
            Assert.False(string.IsNullOrEmpty(travel.Targa));
            Assert.Equal(DateTime.Today.ToDBInt(), travel.DataScarico);
            Assert.Equal(EN_DOC_STATE.TODO, travel.StateInfo.DocState);
            Assert.Equal(5, travel.Rows.Count);
            var row = Row(page, 1001);
            Assert.Equal((3, 1), (row.TotLabels, row.TotDoneLabels));

            // A row as the list shows it, from the template of TravelPage.xaml.
            var texts = Driver.Ui(() =>
            {
                // Builds one cell from the list's ItemTemplate with the row as binding context, so
                // the bound label texts are read without any scrolling.
                var list = page.Descendants().OfType<ListView>().Single();
                var cell = (ViewCell)list.ItemTemplate.CreateContent();
                cell.BindingContext = row;
                return cell.View.Descendants().OfType<Label>().Select(l => l.Text).ToList();
            });
            Assert.Contains(row.Cliente.Nome, texts);
            Assert.Contains("3", texts);
        }

        [Fact]
        public void ScanningTheLabelsOfTheRowToWorkConfirmsThem()
        {
            var page = OpenTrip(100);
            // The second label of row 1001 raises its done count from 1 to 2.
            Driver.ScanZebra("L1001B");
            Driver.Wait(() => Row(page, 1001).TotDoneLabels == 2, "the label count");

            // A label from a later row, scanned while row 1001 is unfinished, gets the same
            // refusal as an unknown label.
            Driver.ScanZebra("L1002A");
            Assert.Equal("Barcode non valido!", Driver.AnswerMessage());
            Driver.ScanZebra("NOSUCHLABEL");
            Assert.Equal("Barcode non valido!", Driver.AnswerMessage());

            // The third label completes row 1001 at 3 of 3. The trip reloads with the row
            // confirmed and a sound is played.
            Driver.ScanZebra("L1001C");
            Driver.Wait(() => Row(page, 1001).RowState == EN_ROW_STATE.CONF, "the trip to reload with the row confirmed");
            Assert.Contains(HeadlessDevice.Output, l => l.StartsWith("SOUND:"));

            // The next row to work is 1002; the server refuses a label confirmed twice.
            Driver.ScanZebra("L1002A");
            Driver.Wait(() => Row(page, 1002).TotDoneLabels == 1, "the next row's count");
            Driver.ScanZebra("L1002A");
            // A second scan of L1002A is refused by the server.
            Assert.StartsWith("Errore conferma! ", Driver.AnswerMessage());
        }

        [Fact]
        public void BackFromTheTripReturnsToTheList()
        {
            var arrivals = OpenArrivals();
            // Passes the step that opens the first trip and picks TravelPage.BackCommand as the
            // way back.
            Driver.GoBackTwiceTo<TravelPage>(arrivals, () => Driver.Tap(arrivals, Binder(arrivals).ArrDepToShow.First()), trip => trip.BackCommand);
        }

        static PopUpRowOpe OpenRow(TravelPage page, long idDettViaggio)
        {
            // Tapping a row opens its popup, which is taken from the top of the popup stack.
            Driver.Tap(page, Row(page, idDettViaggio));
            return Driver.TopPopup<PopUpRowOpe>();
        }

        [Fact]
        public void RowPopupConfirmsUndoesAndPrints()
        {
            var page = OpenTrip(100);
            var popup = OpenRow(page, 1002);
            // Row 1002 has 0 of its 2 labels done, so its button offers a forced confirm with the
            // count.
            Assert.Equal("FORZA CONFERMA [0/2]", popup.OpeButtonText);
            Driver.Click(popup, popup.OpeButtonText);
            // Answering the warning about unconfirmed goods lets the forced confirm go ahead.
            Assert.StartsWith("La merce non è stata confermata tutta", Driver.AnswerMessage(true));
            Driver.Wait(() => popup.Message == "Confermato!", "the confirmation");
            Driver.Wait(() => Row(page, 1002).RowState == EN_ROW_STATE.CONF, "the trip to reload");
            // Confirming prints the row's labels (Euro 1 and Colli 4, every collo on mario's printer).
            Assert.Equal(5, Driver.Server.Printed.Count);
            Driver.Ui(() => popup.CancelCommand.Execute(null));
            Driver.Wait(() => PopupNavigation.Instance.PopupStack.Count == 0, "the popup to close");

            popup = OpenRow(page, 1002);
            // A confirmed row offers the undo instead.
            Assert.Equal("ANNULLA CONFERMA", popup.OpeButtonText);
            Driver.Click(popup, "ANNULLA CONFERMA");
            Driver.Wait(() => popup.Message == "Annullato!", "the undo");
            Driver.Wait(() => Row(page, 1002).RowState == EN_ROW_STATE.TODO, "the trip to reload");

            Driver.Ui(() => popup.PrintCommand.Execute(null));
            // Accepting the print prompt prints 5 more labels, so the server count goes from 5 to
            // 10.
            Assert.Equal("Stampare le 5* etichette dei supporti? ", Driver.AnswerMessage(true));
            Driver.Wait(() => popup.Message == "Stampate 5 etichette!", "the print");
            Assert.Equal(10, Driver.Server.Printed.Count);
            Driver.Ui(() => popup.CancelCommand.Execute(null));

            popup = OpenRow(page, 1005);
            // Row 1005 shows only the print button.
            Assert.False(popup.OpeButtonVisible);
            Assert.True(popup.PrintButtonVisible);
            Driver.Ui(() => popup.CancelCommand.Execute(null));
            popup = OpenRow(page, 1004);
            Assert.False(popup.OpeButtonVisible);
            // Closed, the popup tells its caller that nothing changed.
            var result = popup.Result;
            Driver.Ui(() => popup.CancelCommand.Execute(null));
            Assert.True(result.Wait(5000) && !result.Result);
        }

        [Fact]
        public void PrintingWithoutAPrinterShowsTheServersRefusal()
        {
            // This user has no printer, so the server refuses the print. The popup shows the
            // refusal in red and nothing is printed.
            var page = OpenTrip(100, "luca", "luca2");
            var popup = OpenRow(page, 1001);
            Driver.Ui(() => popup.PrintCommand.Execute(null));
            Driver.AnswerMessage(true);
            Driver.Wait(() => popup.MessageColor == "#FF0000" && !string.IsNullOrEmpty(popup.Message), "the refusal");
            Assert.Empty(Driver.Server.Printed);
        }

        [Fact]
        public void LabelLookupShowsTripRowOrClientOrder()
        {
            var page = OpenArrivals();
            // ScanPageCommand opens the label lookup popup.
            Driver.Ui(() => Binder(page).ScanPageCommand.Execute(null));
            var popup = Driver.TopPopup<PopUpScanOpe>();

            // A trip label shows its row, 1001, with 3 labels and 1 done.
            Driver.ScanZebra("L1001A");
            Driver.Wait(() => popup.TravelRow?.IDDettViaggio == 1001, "the trip row");
            Assert.Equal((3, 1), (popup.Tot, popup.TotDone));

            // A label typed and confirmed by hand can be a client order label. It fills
            // ClientProdDataOrder and CliPiatRow instead of a trip row.
            Driver.Ui(() => { popup.Barcode = "C5101A"; popup.ConfirmCommand.Execute(null); });
            Driver.Wait(() => popup.ClientProdDataOrder != null, "the client order");
            Assert.False(popup.IsTravel);
            Assert.Equal(5101, popup.CliPiatRow.IDDettOrdine);
            Assert.Equal((3, 1), (popup.Tot, popup.TotDone));

            // An unknown label gives a message starting "Errore. " and leaves Found false.
            Driver.Ui(() => { popup.Barcode = "NOSUCHLABEL"; popup.ConfirmCommand.Execute(null); });
            Driver.Wait(() => popup.Message?.StartsWith("Errore. ") == true, "the error");
            Assert.False(popup.Found);

            Assert.Equal("ARRIVI", popup.ArrDepText);
            // Clicking DEP switches the popup to departures, so L2001A resolves to a departure
            // row.
            Driver.Click(popup, "DEP");
            Assert.Equal("PARTENZE", popup.ArrDepText);
            Driver.ScanZebra("L2001A");
            Driver.Wait(() => popup.TravelRow?.IDDettViaggio == 2001, "a departure row");
            Assert.Equal(EN_ARRDEP.DEP, popup.TravelRow.ArrDep);

            // Closing and reopening gives a new popup instance, not the old one.
            Driver.Ui(() => popup.CancelCommand.Execute(null));
            Driver.Wait(() => PopupNavigation.Instance.PopupStack.Count == 0, "the popup to close");
            Driver.Ui(() => Binder(page).ScanPageCommand.Execute(null));
            Assert.NotSame(popup, Driver.TopPopup<PopUpScanOpe>());
        }

        [Fact]
        public void ATripOpensByTheIdOfOneOfItsRows()
        {
            OpenArrivals();
            // Navigating with only a row id opens the whole trip that holds it, trip 100.
            Driver.Ui(() => Shell.Current.GoToAsync("/TravelPage?IDDettViaggio=1002&ArrDep=ARR"));
            var page = Driver.WaitForPage<TravelPage>();
            Driver.Wait(() => Binder(page).Travel?.IDViaggio == 100, "the trip of the row");
        }

        [Fact]
        public void AFailedTripLoadShowsTheErrorAndLeavesThePageUsable()
        {
            OpenArrivals();
            var errors = HeadlessDevice.Errors.Count;
            // Trip 999 does not load. The page shows an error message, keeps Travel null and
            // leaves no id in the title.
            Driver.Ui(() => Shell.Current.GoToAsync("/TravelPage?IDViaggio=999&ArrDep=ARR"));
            var page = Driver.WaitForPage<TravelPage>();
            Assert.False(string.IsNullOrEmpty(Driver.AnswerMessage()));
            Assert.Null(Binder(page).Travel);
            Assert.Equal("Viaggio: ", page.Title);
            Assert.Equal(errors, HeadlessDevice.Errors.Count);

            // With no trip loaded, a scan has nothing to confirm, and GoHomeCommand still returns
            // home.
            Driver.ScanZebra("L1001B");
            Assert.Equal("Niente da confermare!", Driver.AnswerMessage());
            Driver.Ui(() => page.GoHomeCommand.Execute(null));
            Driver.WaitForPage<HomePage>();
        }
    }
}
