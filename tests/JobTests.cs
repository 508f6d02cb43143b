/*
 * One test a job of the picture book, through Game1 as Activity1 starts it.
 */
using System;
using System.IO;
using System.Linq;
using Lordator.IBooks;
using Lordator.IBooks.FunnyAnimals.Enums;
using Lordator.IBooks.Helpers;
using Lordator.IBooks.Objects;
using Lordator.IBooks.Scenes;
using Lordator.Models;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Animations;
using Lordator.XNAEngine.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using play.billing.v3;
using Xunit;
using static Tests.Device;

namespace Tests
{
    /// <summary>
    /// Each test drives the one running game through the Device helpers, and every read or change
    /// of game state goes through Run so that it happens on the game's thread between frames. The
    /// tests share that game and the settings it stores, so tests that change the language, the
    /// store or the unlock flag put them back in a finally block.
    /// </summary>
    public class JobTests
    {
        #region Helpers
        private static GameSprite Button(GameScene scene, string action)
        {
            // First throws when the scene has no button with that action, so a missing button
            // fails the test at this point rather than later on a null.
            return scene.Buttons.First(b => b.Action == action);
        }

        private static GameObject2D Background(GameScene scene)
        {
            // The sprite tagged "Background" is the parent of a page's animals and of the menu's
            // page icons and lock masks.
            return scene.SceneObjects2D.First(o => o.Tag == "Background");
        }

        private static GameSprite Animal(GameScene page, string name)
        {
            return (GameSprite)Background(page).Children.First(c => c.Name == name);
        }

        /// <summary>
        /// Stars whose CanDraw is false are hidden and do not count. The count runs inside Run so
        /// CanDraw is read on the game's thread.
        /// </summary>
        private static int FullStars(GameScene page)
        {
            return Run(() => page.SceneObjects2D.OfType<GameSprite>().Count(s => s.AssetFile == "Textures/StarFull" && s.CanDraw));
        }

        private static string Output(Action action)
        {
            // Console.SetOut is process-wide, so text written on the game's thread while the
            // action waits in Run is captured too.
            var writer = new StringWriter();
            var console = Console.Out;
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(console); }
            return writer.ToString();
        }

        private static void TapAndWait(GameSprite sprite)
        {
            Tap(sprite);
            // Tap feeds the touch in a single step. The scene change or animation it starts only
            // shows on later frames, so the caller waits three frames before asserting.
            Frames(3);
        }

        /// <summary>
        /// Taps the button of Page01 in puzzle mode and answers the scene it opens.
        /// </summary>
        private static T FromPuzzleMode<T>(string action) where T : GameScene
        {
            var page = Open<PageScene>("Page01");
            // Setting the mode directly skips finding the animals and the quiz, which the puzzle
            // and coloring buttons otherwise need.
            Run(() => page.BookPageMode = PageMode.Puzzle);
            TapAndWait(Button(page, action));
            // The cast happens inside Run, so a different active scene fails here with an
            // InvalidCastException.
            return Run(() => (T)SceneManager.ActiveScene);
        }
        #endregion

        [Fact]
        public void StartReachesTheMenuWithPageIconsAndTheLockOnThePaidPage()
        {
            // Reading RunningGame starts the game if this test runs first. StartScene is recorded
            // at start, before any test opens another scene.
            var _ = RunningGame;
            Assert.Equal("Menu", StartScene);
            var viewport = Run(() => RunningGame.GraphicsDevice.Viewport);
            // A height-to-width ratio of 0.66 or less counts as wide. For example, a 1280×720
            // viewport gives 0.5625 and expects a 1280×768 view with Next at X 1170, while
            // 1024×768 gives 0.75 and expects 1152×896 with Next at 1040.
            var wide = (float)viewport.Height / viewport.Width <= 0.66;
            Assert.Equal(wide ? new Vector2(1280, 768) : new Vector2(1152, 896), SceneManager.RenderContext.ViewSize);
            Assert.Equal(wide ? 1170 : 1040, Button(SceneManager.GameScenes[0], "Next").Position.X);
            var background = Background(SceneManager.GameScenes.First(s => s.SceneName == "Menu"));
            // The menu has three page icons, and its two other children are the masks that are
            // drawn at start.
            Assert.Equal(3, background.Children.OfType<GameButton>().Count());
            var masks = background.Children.Where(c => !(c is GameButton)).ToList();
            Assert.Equal(2, masks.Count);
            Assert.All(masks, m => Assert.True(m.CanDraw));
        }

