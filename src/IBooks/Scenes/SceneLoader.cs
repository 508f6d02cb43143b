/*
 * Builds the game's scenes and media lists from Data/Scenes.xml. Each Scene element's Type picks
 * the scene class and its Name names the scene. The scene's layout data is read from a per-aspect
 * file before the scene is registered with SceneManager, and Scene elements with any other Type
 * are skipped. Sound, Song and Font elements are then registered with their providers by name.
 */
using System.Linq;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Sounds;
using System.Xml.Linq;

namespace Lordator.IBooks.Scenes
{
    public class SceneLoader
    {
        /// <summary>
        /// Holds the parsed Data/Scenes.xml; each LoadScenes call replaces it.
        /// </summary>
        static XDocument _loadedData = null;

        /// <summary>
        /// aspectMod selects the subfolder under Data/Scenes from which every scene's data file is
        /// read.
        /// </summary>
        public static void LoadScenes(string aspectMod)
        {
            _loadedData = Lordator.XNAEngine.XMLLoader.LoadDocument("Data/Scenes.xml");
            // Descendants searches the whole tree, so Scene elements nested at any depth are
            // loaded, in document order.
            var scenes = _loadedData.Descendants("Scene").ToList();

            if (scenes != null)
            {
                foreach (XElement scene in scenes)
                {
                    // A Scene element without a Name or Type attribute throws
                    // NullReferenceException here.
                    var name = scene.Attribute("Name").Value;
                    switch (scene.Attribute("Type").Value)
                    {
                        case ("Page"):
                            var pScene = new PageScene(name);
                            // Placeholder {1} is aspectMod and {0} the name: name "Page1" with
                            // aspectMod "Wide" reads Data/Scenes/Wide/Page1.xml.
                            pScene.SceneData = Lordator.XNAEngine.XMLLoader.LoadDocument(string.Format("Data/Scenes/{1}/{0}.xml", name, aspectMod));
                            SceneManager.AddGameScene(pScene);
                            break;
                        case ("Menu"):
                            // The page-selection scene later builds its thumbnail grid from the
                            // PageScene instances registered in this loop.
                            var ps = new PageSelectionScene(name);
                            ps.SceneData = Lordator.XNAEngine.XMLLoader.LoadDocument(string.Format("Data/Scenes/{1}/{0}.xml", name, aspectMod));
                            SceneManager.AddGameScene(ps);
                            break;
                        case ("Settings"):
                            var sc = new SettingsScene(name);
                            sc.SceneData = Lordator.XNAEngine.XMLLoader.LoadDocument(string.Format("Data/Scenes/{1}/{0}.xml", name, aspectMod));
                            SceneManager.AddGameScene(sc);
                            break;
                        case ("About"):
                            var ab = new AboutScene(name);
                            ab.SceneData = Lordator.XNAEngine.XMLLoader.LoadDocument(string.Format("Data/Scenes/{1}/{0}.xml", name, aspectMod));
                            SceneManager.AddGameScene(ab);
                            break;
                        case ("Unlock"):
                            var un = new UnlockScene(name);
                            un.SceneData = Lordator.XNAEngine.XMLLoader.LoadDocument(string.Format("Data/Scenes/{1}/{0}.xml", name, aspectMod));
                            SceneManager.AddGameScene(un);
                            break;
                        case ("Puzzle"):
                            var pzScene = new PuzzleScene(name);
                            pzScene.SceneData = Lordator.XNAEngine.XMLLoader.LoadDocument(string.Format("Data/Scenes/{1}/{0}.xml", name, aspectMod));
                            SceneManager.AddGameScene(pzScene);
                            break;
                        case ("Coloring"):
                            var cScene = new ColoringScene(name);
                            cScene.SceneData = Lordator.XNAEngine.XMLLoader.LoadDocument(string.Format("Data/Scenes/{1}/{0}.xml", name, aspectMod));
                            SceneManager.AddGameScene(cScene);
                            break;
                    }
                }
            }
            #region load all sounds

            // Sound elements are registered by name only, wherever they sit in the document.
            var sounds = _loadedData.Descendants("Sound").ToList();
            if (sounds != null)
            {
                foreach (XElement scene in sounds)
                {
                    var name = scene.Attribute("Name").Value;
                    SoundsProvider.AddSound(name);
                }
            }

            #endregion
            #region load all songs

            var songs = _loadedData.Descendants("Song").ToList();
            if (songs != null)
            {
                foreach (XElement scene in songs)
                {
                    var name = scene.Attribute("Name").Value;
                    // Songs go through the provider's song registry rather than the sound one,
                    // again by name only.
                    SoundsProvider.AddSong(name);
                }
            }

            #endregion

            #region load all fonts

            var fonts = _loadedData.Descendants("Font").ToList();
            if (fonts != null)
            {
                foreach (XElement scene in fonts)
                {
                    var name = scene.Attribute("Name").Value;
                    // Same by-name registration for fonts; a missing Name attribute throws as
                    // above.
                    FontsProvider.AddFont(name);
                }
            }

            #endregion
            
        }
    }
}
