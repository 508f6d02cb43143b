/*
 * Sets up the language settings screen. On initialization it gives the scene's background sprite
 * the background of a randomly picked page scene, wires the Menu and Back buttons, and checks the
 * toggle button whose action matches the current language. The language toggles act as one
 * exclusive group. Switching one stores its action as the selected language and rebuilds every
 * text from its tag.
 */
using Lordator.IBooks.Helpers;
using Lordator.Models;
using Lordator.Models.Resources;
using Lordator.XNAEngine;
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Lordator.IBooks.Scenes
{
    public class SettingsScene: BookScene
    {
        public SettingsScene(string sceneName):base(sceneName)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            _background = SceneObjects2D.FirstOrDefault(f => f.Tag == "Background") as GameSprite;

            var pages = SceneManager.GameScenes.Where(f => f is PageScene).Cast<PageScene>().OrderBy(l => l.PageNo).ToList();
            var rnd = new Random();
            // A page is picked uniformly at random. For a page scene named Page3 with background
            // bg, the asset path becomes Page3/bg.
            var pg = pages[rnd.Next(pages.Count)];
            _background.SetAssetFile(pg.SceneName + "/" + pg.BackgroundName);

            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "Menu":
                        button.OnClick+=() =>
                        {
                            SceneManager.SetActiveScene("Menu", SceneTranslationModes.SlideToTop);
                        };
                        break;
                    case "Back":
                        button.OnClick += SceneManager.NavigateBack;
                        break;
                }
            }

            foreach (var button in ToggleButtons)
            {
                button.Switched += button_Switched;
                // The match ignores case and only needs a substring, so a stored language of en-US
                // checks a button whose action is en.
                if (Settings.SelectedLanguge.ToLower().Contains(button.Action.ToLower()))
                    button.IsChecked = true;
            }

        }

        /// <summary>
        /// Keeps the toggles mutually exclusive by unchecking every toggle other than the sender.
        /// It then saves the sender's action as the language and re-localizes each text by its tag.
        /// </summary>
        private void button_Switched(object sender, EventArgs e)
        {
            var btn = sender as GameToggleButton;
            foreach (var ch in ToggleButtons)
            {
                if (ch != btn)
                    ch.IsChecked = false;
            }

            Settings.SelectedLanguge = btn.Action;

            foreach (var text in Texts)
            {
                text.Text = text.Tag.Localize();
            }
        }


        public override void  Update(RenderContext renderContext)
        {
            base.Update(renderContext);
        }
    }
}
