/*
 * Sets up the ad-removal purchase screen and gives it the background of a random page scene, as
 * the settings screen does. The Purchase button asks StoreManager to remove ads. When StoreManager
 * raises AdRemoved, the scene navigates back, just as the Back button does.
 */
using System;
using System.Linq;
using Lordator.XNAEngine;
using Lordator.Models;
using Lordator.Models.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Lordator.IBooks.Helpers;

namespace Lordator.IBooks.Scenes
{
    public class UnlockScene: BookScene 
    {
        TextPrinter _versionText = new TextPrinter("Fonts/BigFont");

        public UnlockScene(string sceneName):base(sceneName)
        {
            // The handler is subscribed in the constructor rather than in Initialize, so it is
            // added once per instance no matter how often the scene is initialized.
            StoreManager.AdRemoved += () => SceneManager.NavigateBack();
        }

        public override void Initialize()
        {
            base.Initialize();
            _background = SceneObjects2D.FirstOrDefault(f => f.Tag == "Background") as GameSprite;

            var pages = SceneManager.GameScenes.Where(f => f is PageScene).Cast<PageScene>().OrderBy(l => l.PageNo).ToList();
            var rnd = new Random();
            var pg = pages[rnd.Next(pages.Count)];
            _background.SetAssetFile(pg.SceneName + "/" + pg.BackgroundName);

            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "Purchase":
                        button.OnClick+=()=>StoreManager.RemoveAd();
                        break;
                    case "Back":
                        button.OnClick += SceneManager.NavigateBack;
                        break;
                }
            }
        }
    }
}