        [Fact]
        public void MenuShowsLevelStarsOpensAFreePageAndSendsALockedOneToThePurchase()
        {
            // Level 2 on page 2 should show two of the three stars on icons[1], because the icons
            // are indexed from 0.
            Run(() => Settings.SetPageLevel(2, 2));
            var menu = Open<PageSelectionScene>("Menu");
            var icons = Background(menu).Children.OfType<GameButton>().ToList();
            Assert.Equal(new[] { true, true, false }, icons[1].Children.Select(c => c.CanDraw));
            TapAndWait(icons[2]);
            Assert.Equal("Unlock", Run(() => SceneManager.ActiveScene.SceneName));
            Open<PageSelectionScene>("Menu");
            // The press point lies inside the first icon in view units. Multiplying by DeviceScale
            // turns it into screen pixels for the real mouse.
            var point = Run(() => (icons[0].WorldPosition + new Vector2(100, 75)) * SceneManager.RenderContext.DeviceScale);
            // Press and release are two Xdotool calls, each followed by three frames, so the game
            // sees them in different frames.
            Xdotool($"mousemove {(int)point.X} {(int)point.Y} mousedown 1");
            Xdotool("mouseup 1");
            Assert.Equal("Page01", Run(() => SceneManager.ActiveScene.SceneName));
        }

        [Fact]
        public void FindingEveryAnimalFillsTheStarsAndBringsTheQuiz()
        {
            var page = Open<PageScene>("Page01");
            Assert.Equal(0, FullStars(page));
            // Each found animal fills one star and starts its path animation. The Quiz button
            // stays hidden until both the cow and the snail are found.
            TapAndWait(Animal(page, "cow"));
            Assert.Equal(1, FullStars(page));
            Assert.True(Run(() => Animal(page, "cow").Animations.OfType<PathAnimation>().First().IsPlaying));
            Assert.False(Run(() => Button(page, "Quiz").CanDraw));
            TapAndWait(Animal(page, "snail"));
            Assert.Equal(2, FullStars(page));
            Assert.True(Run(() => Button(page, "Quiz").CanDraw));
            Assert.False(Run(() => Button(page, "ShowAll").CanDraw));
        }

        [Fact]
        public void QuizCountsOnlyTheRightAnimalAndEndsInThePuzzleMode()
        {
            var page = Open<PageScene>("Page01");
            // Marking every interactivity as activated skips the finding phase, so the Quiz button
            // works straight away.
            Run(() => page.Interactivities.ForEach(i => i.WasActivated = true));
            for (var question = 1; question <= 2; question++)
            {
                TapAndWait(Button(page, "Quiz"));
                // The page level stays 1 while the quiz runs and only rises to 2 after the last
                // question.
                Assert.Equal(1, Run(() => Settings.GetPageLevel(1)));
                Assert.Contains(page.BookPageMode, new[] { PageMode.QuizName, PageMode.QuizSound });
                // This can be null when the right answer is the only animal not yet answered,
                // which happens on the last question. In that case only the right tap is made.
                var wrong = page.Interactivities.FirstOrDefault(i => i != page.QuizAnswer && !i.WasAnswered);
                if (wrong != null)
                {
                    TapAndWait(Animal(page, wrong.Name));
                    // A wrong animal leaves the star count at the number of questions already
                    // answered.
                    Assert.Equal(question - 1, FullStars(page));
                }
                TapAndWait(Animal(page, page.QuizAnswer.Name));
                Assert.Equal(question, FullStars(page));
            }
            Assert.Equal(PageMode.Puzzle, page.BookPageMode);
            Assert.Equal(2, Run(() => Settings.GetPageLevel(1)));
            Assert.True(Run(() => Button(page, "Puzzle").CanDraw));
        }

        [Fact]
        public void PuzzlePiecesSnapOntoTheirPlaceOrGoBackAndTheLastGivesLevelThree()
        {
            var puzzle = FromPuzzleMode<PuzzleScene>("Puzzle");
            var pieces = puzzle.SceneObjects2D.OfType<PuzzlePiece>().ToList();
            // Page01's puzzle has 12 pieces. One tap on the first piece should leave two pieces
            // moving.
            Assert.Equal(12, pieces.Count);
            TapAndWait(pieces[0]);
            Assert.Equal(2, pieces.Count(p => p.Mode == PuzzlePieceModes.InMove));
            var wrongDone = false;
            // The 100-round limit turns a piece that never settles into a failed level check at
            // the end instead of a hang.
            for (var round = 0; round < 100 && pieces.Any(p => p.Mode != PuzzlePieceModes.InPlace); round++)
            {
                // Moving pieces need a few frames to reach InGame before one can be dragged.
                Frames(5);
                var piece = Run(() => pieces.FirstOrDefault(p => p.Mode == PuzzlePieceModes.InGame));
                if (piece == null) continue;
                // The first drag goes to a spot away from the piece's place and the later ones
                // land 20 pixels off it. For an Offset of (256,0) that is (172,300) for the wrong
                // drag and (276,20) for a right one.
                var target = wrongDone ? piece.Offset + new Vector2(20) : new Vector2(300, 300) - piece.Offset / 2;
                Drag(piece, target);
                if (!wrongDone)
                {
                    // A piece dropped in the wrong spot returns to its WaitPosition and can still
                    // be played.
                    Assert.Equal(piece.WaitPosition, piece.Position);
                    Assert.Equal(PuzzlePieceModes.InGame, piece.Mode);
                    wrongDone = true;
                    continue;
                }
                // A piece dropped near its place snaps exactly onto its Offset.
                Assert.Equal(piece.Offset, piece.Position);
                Assert.Equal(PuzzlePieceModes.InPlace, piece.Mode);
            }
            Assert.Equal(3, Run(() => Settings.GetPageLevel(1)));
        }

