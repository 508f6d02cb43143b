/*
 * Hosts the game on Android. At creation it wires static navigation and store events to handlers
 * that open view or email intents, checks in-app purchases through a billing service, then builds
 * Game1, shows the View it exposes as a service and runs it. The purchase handler and GetPurchases
 * share m_service and m_requestId, and both write the unlock flag to LocalSettings under the same
 * "Product_" key. OnDestroy disposes the service and removes every handler added in OnCreate.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Android.Content;
using Android.Views;
using Lordator.IBooks.FunnyAnimals;
using Lordator.IBooks.Helpers;
using play.billing.v3;
using Lordator.Models;

namespace AnimalsBookAndroid
{
        #region Activity1 Class
        /// <summary>
        /// Listing orientation and keyboard changes in ConfigurationChanges makes Android hand them
        /// to the running activity instead of destroying and recreating it, so the game and billing
        /// connection survive a turn between the two landscape sides.
        /// </summary>
        [Activity(
        Label = "Funny Animals",
                MainLauncher = true,
                Icon = "@drawable/icon",
                Theme = "@style/Theme.Splash",
                AlwaysRetainTaskState = true,
                LaunchMode = LaunchMode.SingleInstance,
                ScreenOrientation = ScreenOrientation.SensorLandscape,
                ConfigurationChanges =
                            ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
        public class Activity1 :
        AndroidGameActivity,IPlayListener
        {
            /// <summary>
            /// Game instance created in OnCreate; its service container supplies the View shown as
            /// this activity's content.
            /// </summary>
            private Lordator.IBooks.FunnyAnimals.Game1 _g;
            /// <summary>
            /// Billing connection, null until GetPurchases runs with StoreManager.IsAdVisible()
            /// true; disposed in OnDestroy.
            /// </summary>
            private BillingService m_service;

            protected override void OnCreate(Bundle bundle)
            {
                base.OnCreate(bundle);

                // Navigation actions
                CommonNavigationActions.OnNavigateToLordatorWebSite+=CommonNavigationActions_OnNavigateToLordatorWebSite;
                // Each subscription is to a static event, which keeps this activity reachable
                // until OnDestroy removes the handler.
                CommonNavigationActions.OnNavigateToLordatorAllWrite += CommonNavigationActions_OnNavigateToLordatorAllWrite;
                CommonNavigationActions.OnNavigateToLordatorDice += CommonNavigationActions_OnNavigateToLordatorDice;
                CommonNavigationActions.OnNavigateToWindowsPhone += CommonNavigationActions_OnNavigateToWindowsPhone;
                CommonNavigationActions.OnNavigateToWindowsStore += CommonNavigationActions_OnNavigateToWindowsStore;
                CommonNavigationActions.OnNavigateToAppStore += CommonNavigationActions_OnNavigateToAppStore;
                CommonNavigationActions.OnNavigateToRate += CommonNavigationActions_OnNavigateToRate;
                CommonNavigationActions.OnEmail+=CommonNavigationActions_OnEmail;
                CommonNavigationActions.OnNavigateToFb += CommonNavigationActions_OnNavigateToFb;
                //Handle buy event
                StoreManager.PurchaseRequired += StoreManager_PurchaseRequired;
                // GetPurchases is async void: it runs until its first await and then OnCreate
                // continues, so the game can start before the unlock flag is refreshed.
                GetPurchases();
                _g = new Game1();
                // Showing the game's View before Run makes it the activity's screen when the game
                // loop starts.
                SetContentView((View)_g.Services.GetService(typeof(View)));
                _g.Run();
            }
            /// <summary>
            /// Each request takes the current value and then increments it: if the startup check
            /// runs it uses 1, a purchase then uses 2 and its follow-up check uses 3.
            /// </summary>
            int m_requestId = 1;
            /// <summary>
            /// Runs when StoreManager raises PurchaseRequired. When not connected it shows a
            /// localized error, waits for the connection and returns without buying, so the
            /// purchase has to be requested again.
            /// </summary>
            private async void StoreManager_PurchaseRequired()
            {
                // make sure we are connected
                if (!m_service.Connected)
                {
                    // show a message
                    new AlertDialog.Builder(this)
                        .SetMessage("StoreErrorMessage".Localize())
                        .SetTitle("ErrorLabel".Localize())
                        .Show();
                    //wait until connected 
                    await m_service.Connect();
                    return;
                }

                // Exceptions from the request are ignored, but the finally block still calls
                // GetPurchases, which rewrites the flag from the store's list when its ad check
                // passes.
                try
                {
                    // buy the item
                    var buy = new Buy("by.lordator.funnyanimals.unlock", m_requestId++, "inapp", "");
                    Response re = await m_service.SendRequest <Response> ( buy );
                    // Only a successful response sets the flag here; a failed one leaves it
                    // unchanged.
                    if(re.Success)
                    {
                        // Set bool value for IAP
                        LocalSettings.SetValue("Product_" + "by.lordator.funnyanimals.unlock", true);
                    }
                }
                catch(Exception)
                {
                }
                finally
                {
                    GetPurchases();
                }
            }

            /// <summary>
            /// Refreshes the unlock flag from the store only while StoreManager.IsAdVisible() is
            /// true, otherwise leaving it as is. StoreManager.OnPurchase() is called at the end in
            /// both cases to signal that the check has finished.
            /// </summary>
            async void GetPurchases()
            {
                if (StoreManager.IsAdVisible())
                {
                    // initialize the service
                    if (m_service == null)
                    {
                        // m_sig is set by a field initializer, so it already holds its value here
                        // although declared at the end of the class.
                        m_service = new BillingService(this, this, m_sig);

                    }

                    if (!m_service.Connected)
                    {
                        await m_service.Connect();
                    }

                    // get the products that were purchased
                    var get = new GetPurchases("inapp", m_requestId++);
                    // SendRequest returns a task; reading Result below waits for it to complete.
                    var response = m_service.SendRequest <GetPurchasesResponse> (get);


                    // Any purchased in-app item counts as the unlock: a null or empty list writes
                    // false, one or more items write true.
                    if (response.Result.PurchasedItems != null && response.Result.PurchasedItems.Any())
                    {
                        LocalSettings.SetValue("Product_" + "by.lordator.funnyanimals.unlock", true);
                    }
                    else
                    {
                        LocalSettings.SetValue("Product_" + "by.lordator.funnyanimals.unlock", false);
                    }
                }
                //Tell StoreManager that we already get Info about Purchases
                StoreManager.OnPurchase();
            }
            /// <summary>
            /// Callback required by IPlayListener and left empty; the code above reads
            /// m_service.Connected directly.
            /// </summary>
            public void Connected()
            {
            }

            // the connection to the service was lost
            public void Disconnected()
            {
            }
            
            // destroy the service when activity is destroyed
            protected override void OnDestroy()
            {
                if (m_service != null)
                {
                    m_service.Dispose();
                }
                // These events are static, so a handler left attached would keep this destroyed
                // activity reachable and still run on later events.
                CommonNavigationActions.OnNavigateToLordatorWebSite -= CommonNavigationActions_OnNavigateToLordatorWebSite;
                CommonNavigationActions.OnNavigateToLordatorAllWrite -= CommonNavigationActions_OnNavigateToLordatorAllWrite;
                CommonNavigationActions.OnNavigateToLordatorDice -= CommonNavigationActions_OnNavigateToLordatorDice;
                CommonNavigationActions.OnNavigateToWindowsPhone -= CommonNavigationActions_OnNavigateToWindowsPhone;
                CommonNavigationActions.OnNavigateToWindowsStore -= CommonNavigationActions_OnNavigateToWindowsStore;
                CommonNavigationActions.OnNavigateToAppStore -= CommonNavigationActions_OnNavigateToAppStore;
                CommonNavigationActions.OnNavigateToRate -= CommonNavigationActions_OnNavigateToRate;
                CommonNavigationActions.OnEmail -= CommonNavigationActions_OnEmail;
                CommonNavigationActions.OnNavigateToFb -= CommonNavigationActions_OnNavigateToFb;
                StoreManager.PurchaseRequired -= StoreManager_PurchaseRequired;
                base.OnDestroy();
            }

            /// <summary>
            /// Sends a mail intent to the support mailbox; the rfc822 type limits the choice to
            /// mail apps, and any exception, such as no app being available, is ignored.
            /// </summary>
            void CommonNavigationActions_OnEmail()
            {
                try
                {
                    var email = new Intent(Intent.ActionSend);
                    email.PutExtra(Intent.ExtraEmail, new[] { "support@storybook-studio.example" });
                    email.PutExtra(Intent.ExtraSubject, "AppNameLabel (Android)");
                    email.SetType("message/rfc822");
                    StartActivity(email);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Opens the app's page through the market scheme, which the device's store app
            /// handles.
            /// </summary>
            void CommonNavigationActions_OnNavigateToRate()
            {
                var uri = Android.Net.Uri.Parse("market://details?id=YOUR_PACKAGE_NAME");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

            /// <summary>
            /// This and the handlers below follow one pattern: parse a fixed address, wrap it in an
            /// ActionView intent and let the system choose the app that opens it.
            /// </summary>
            void CommonNavigationActions_OnNavigateToWindowsStore()
            {
                var uri = Android.Net.Uri.Parse("http://apps.microsoft.com/windows/app/YOUR_WINDOWS_STORE_APP_ID");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

            void CommonNavigationActions_OnNavigateToWindowsPhone()
            {
                var uri = Android.Net.Uri.Parse("http://www.windowsphone.com/s?appid=YOUR_WINDOWS_PHONE_APP_ID");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

            void CommonNavigationActions_OnNavigateToFb()
            {
                var uri = Android.Net.Uri.Parse("https://www.facebook.com/storybookstudio");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

            void CommonNavigationActions_OnNavigateToAppStore()
            {
                var uri = Android.Net.Uri.Parse("https://itunes.apple.com/us/app/funny-animals-app-for-kids/idYOUR_APP_STORE_ID");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);                
            }

            void CommonNavigationActions_OnNavigateToLordatorDice()
            {
                var uri = Android.Net.Uri.Parse("http://storybook-studio.example/DicePoker");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);                
            }

            void CommonNavigationActions_OnNavigateToLordatorAllWrite()
            {
                var uri = Android.Net.Uri.Parse("http://storybook-studio.example/AllWrite");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

            void CommonNavigationActions_OnNavigateToLordatorWebSite()
            {
                var uri = Android.Net.Uri.Parse("http://storybook-studio.example/funnyanimals");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

            /// <summary>
            /// Key passed to BillingService when GetPurchases creates it.
            /// </summary>
            private string m_sig ="YOUR_GOOGLE_PLAY_LICENSE_KEY";
        }
        #endregion
}
