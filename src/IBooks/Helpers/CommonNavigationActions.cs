/*
 * Link and e-mail requests from the scenes; the platform's app turns each event into its own
 * action.
 */
using System;

namespace Lordator.IBooks.Helpers
{
    /// <summary>
    /// Each method raises one static event. The subscribers stay attached for the app's whole run,
    /// and any number of them may listen.
    /// </summary>
    public static class CommonNavigationActions
    {
        public static event Action OnNavigateToLordatorWebSite;
        public static event Action OnNavigateToLordatorAllWrite;
        public static event Action OnNavigateToLordatorDice;
        public static event Action OnNavigateToWindowsPhone;
        public static event Action OnNavigateToWindowsStore;
        public static event Action OnNavigateToAppStore;
        /// <summary>
        /// OnNavigateToRate serves both RateApp and NavigateToGooglePlay, so their handlers are the
        /// same ones. SendFeedback raises OnEmail.
        /// </summary>
        public static event Action OnNavigateToRate;
        public static event Action OnEmail;
        public static event Action OnNavigateToFb;

        public static void NavigateToLordatorWebSite()
        {
            // Because of the null-conditional call, every method here does nothing until a handler
            // is attached.
            OnNavigateToLordatorWebSite?.Invoke();
        }

        public static void NavigateToLordatorAllWrite()
        {
            OnNavigateToLordatorAllWrite?.Invoke();
        }

        public static void NavigateToLordatorDice()
        {
            OnNavigateToLordatorDice?.Invoke();
        }

        public static void NavigateToWindowsPhone()
        {
            OnNavigateToWindowsPhone?.Invoke();
        }

        public static void NavigateToWindowsStore()
        {
            OnNavigateToWindowsStore?.Invoke();
        }

        public static void NavigateToAppStore()
        {
            OnNavigateToAppStore?.Invoke();
        }

        public static void RateApp()
        {
            OnNavigateToRate?.Invoke();
        }

        public static void SendFeedback()
        {
            OnEmail?.Invoke();
        }

        public static void NavigateToFb()
        {
            OnNavigateToFb?.Invoke();
        }

        /// <summary>
        /// On Android the Google Play page is the market link that Rate opens.
        /// </summary>
        public static void NavigateToGooglePlay()
        {
            OnNavigateToRate?.Invoke();
        }
    }
}
