/*
 * Holds the app's persistent preferences as static properties backed by LocalSettings, where each
 * value sits under a fixed key and is read back as a string. The sound and mute flags are copied
 * into SoundsProvider on every read and write. The language is copied into the localizer's model,
 * and ApplySettings copies a saved language back into that model when called.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Lordator.Models;
using Lordator.Models.Resources;
using Lordator.XNAEngine.Sounds;

namespace Lordator.IBooks
{
    public class Settings
    {
         public const int _NumOfRuns =  0;

         public static bool IsSoundEnabled
         {
             get
             {
                 // If the stored value is empty or absent, SoundsProvider's current flag is
                 // returned unchanged. Otherwise the stored value overwrites that flag on each
                 // read.
                 if (!String.IsNullOrEmpty(LocalSettings.GetValue("IsSoundEnabled")))
                     SoundsProvider.IsSoundEnabled = bool.Parse(LocalSettings.GetValue("IsSoundEnabled"));
                 return SoundsProvider.IsSoundEnabled;
             }
             set
             {
                 LocalSettings.SetValue("IsSoundEnabled", value);
                 SoundsProvider.IsSoundEnabled = value;
             }
         }

         public static bool IsMuted
         {
             get
             {
                 if (!String.IsNullOrEmpty(LocalSettings.GetValue("IsMuted")))
                     SoundsProvider.IsMuted = bool.Parse(LocalSettings.GetValue("IsMuted"));
                 return SoundsProvider.IsMuted;
             }
             set
             {
                 LocalSettings.SetValue("IsMuted", value);
                 SoundsProvider.IsMuted = value;
             }
         }

         public static void ApplySettings()
         {
             if (!String.IsNullOrEmpty(LocalSettings.GetValue("CurrentLanguage")))
                 SelectedLanguge = LocalSettings.GetValue("CurrentLanguage");

         }

         /// <summary>
         /// The first read with nothing stored writes the default of zero, so every later read
         /// parses the stored value instead.
         /// </summary>
         public static int NumOfRuns
         {
             get
             {
                 if (String.IsNullOrEmpty(LocalSettings.GetValue("NumOfRuns")))
                 {
                     LocalSettings.SetValue("NumOfRuns", _NumOfRuns);
                     return _NumOfRuns;
                 }
                 return int.Parse(LocalSettings.GetValue("NumOfRuns"));
             }
             set 
             {
                 LocalSettings.SetValue("NumOfRuns", value);
             }
         }

         /// <summary>
         /// A page that was never recorded reports level 0. Keys have the form Page3Level.
         /// </summary>
         public static int GetPageLevel(int page)
         {
             var key = string.Format("Page{0}Level", page);
             if (String.IsNullOrEmpty(LocalSettings.GetValue(key)))
                 return 0;
             return int.Parse(LocalSettings.GetValue(key));
         }

         /// <summary>
         /// Levels only ever rise: with 3 stored, setting 2 is ignored, while setting 5 stores 5.
         /// </summary>
         public static void SetPageLevel(int page, int level)
         {
             var current = GetPageLevel(page);
             if (level < current)
                 return;
             var key = string.Format("Page{0}Level", page);
             LocalSettings.SetValue(key, level);
         }

         /// <summary>
         /// Reads come straight from the localizer model, so a saved CurrentLanguage takes effect
         /// only after ApplySettings runs or the property is set.
         /// </summary>
         public static string SelectedLanguge
         {
             get { return LocalizerExtensions.RModel.CurrentLanguage; }
             set
             {
                 LocalizerExtensions.RModel.CurrentLanguage = value;
                 LocalSettings.SetValue("CurrentLanguage", value);
             }
         }
    }
}
