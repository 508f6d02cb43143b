/*
 * Builds the page-picker menu: a grid of thumbnails, one per page scene, each with three hidden
 * stars and, while ads are visible, a lock mask over paid pages. Initialize lays the grid out
 * once. Activated then refreshes the stars from the saved page levels and the masks from the store
 * state on each visit, and the store's ad-removed event refreshes the masks again. A thumbnail
 * click either calls StoreManager.RemoveAd for a locked paid page or slides to that page's scene,
 * and the other buttons are wired to actions by their Action text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Lordator.IBooks.Helpers;
using Lordator.IBooks.Objects;
using Lordator.Models;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Sounds;

namespace Lordator.IBooks.Scenes
{
    public class PageSelectionScene : BookScene
    {
        private GameSpriteTouchable _restorePanel;
        /// <summary>
        /// Every lock overlay and lock icon created for paid pages; their visibility is recomputed
        /// together from the store state.
        /// </summary>
        private List<GameSprite> _masks = new List<GameSprite>();
        /// <summary>
        /// Thumbnail buttons keyed by the page number parsed from each scene name; the three stars
        /// are children 0 to 2 of each button.
        /// </summary>
        private Dictionary<int, GameSprite> _icons = new Dictionary<int, GameSprite>();
        private bool _firsttime = true;

        public PageSelectionScene(string sceneName) : base(sceneName)
        {
            // Without this handler the locks would stay drawn after ad removal until the scene is
            // next activated.
            StoreManager.AdRemoved += () =>
                {
                    CheckMasksVisibility();
                };
        }

        public override void Activated()
        {
            base.Activated();
            CheckLevelStars();
            CheckMasksVisibility();            
            if (_firsttime)
            {
                SoundsProvider.PlaySound("helloSound".Localize());
                _firsttime = false;
            }
        }     

        public override void Initialize()
        {
            base.Initialize();
            _background = SceneObjects2D.FirstOrDefault(f => f.Tag == "Background") as GameSprite;
            var pages = SceneManager.GameScenes.Where(f => f is PageScene).Cast<PageScene>().OrderBy(l => l.PageNo).ToList();
            var rnd = new Random();

            // The menu background is copied from one randomly chosen page; with no page scenes
            // rnd.Next(0) returns 0 and pages[0] throws, so at least one page scene must exist.
            var randS = pages[rnd.Next(pages.Count)];
            _background.SetAssetFile(randS.SceneName + "/" + randS.BackgroundName);
            
            if (pages != null && pages.Count > 0)
            {
                int x = 0;
                int y = 0;
                foreach (var page in pages)
                {
                    // For "Page7" this yields 7; a name whose remainder is not an integer throws
                    // FormatException.
                    int pageNo = int.Parse(page.SceneName.Replace("Page", ""));

                    // Four columns 250 px apart, rows 170 px apart: the sixth page has x = 1, y =
                    // 1 and lands at (295, 320).
                    int px = 45 + x * 250;
                    int py = 150 + y * 170;
                    var icon = new GameButton(page.BackgroundName + "thumb") { PressedColor = new Color(0xc4, 0xc4, 0xc4) };
                    icon.Translate(new Vector2(px, py));
                    icon.Scale(1f);
                    icon.Initialize();
                    // The lambda captures this iteration's page and checks the store at click
                    // time, so removing ads unlocks navigation without rebuilding buttons.
                    icon.OnClick += () =>
                        {
                            if (StoreManager.IsAdVisible() && page.IsPaid)
                                StoreManager.RemoveAd();
                            else
                                SceneManager.SetActiveScene(page.SceneName,
                                                            SceneTranslationModes.SlideToLeft);
                        };
                    // Star slots sit 40 px apart below the thumbnail, start hidden, and are
                    // registered with the scene as well as parented to the button.
                    for (var i = 0; i < 3; i++)
                    {
                        var icn = new GameSprite("Textures/StarFull");
                        icn.Translate(i * 40, 110);
                        icn.Scale(0.7f);
                        icn.CanDraw = false;
                        icon.AddChild(icn);
                        AddSceneObject(icn);
                    }
                    _background.AddChild(icon);
                    _icons.Add(pageNo, icon);
                    // After the fourth column x wraps to 0 and the row advances.
                    if (x == 3)
                    {
                        x = 0;
                        y++;
                    }
                    else
                    {
                        x++;
                    }

                    // Masks are created only for pages that are paid while ads are visible at
                    // Initialize; CheckMasksVisibility can later hide them but never creates new
                    // ones.
                    var isVisible = StoreManager.IsAdVisible();
                    if (isVisible && page.IsPaid)
                    {
                        // A white 200 x 150 rectangle at alpha 85 over the thumbnail, with the
                        // lock icon offset to (px + 90, py + 50) and raised to Z 10.
                        var back = new GameSpriteTouchable("WhitePixel");
                        back.Color = Color.FromNonPremultiplied(255, 255, 255, 85);
                        back.Scale(new Vector2(200, 150));
                        back.Translate(new Vector2(px, py));
                        var lock1 = new GameSprite("Textures/Lock");
                        lock1.Translate(new Vector2(px + 90, py + 50));
                        lock1.Z = 10;
                        lock1.Color = Color.FromNonPremultiplied(255, 255, 255, 255);
                        _masks.Add(back);
                        _masks.Add(lock1);
                        _background.AddChild(back);
                        _background.AddChild(lock1);
                    }
                }
            }
            foreach (var gameButton in Buttons)
            {
                switch (gameButton.Action)
                {
                    case ("Rate"):
                        gameButton.OnClick += () => CommonNavigationActions.RateApp();
                        break;
                    case ("Settings"):
                        gameButton.OnClick += () => SceneManager.SetActiveScene("Settings",
                                                                                SceneTranslationModes.
                                                                                    SlideToBottom);
                        break;
                    case ("About"):
                        gameButton.OnClick += () => SceneManager.SetActiveScene("About",
                                                                                SceneTranslationModes.SlideToBottom);
                        break;
                    case ("Yatzy"):
                        gameButton.OnClick += () => CommonNavigationActions.NavigateToLordatorDice();
                        break;   
                    case ("AllWrite"):
                        gameButton.OnClick += () => CommonNavigationActions.NavigateToLordatorAllWrite();
                        break;     
                    case ("Fb"):
                        gameButton.OnClick += () => CommonNavigationActions.NavigateToFb();
                        break;       
                }
            }
            _restorePanel = SceneObjects2D.FirstOrDefault(f => f.Tag == "Restore") as GameSpriteTouchable;
            _restorePanel.CanDraw = false;
        }


        private void CheckLevelStars()
        {
            // Walks keys 1 to _icons.Count, so page numbers must run contiguously from 1; a gap
            // throws KeyNotFoundException.
            for (int i = 1; i <= _icons.Count; i++)
            {
                var icon = _icons[i];
                var lvl = Settings.GetPageLevel(i);
                // A level of 2 reveals stars 0 and 1; stars are only switched on here, never back
                // off.
                for (int j = 0; j < lvl; j++)
                {
                    icon.Children[j].CanDraw = true;
                }
            }
        }

        public void CheckMasksVisibility()
        {
            foreach (var mask in _masks)
            {
                // Masks are drawn exactly while ads are visible.
                mask.CanDraw = StoreManager.IsAdVisible();
            }
        }

        public override void Update(RenderContext renderContext)
        {
            base.Update(renderContext);
        }
       

    }
}
