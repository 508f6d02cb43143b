/*
 * Keeps the app's UI culture in a static field; setting it reduces the culture to its neutral
 * language and applies that to the current thread.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Lordator.Models
{
    public class ApplicationResources
    {
        static CultureInfo uiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

        public static CultureInfo UiCulture
        {
            get { return uiCulture; }

            // Set the culture settings.
            set
            {
                // Parse culture being passed in for language.
                var cultureName = value.Name.Split('-')[0];

                // Cache the value.
                var culture = new CultureInfo(cultureName);
                // For example en-US becomes en; only the calling thread's UI and formatting
                // cultures change.
                uiCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