        /// <summary>
        /// A finger on the device's screen: pressed on the piece, moved in small steps to the target, lifted.
        /// </summary>
        private static void Drag(GameSprite piece, Vector2 target)
        {
            // The grip presses 128 units inside the piece rather than on its corner. It is added
            // to every point, so the finger keeps the same spot on the piece.
            var grip = new Vector2(128);
            var start = Run(() => piece.WorldPosition);
            // There is one step per 96 units of distance, plus one. For example, a distance of 500
            // gives 6 steps, which is 7 mouse positions including both ends.
            var steps = (int)(Vector2.Distance(start, target) / 96) + 1;
            for (var i = 0; i <= steps; i++)
            {
                var point = (Vector2.Lerp(start, target, i / (float)steps) + grip) * SceneManager.RenderContext.DeviceScale;
                // The button goes down only at the start point, so the rest of the moves are a
                // held drag, with three frames after each one.
                Xdotool($"mousemove {(int)point.X} {(int)point.Y}" + (i == 0 ? " mousedown 1" : ""));
            }
            Xdotool("mouseup 1");
        }

        [Fact]
        public void ColoringFillsTheTouchedAreaOnly()
        {
            var coloring = FromPuzzleMode<ColoringScene>("Coloring");
            Assert.Equal(MediaState.Playing, Run(() => MediaPlayer.State));
            // The first scene object is the picture that gets filled.
            var picture = (GameSpriteTouchable)coloring.SceneObjects2D[0];
            var scale = SceneManager.RenderContext.DeviceScale;
            Func<Vector2, Color> pixel = point => Run(() =>
            {
                var data = new Color[1];
                // The texture is read at device resolution, so the view point is scaled before one
                // texel is fetched. GetData runs inside Run, on the game's thread.
                var p = (point * scale).ToPoint();
                picture.Texture.GetData(0, new Rectangle(p.X, p.Y, 1, 1), data, 0, 1);
                return data[0];
            });
            var cow = new Vector2(250, 430);
            var field = new Vector2(60, 60);
            // The field's colour is sampled before the touch so that the test can show the fill
            // did not reach it.
            var fieldBefore = pixel(field);
            Touch(cow);
            // One frame lets the fill reach the texture before it is read.
            Frames(1);
            Assert.Equal(new Color(new Vector3(0, 0.5f, 1)), pixel(cow));
            Assert.Equal(fieldBefore, pixel(field));
        }

        [Fact]
        public void SwitchingTheLanguageRelocalizesTheTexts()
        {
            var settings = Open<SettingsScene>("Settings");
            var russian = settings.ToggleButtons.First(b => b.Action == "ru");
            var english = settings.ToggleButtons.First(b => b.Action == "en");
            // The language persists for later tests, so English is restored even when an assertion
            // fails.
            try
            {
                TapAndWait(russian);
                Assert.Equal("ru", Settings.SelectedLanguge);
                Assert.False(english.IsChecked);
                Assert.Equal("Язык", settings.Texts[0].Text);
                // Localize looks up the key in the language that is currently selected.
                Assert.Equal("ru_hello", Run(() => "helloSound".Localize()));
            }
            finally
            {
                TapAndWait(english);
            }
            Assert.Equal("Language", settings.Texts[0].Text);
        }

        [Fact]
        public void AboutShowsTheVersionAndItsLinksRaiseIntents()
        {
            var about = Open<AboutScene>("About");
            Assert.Contains(about.SceneObjects2D.OfType<TextPrinter>(), t => t.Text == "1.0.0.0");
            // Each link button writes the intent it raises to the console, where Output collects
            // it.
            var output = Output(() =>
            {
                foreach (var action in new[] { "Email", "Web", "DownloadGP", "DownloadAppStore" })
                    TapAndWait(Button(about, action));
            });
            Assert.Contains("android.intent.action.SEND type message/rfc822 android.intent.extra.EMAIL=support@storybook-studio.example", output);
            Assert.Contains("android.intent.action.VIEW http://storybook-studio.example/funnyanimals", output);
            Assert.Contains("android.intent.action.VIEW market://details?id=", output);
            Assert.Contains("android.intent.action.VIEW https://itunes.apple.com/", output);
        }

