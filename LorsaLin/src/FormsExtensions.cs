/*
 * Navigation helpers for Xamarin.Forms that avoid stacking the same page twice. They compare page
 * types rather than instances, and where a page is a NavigationPage they compare the type of its
 * RootPage instead, so a wrapped page matches its unwrapped form. PushSingleAsync and
 * PushModalSingleAsync look only at the top of their stack. StackFindIndex scans the whole
 * navigation stack, and OpenExistingOrPushSingleAsync uses it to pop back to an earlier page of
 * that type or else push.
 */
using System;
using System.Threading.Tasks;

namespace LorsaLin
{
    using Xamarin.Forms;

    public static class FormsExtensions
    {
        public static async Task PushSingleAsync(this INavigation nav, Page page)
        {
            // On an empty stack there is nothing to compare, so the page is always pushed.
            if (nav.NavigationStack.Count > 0)
            {
                Type currentPageType = nav.NavigationStack[nav.NavigationStack.Count - 1].GetType();
                Type pageToOpenType = page.GetType();
                if (currentPageType == typeof(NavigationPage))
                {
                    currentPageType = ((NavigationPage) nav.NavigationStack[nav.NavigationStack.Count - 1])
                        .RootPage
                        ?.GetType();
                }

                if (pageToOpenType == typeof(NavigationPage))
                {
                    pageToOpenType = ((NavigationPage) page)
                        .RootPage
                        ?.GetType();
                }

                // Equal types mean the same kind of page is already on top, so the call returns
                // without pushing; a NavigationPage with no RootPage yields null here and matches
                // only another null.
                if (pageToOpenType == currentPageType)
                {
                    return;
                }
            }

            await nav.PushAsync(page, App.ANIMATE_NAV);
        }
        
        /// <summary>
        /// Same duplicate check as PushSingleAsync, on the ModalStack.
        /// </summary>
        public static async Task PushModalSingleAsync(this INavigation nav, Page page)
        {
            if (nav.ModalStack.Count > 0)
            {
                Type currentPageType = nav.ModalStack[nav.ModalStack.Count - 1].GetType();
                Type pageToOpenType = page.GetType();
                if (currentPageType == typeof(NavigationPage))
                {
                    currentPageType = ((NavigationPage) nav.ModalStack[nav.ModalStack.Count - 1])
                        .RootPage
                        ?.GetType();
                }

                if (pageToOpenType == typeof(NavigationPage))
                {
                    pageToOpenType = ((NavigationPage) page)
                        .RootPage
                        ?.GetType();
                }

                if (pageToOpenType == currentPageType)
                {
                    return;
                }
            }

            await nav.PushModalAsync(page);
        }
        
        public static int? StackFindIndex(this INavigation nav, Page page)
        {
            Type pageToOpenType = page.GetType();
            int? retValue = null;
            // The loop does not break on a match, so the last matching position wins, e.g. types
            // A, B, A searched for A give 2; no match gives null.
            for (int i = 0; i < nav.NavigationStack.Count; i++)
            {
                Type currentPageType = nav.NavigationStack[i].GetType();
                if (currentPageType == typeof(NavigationPage))
                {
                    currentPageType = ((NavigationPage) nav.NavigationStack[i])
                        .RootPage
                        ?.GetType();
                }

                // Once unwrapped, pageToOpenType holds the root's type, so this test is normally
                // false on later passes.
                if (pageToOpenType == typeof(NavigationPage))
                {
                    pageToOpenType = ((NavigationPage) page)
                        .RootPage
                        ?.GetType();
                }

                if (pageToOpenType == currentPageType)
                {
                    retValue = i;
                }
            }

            return retValue;
        }
        
        public static bool IsTheLastPage(this INavigation nav, Type typePage)
        {
            if (nav.NavigationStack.Count > 0)
            {
                Type currentPageType = nav.NavigationStack[nav.NavigationStack.Count - 1].GetType();
                if (currentPageType == typeof(NavigationPage))
                {
                    currentPageType = ((NavigationPage) nav.NavigationStack[nav.NavigationStack.Count - 1])
                        .RootPage
                        ?.GetType();
                }

                // Only the top page is checked, and typePage must be the unwrapped type, not
                // NavigationPage, to match a wrapped page.
                return typePage == currentPageType;
            }

            return false;
        }

        public static async Task OpenExistingOrPushSingleAsync(this INavigation nav, Page page)
        {
            int? existingPagePos = StackFindIndex(nav, page);
            
            if (existingPagePos != null)
            {
                // Pops every page above the match, e.g. a stack of 5 with the match at index 2
                // pops 2 pages; a match already on top pops none, and in both cases the given page
                // instance is never pushed.
                int pagesToRemove = (nav.NavigationStack.Count - (existingPagePos.Value + 1));
                for (int i = 0; i < pagesToRemove; i++)
                {
                    await nav.PopAsync(App.ANIMATE_NAV);
                }
            }
            else
            {
                await nav.PushSingleAsync(page);
            }
        }
    }
}
