/*
 * Tells whether the paid pages are still locked, asks for the unlock purchase and reports when it
 * has been bought.
 */
using System;
using Lordator.Models;
using Lordator.XNAEngine;

namespace Lordator.IBooks.Helpers
{
    public static class StoreManager
    {
        public const string UnlockProduct = "by.lordator.funnyanimals.unlock";

        /// <summary>
        /// Raised from the Unlock scene: the app should buy the unlock.
        /// </summary>
        public static event Action PurchaseRequired;

        /// <summary>
        /// Raised once the unlock is bought.
        /// </summary>
        public static event Action AdRemoved;

        public static bool IsAdVisible()
        {
            return LocalSettings.GetValue("Product_" + UnlockProduct) != true.ToString();
        }

        /// <summary>
        /// Opens the Unlock scene; from the Unlock scene it asks for the purchase.
        /// </summary>
        public static void RemoveAd()
        {
            if (SceneManager.ActiveScene != null && SceneManager.ActiveScene.SceneName == "Unlock")
                PurchaseRequired?.Invoke();
            else
                SceneManager.SetActiveScene("Unlock", SceneTranslationModes.SlideToBottom);
        }

        /// <summary>
        /// Called when the purchases are known.
        /// </summary>
        public static void OnPurchase()
        {
            if (!IsAdVisible())
                AdRemoved?.Invoke();
        }
    }
}
