// Stand-in for the Rg.Plugins.Popup package (popup pages drawn by a native renderer, which this
// headless host has not): PopupNavigation keeps the stack of shown popups; a pushed popup gets the
// application as parent, so its resources resolve, and is sent appearing; a popped one is sent
// disappearing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// Init has an empty body here, whereas the package's Init sets up its platform support for
        /// showing popups.
        /// </summary>
        public static void Init(object context, object bundle = null) { }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        protected virtual void OnAppearingAnimationEnd() { }

        protected virtual void OnDisappearingAnimationEnd() { }

        internal void AppearingAnimationEnd() => OnAppearingAnimationEnd();

        internal void DisappearingAnimationEnd() => OnDisappearingAnimationEnd();
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (stack) return stack.ToList(); }
        }

        /// <summary>
        /// The animate flag is ignored and nothing is drawn: the page is only put on the stack and
        /// sent its appearing and animation-end calls, whereas the package renders the popup over
        /// the current page and animates it when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return OnMainThread(() =>
            {
                lock (stack) stack.Add(page);
                page.Parent = Application.Current;
                page.IsPlatformEnabled = true;
                Console.WriteLine("POPUP: " + page.GetType().FullName);
                page.SendAppearing();
                page.AppearingAnimationEnd();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return OnMainThread(() =>
            {
                PopupPage page;
                lock (stack)
                {
                    if (stack.Count == 0) throw new InvalidOperationException("No popup to pop");
                    page = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                }
                page.SendDisappearing();
                page.DisappearingAnimationEnd();
                page.Parent = null;
                Console.WriteLine("POPUP CLOSED: " + page.GetType().FullName);
            });
        }

        static Task OnMainThread(Action action)
        {
            var done = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
            => Services.PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
            => Services.PopupNavigation.Instance.PopAsync(animate);
    }
}
