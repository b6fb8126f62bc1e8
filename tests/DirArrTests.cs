/*
 * Exercises the direct arrivals flow end to end through Driver: each test logs in on a clean
 * device with fresh server data, opens the list from the home tile and usually taps a client to
 * reach its detail page. OpenDirectArrivals and OpenDetail build on each other, and Rows and Row
 * read the loaded detail on the UI thread. OpenRow and Close wrap the row popup. Each test expects
 * fixed server data, such as client 103 with rows 5101, 5102 and 5103 and printers PRT01 and
 * PRT02, and checks the scan, confirm, undo and print outcomes against it.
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
    public class DirArrTests
    {
        /// <summary>
        /// DirArrToShow stays null until the binder has loaded the list, so this waits for it and
        /// callers can read the list straight away.
        /// </summary>
        static DirArrPage OpenDirectArrivals()
        {
            var home = Driver.Login();
            Driver.Ui(() => ((HomePageViewBinder)home.BindingContext).DirArrCommand.Execute(null));
            var page = Driver.WaitForPage<DirArrPage>();
            Driver.Wait(() => Binder(page).DirArrToShow != null, "the direct arrivals");
            return page;
        }

        static DirArrPageViewBinder Binder(DirArrPage page) => (DirArrPageViewBinder)page.BindingContext;

        /// <summary>
        /// Single fails the test unless the client appears exactly once in today's list. Tapping
        /// sets the ListView selection, which opens the detail, and the wait ensures at least one
        /// row has loaded.
        /// </summary>
        static PiatDtlPage OpenDetail(int idCliente)
        {
            var page = OpenDirectArrivals();
            Driver.Tap(page, Binder(page).DirArrToShow.Single(a => a.IDCliente == idCliente));
            var detail = Driver.WaitForPage<PiatDtlPage>();
            Driver.Wait(() => Rows(detail).Any(), "the detail");
            return detail;
        }

        /// <summary>
        /// Flattens the grouped rows into one array on the UI thread. Before loading, the groups
        /// are null and give an empty array, so Wait conditions can poll this safely.
        /// </summary>
        static CliPiatRowModel[] Rows(PiatDtlPage page) => Driver.Ui(() => ((PiatDtlPageViewBinder)page.BindingContext).PiatDtlToShow?.SelectMany(g => g).ToArray() ?? new CliPiatRowModel[0]);

        /// <summary>
        /// Fails the test if the row id is missing or repeated in the detail.
        /// </summary>
        static CliPiatRowModel Row(PiatDtlPage page, long idDettOrdine) => Rows(page).Single(r => r.IDDettOrdine == idDettOrdine);

        [Fact]
        public void DirectArrivalsOfADateOpenTheirDetail()
        {
            var page = OpenDirectArrivals();
            var binder = Binder(page);
            var kiwi = binder.DirArrToShow.Single(a => a.IDCliente == 103);
            Assert.Equal(21, kiwi.IDProd);
            Assert.Equal((3, 1), (kiwi.DataInt1, kiwi.DataInt2));
            Assert.Equal(2, kiwi.DataDiff);

            // The DatePicker is found by its XAML name and set on the UI thread. Five days ahead
            // the list is expected to be empty, and today should give the two arrivals again.
            void PickDate(DateTime date) => Driver.Ui(() => page.FindByName<DatePicker>("DatePicketCtrl").Date = date);
            PickDate(DateTime.Today.AddDays(5));
            Driver.Wait(() => binder.DirArrToShow?.Count == 0, "no arrivals on another date");
            PickDate(DateTime.Today);
            Driver.Wait(() => binder.DirArrToShow?.Count == 2, "today's arrivals again");
            // A reload must keep the same two arrivals, so the expected count stays 2.
            Driver.Ui(() => binder.ReloadCommand.Execute(null));
            Driver.Wait(() => binder.DirArrToShow?.Count == 2, "the reload");

            Driver.Tap(page, binder.DirArrToShow.Single(a => a.IDCliente == 103));
            var detail = Driver.WaitForPage<PiatDtlPage>();
            Assert.Equal("1", detail.IDPiat);
            Driver.Wait(() => Rows(detail).Length == 3, "the rows of the client");
        }

        [Fact]
        public void BackFromTheDetailReturnsToTheList()
        {
            var page = OpenDirectArrivals();
            // The first arrival is opened twice, left once by the detail's BackCommand and once by
            // the device back key. The UI-thread error count must not grow.
            Driver.GoBackTwiceTo<PiatDtlPage>(page, () => Driver.Tap(page, Binder(page).DirArrToShow.First()), detail => detail.BackCommand);
        }

        [Fact]
        public void ScanningALabelOfTheRowToWorkConfirmsIt()
        {
            // Both groups have a row to work: the first group's is the one scans confirm.
            var page = OpenDetail(103);
            // More than one group means the first group's row must win over the other group's.
            Assert.True(((PiatDtlPageViewBinder)page.BindingContext).PiatDtlToShow.Count > 1);
            // Output is marked before the scan so that Printed only searches what follows, where a
            // line containing SOUND: is expected.
            var mark = Driver.Mark();
            Driver.ScanZebra("C5101B");
            Driver.Wait(() => Row(page, 5101).TotDoneLabels == 2, "the count to change");
            Assert.True(Driver.Printed("SOUND:", mark));

            // A label for row 5102 is refused. AnswerMessage taps OK and returns the popup's text.
            Driver.ScanZebra("C5102A");
            Assert.Equal("Barcode non valido!", Driver.AnswerMessage());

            // Navigates straight to a detail for client 999, which has no rows, with today's date
            // as a DB int. The wait requires a new page instance, not the earlier one.
            Driver.Ui(() => Shell.Current.GoToAsync($"/PiatDtlPage?DateRif={DateTime.Today.ToDBInt()}&IDCliente=999&IDProd=1&IDPiat=1"));
            Driver.Wait(() => HeadlessDevice.CurrentPage != page && HeadlessDevice.CurrentPage is PiatDtlPage, "an empty detail");
            HeadlessDevice.WaitIdle();
            // Any messages the empty page raised while loading are answered first, so the next
            // AnswerMessage reads the scan's reply.
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                Driver.AnswerMessage();
            Driver.ScanZebra("C5101C");
            Assert.Equal("Niente da confermare!", Driver.AnswerMessage());
        }

        /// <summary>
        /// TopPopup waits until the row popup is on top of the stack before returning it.
        /// </summary>
        static PopUpPiatRowOpe OpenRow(PiatDtlPage page, long idDettOrdine)
        {
            Driver.Tap(page, Row(page, idDettOrdine));
            return Driver.TopPopup<PopUpPiatRowOpe>();
        }

        /// <summary>
        /// Waits for an empty stack so the next OpenRow cannot pick up this popup again.
        /// </summary>
        static void Close(PopUpPiatRowOpe popup)
        {
            Driver.Ui(() => popup.CancelCommand.Execute(null));
            Driver.Wait(() => PopupNavigation.Instance.PopupStack.Count == 0, "the popup to close");
        }

        [Fact]
        public void RowPopupConfirmsUndoesAndPrints()
        {
            var page = OpenDetail(103);
            var popup = OpenRow(page, 5101);
            // Row 5101 is still to do, so its action reads CONFERMA. After confirming, the list
            // reloads with the row in CONF state.
            Assert.Equal("CONFERMA", popup.OpeButtonText);
            Driver.Click(popup, "CONFERMA");
            Driver.Wait(() => popup.Message == "Confermato!", "the confirmation");
            Driver.Wait(() => Row(page, 5101).STATE == EN_ROW_STATE.CONF, "the list to reload");
            // Confirming prints the order's labels (Pedane 2, Colli 1) on mario's printer.
            Assert.Equal(3, Driver.Server.Printed.Count);
            Close(popup);

            popup = OpenRow(page, 5101);
            Driver.Click(popup, "ANNULLA");
            Driver.Wait(() => popup.Message == "Annullato!", "the undo");
            Driver.Wait(() => Row(page, 5101).STATE == EN_ROW_STATE.TODO, "the list to reload");
            Close(popup);

            // A closed row: no action, printing only; mario's printer prints every collo. Closed,
            // the popup tells its caller that nothing changed.
            popup = OpenRow(page, 5103);
            var result = popup.Result;
            Assert.False(popup.OpeButtonVisible);
            Driver.Ui(() => popup.PrintCommand.Execute(null));
            // AnswerMessage(true) answers yes to the print question and returns that question's
            // text.
            Assert.Equal("Stampare le 5 etichette dei supporti?", Driver.AnswerMessage(true));
            Driver.Wait(() => popup.Message == "Stampate 5 etichette!", "the print");
            Close(popup);
            // Waits at most 5000 ms for the task, so a popup that never completes its result fails
            // the test instead of hanging it.
            Assert.True(result.Wait(5000) && !result.Result);
        }

        [Fact]
        public void APrinterThatJoinsTheColliPrintsThemAsOneLabel()
        {
            var home = Driver.Login();
            // A label starting with @PR, scanned on the home page, associates printer PRT02 with
            // the session.
            Driver.ScanZebra("@PRPRT02");
            Driver.Wait(() => SessionManager.Instance.SelectedPrinterCode == "PRT02", "the printer");
            Driver.Ui(() => ((HomePageViewBinder)home.BindingContext).DirArrCommand.Execute(null));
            var page = Driver.WaitForPage<DirArrPage>();
            Driver.Wait(() => Binder(page).DirArrToShow?.Count == 2, "the direct arrivals");
            // After the list is visited and left, the test waits for PrintAllColli to become false
            // under PRT02.
            Driver.Ui(() => page.GoHomeCommand.Execute(null));
            Driver.WaitForPage<HomePage>();
            Driver.Wait(() => SessionManager.Instance.PrintAllColli == false, "the printer's colli rule");

            Driver.Ui(() => ((HomePageViewBinder)home.BindingContext).DirArrCommand.Execute(null));
            page = Driver.WaitForPage<DirArrPage>();
            Driver.Tap(page, Binder(page).DirArrToShow.Single(a => a.IDCliente == 103));
            var detail = Driver.WaitForPage<PiatDtlPage>();
            Driver.Wait(() => Rows(detail).Any(), "the detail");
            var popup = OpenRow(detail, 5103);
            Driver.Ui(() => popup.PrintCommand.Execute(null));
            // With colli joined, the question is singular and one label is printed, against five
            // for mario's own printer in the previous test.
            Assert.Equal("Stampare l'etichetta dei supporti?", Driver.AnswerMessage(true));
            Driver.Wait(() => popup.Message == "Stampate 1 etichette!", "the print");
        }
    }
}
