/*
 * Builds the about screen. A version label is added before the base scene initializes. The
 * background sprite then takes the background of a randomly chosen page scene, and each button is
 * wired to a navigation or store action by its Action string. LoadContent later fills the label
 * with the running assembly's version.
 */
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Lordator.IBooks.Helpers;
using Lordator.XNAEngine;
using Lordator.Models;

namespace Lordator.IBooks.Scenes
{
    public class AboutScene : BookScene
    {
        public AboutScene(string sceneName):base(sceneName)
        {
        }
        private TextPrinter _versionText = new TextPrinter("Fonts/BigFont");

        public override void Initialize()
        {
            _versionText.Position = new Vector2(750,120);
            _versionText.Scale = 0.5f;
            // The label is added before base.Initialize runs, and its text stays empty until
            // LoadContent sets it.
            AddSceneObject(_versionText);
            base.Initialize();
            // The scene data must hold a GameSprite tagged Background, because the result is used
            // below without a null check.
            _background =
                  SceneObjects2D.FirstOrDefault(f => f.Tag == "Background") as GameSprite;
            // At least one PageScene must be registered. With none, Next(0) returns 0 and indexing
            // the empty list throws.
            var scenes = SceneManager.GameScenes.Where(f => f is PageScene).Cast<PageScene>().OrderBy(l => l.PageNo).ToList();
            var random = new System.Random();
            var randomIndex = random.Next(scenes.Count);
            var pageScene = scenes[randomIndex];
            // The asset path joins the page's scene name and its background asset with a slash, so
            // a scene "Page3" with background "Bg" gives "Page3/Bg".
            _background.SetAssetFile(pageScene.SceneName+"/"+pageScene.BackgroundName);
            // A button whose Action matches no case gets no click handler.
            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "Menu":
                        // Returning to the menu slides the menu in toward the top, while
                        // ColoringScene slides it to the right.
                        button.OnClick += () => SceneManager.SetActiveScene("Menu",SceneTranslationModes.SlideToTop);
                        break;
                    case "Email":
                        button.OnClick += () => 
                            CommonNavigationActions.SendFeedback();
                        break;
                    case "Web":
                        button.OnClick += () => CommonNavigationActions.NavigateToLordatorWebSite();
                        break;
                    case "DownloadWS":
                        button.OnClick += () => 
                            CommonNavigationActions.NavigateToWindowsStore();
                        break;
                    case "DownloadWPS":
                        button.OnClick += () => 
                            CommonNavigationActions.NavigateToWindowsPhone();
                        break;
                    case "DownloadGP":
                        button.OnClick += () => 
                            CommonNavigationActions.NavigateToGooglePlay();
                        break;
                    case "DownloadAppStore":
                        button.OnClick += () => 
                            CommonNavigationActions.NavigateToAppStore();
                        break;
                }
            }
        }

        public override void LoadContent(ContentManager contentManager)
        {
            base.LoadContent(contentManager);
            // AssemblyName parses the full name so that Version gives the four-part assembly
            // version, for example 1.2.0.0.
            var curentAssempbly = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
            _versionText.Text = curentAssempbly.Version.ToString();
        }

        public override void Update(RenderContext renderContext)
        {
            base.Update(renderContext);
        }
    }
}
