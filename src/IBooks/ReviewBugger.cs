/*
 * Counts the app's runs and, once it has run often enough, asks the user once for a review.
 */
using Lordator.IBooks.Helpers;
using Lordator.Models;

namespace Lordator.IBooks
{
    public static class ReviewBugger
    {
        private const int RunsBeforeReview = 5;
        private const string PromptedKey = "ReviewPrompted";

        public static void CheckNumOfRuns()
        {
            Settings.NumOfRuns++;
        }

        public static bool IsTimeForReview()
        {
            return Settings.NumOfRuns >= RunsBeforeReview && LocalSettings.GetValue(PromptedKey) != true.ToString();
        }

        public static void PromptUser()
        {
            LocalSettings.SetValue(PromptedKey, true);
            CommonNavigationActions.RateApp();
        }
    }
}