        [Fact]
        public void PurchaseLiftsTheLocksOnlyWhenTheStoreSellsTheUnlock()
        {
            var menu = Open<PageSelectionScene>("Menu");
            // The masks are collected before leaving the menu, so their visibility can be checked
            // after the purchase sends the game back.
            var masks = Background(menu).Children.Where(c => !(c is GameButton)).ToList();
            var unlock = Open<UnlockScene>("Unlock");
            var output = Output(() => TapAndWait(Button(unlock, "Purchase")));
            // Without a store answer, the purchase reports that the unlock is not sold, keeps the
            // ad and stays on Unlock.
            Assert.Contains("does not sell by.lordator.funnyanimals.unlock", output);
            Assert.True(Run(() => StoreManager.IsAdVisible()));
            Assert.Equal("Unlock", Run(() => SceneManager.ActiveScene.SceneName));
            try
            {
                // The store now answers a Buy with success and lists the unlock among the
                // purchases. That should hide the ad, return to Menu and hide every mask.
                BillingService.Store = request => request is Buy
                    ? new Response { Success = true }
                    : new GetPurchasesResponse { Success = true, PurchasedItems = { "by.lordator.funnyanimals.unlock" } };
                TapAndWait(Button(unlock, "Purchase"));
                Assert.False(Run(() => StoreManager.IsAdVisible()));
                Assert.Equal("Menu", Run(() => SceneManager.ActiveScene.SceneName));
                Assert.All(masks, m => Assert.False(m.CanDraw));
            }
            finally
            {
                BillingService.Store = null;
                // Clearing the stored product flag and rechecking the masks puts the locks back
                // for the other tests.
                Run(() => LocalSettings.SetValue("Product_by.lordator.funnyanimals.unlock", false));
                Run(() => menu.CheckMasksVisibility());
            }
        }

        [Fact]
        public void BackKeySkipsThePuzzleAndLeavesFromTheMenu()
        {
            Open<GameScene>("Menu");
            Open<GameScene>("Page01");
            Open<GameScene>("Puzzle");
            Open<GameScene>("Settings");
            // Back from Settings skips Puzzle in the history and returns to Page01. A second Back
            // reaches Menu.
            Xdotool("key Escape");
            Assert.Equal("Page01", Run(() => SceneManager.ActiveScene.SceneName));
            Xdotool("key Escape");
            Assert.Equal("Menu", Run(() => SceneManager.ActiveScene.SceneName));
            // On Menu, Back does not change the scene and only prints what Android would do.
            var output = Output(() => Xdotool("key Escape"));
            Assert.Contains("Android would move the app's task to the background", output);
            Assert.Equal("Menu", Run(() => SceneManager.ActiveScene.SceneName));
        }

        [Fact]
        public void ProgressSurvivesAFreshLoadOfTheSettings()
        {
            Run(() =>
            {
                Settings.SetPageLevel(3, 2);
                // Setting a lower level after a higher one keeps the higher one, which the check
                // after the reload expects to be 2.
                Settings.SetPageLevel(3, 1);
                Settings.SelectedLanguge = "ru";
                // Reloading the stored settings shows that the level and the language survive. The
                // language is kept under the key "CurrentLanguage".
                LocalSettings.InitLocalSettings();
                Assert.Equal(2, Settings.GetPageLevel(3));
                Assert.Equal("ru", LocalSettings.GetValue("CurrentLanguage"));
                Assert.True(Settings.NumOfRuns >= 1);
                // The language is reset to English inside the step because other tests expect
                // English.
                Settings.SelectedLanguge = "en";
            });
        }

        [Fact]
        public void ReviewIsAskedForOnceAfterEnoughRuns()
        {
            var output = Output(() => Run(() =>
            {
                // With 3 runs it is not yet time to ask. Two more run checks make it time, and
                // PromptUser writes the store link and clears the flag, so the user is asked only
                // once.
                Settings.NumOfRuns = 3;
                Assert.False(ReviewBugger.IsTimeForReview());
                ReviewBugger.CheckNumOfRuns();
                ReviewBugger.CheckNumOfRuns();
                Assert.True(ReviewBugger.IsTimeForReview());
                ReviewBugger.PromptUser();
                Assert.False(ReviewBugger.IsTimeForReview());
            }));
            Assert.Contains("market://details", output);
        }
    }
}
