using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace LorsaLin
{
    public interface IContentBasePage
    {
    }

    public class ContentBasePage : ContentPage, IContentBasePage
    {
        public bool CanNavigate { get; private set; }
        public EN_PAGE Page { get; private set; }

        public ContentBasePage(EN_PAGE page) : base()
        {
            Page = page;
        }

        /// <summary>
        /// Awaits task while the page is marked busy. It returns the task's result, or false if the
        /// token was already cancelled, the task was cancelled, or an error was handled.
        /// </summary>
        public async Task<bool> RunTask(Task<bool> task, bool handleException = true, bool lockNavigation = true, System.Threading.CancellationTokenSource token = null, [CallerMemberName]string caller = "")
        {
            //se c'è richiesta di cancellazione, non fare nulla
            if ((token != null) && (token.IsCancellationRequested)) return false;

            Exception exception = null;
            bool ret = false;
            try
            {
                // Passing lockNavigation false keeps CanNavigate true while busy.
                UpdateIsBusy(true, lockNavigation);
                ret = await task;
            }
            catch (TaskCanceledException) { }
            catch (AggregateException aggregateEx)
            {
                // The innermost exception is tracked, not the AggregateException wrapper.
                var ex = aggregateEx.InnerException;
                while (ex.InnerException != null)
                    ex = ex.InnerException;
                exception = ex;
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            // Whatever the end of the task, the page is no longer busy and navigation is free.
            UpdateIsBusy(false, false);
            if (exception != null)
            {
                if (handleException)
                {
                    App.TrackError(exception);
                }
                else
                {
                    // When the caller handles exceptions itself, the error is rethrown with its
                    // stack trace, after IsBusy is reset.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
                }
            }
            return ret;
        }

        private void UpdateIsBusy(bool isBusy, bool lockNavigation = true)
        {
            IsBusy = isBusy;
            CanNavigate = !lockNavigation;

        }
    }
}
