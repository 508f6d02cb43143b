/*
 * Chooses the language for string lookups from the UI culture and reads the strings from
 * AppResources' resource manager in that language.
 */
using System.Globalization;
using Lordator.Models.Resources;

namespace Lordator.Models
{
    /// <summary>
    /// Answers the app's strings in the current language; a language without resources falls back
    /// to English.
    /// </summary>
    public class ResourceModel
    {
        private string _currentLanguage;

        public ResourceModel()
        {
            CurrentLanguage = ApplicationResources.UiCulture.Name;
        }

        public string CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                // Only the language part is kept: "en-US" becomes "en", and null or empty becomes
                // "", which falls back to English.
                var language = (value ?? "").Split('-')[0].ToLower();
                var hasResources = language.Length > 0 &&
                    AppResources.ResourceManager.GetResourceSet(new CultureInfo(language), true, false) != null;
                _currentLanguage = hasResources ? language : "en";
            }
        }

        public string GetString(string key)
        {
            return AppResources.ResourceManager.GetString(key, new CultureInfo(_currentLanguage));
        }
    }
}
