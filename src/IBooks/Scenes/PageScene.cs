/*
 * Runs one book page through a learning, quiz and puzzle cycle. Initialize binds each scene button
 * by its Action string, wraps every Background child tagged "Interactivity" in an Interactivity,
 * and creates one empty and one full star sprite per wrapper at the same spot. Activated calls
 * Restart to return to Learning mode, then plays the page narration. On every Update, star and
 * button visibility follow the count of activated or answered interactivities, and the page moves
 * to Puzzle mode once all are answered. StartPuzzle and StartColoring render this page into the
 * target scene's render target and set a flag, and Draw2D acts on that flag by switching scenes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Lordator.IBooks.FunnyAnimals.Enums;
using Lordator.IBooks.FunnyAnimals.Helpers;
using Lordator.IBooks.Helpers;
using Lordator.IBooks.Objects;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Gestures;
using Lordator.XNAEngine.Sounds;
using Lordator.XNAEngine.Helpers;
using Lordator.Models;

namespace Lordator.IBooks.Scenes
{
	/// <summary>
	/// Page scene
	/// </summary>
	public class PageScene : BookScene
	{
        /// <summary>
        /// Filled once in Initialize; its count also sets how many star pairs are created.
        /// </summary>
        private List<Interactivity> _interactivities = new List<Interactivity>();
        
        /// <summary>
        /// Set in Initialize only when a button with the matching Action exists; Update uses these
        /// three without null checks whenever stars exist.
        /// </summary>
        private GameButton _fingerButton;
        private GameButton _quizButton;
        private GameButton _puzzleButton;
        /// <summary>
        /// The last quiz target, kept so StartQuiz avoids asking the same one twice in a row.
        /// </summary>
        private Interactivity _quizAnswer;
        /// <summary>
        /// Set by StartPuzzle or StartColoring and cleared in Draw2D when the scene switch is made.
        /// </summary>
        private bool _gotoPuzzle;
        private bool _gotoColoring;
        private List<GameSprite> _emptyStars = new List<GameSprite>();
        private List<GameSprite> _fullStars = new List<GameSprite>();
        /// <summary>
        /// Cleared in Initialize when the viewport width is 1152, which selects the absolute star
        /// layout.
        /// </summary>
        private bool _isWideScreen = true;
        private PageMode _Mode;
        private Random _rand = new Random();
		/// <summary>
		/// Default constructor
		/// </summary>
		public PageScene(string sceneName): base(sceneName)
		{

		}

        /// <summary>
        /// Setting Answering stores page level 1 and setting Puzzle stores level 2 through
        /// Settings.SetPageLevel; other modes are held only in the field, so Restart going back to
        /// Learning leaves the stored level unchanged.
        /// </summary>
        public PageMode BookPageMode
        {
            get { return _Mode; }
            set
            {
                switch (value)
                {
                    case PageMode.Answering:
                        Settings.SetPageLevel(PageNo, 1);
                        break;
                    case PageMode.Puzzle:
                        Settings.SetPageLevel(PageNo, 2);
                        break;
                }
                _Mode = value;
            }
        }

        public Interactivity QuizAnswer { get { return _quizAnswer; } }

	    /// <summary>
	    /// Removes "Page" from the scene name and parses the rest, so "Page03" gives 3; a null,
	    /// empty or unparseable name gives 0.
	    /// </summary>
	    public Int32 PageNo
	    {
	        get
	        {
	            if (string.IsNullOrEmpty(SceneName)) return 0;
	            string _pageNoValue = SceneName.Replace("Page", "");
	            int _pageNo = 0;
                int.TryParse(_pageNoValue, out _pageNo);
	            return _pageNo;
	        }
	    }

        /// <summary>
        /// True only when the first Scene element in SceneData has an IsPaid attribute equal to
        /// "true" in any letter case; a missing element or attribute gives false.
        /// </summary>
        public bool IsPaid
        {
            get
            {
                var _sceneXml = SceneData.Descendants("Scene").FirstOrDefault();
                if (_sceneXml == null) return false;
                var paidAtt = _sceneXml.Attributes("IsPaid").FirstOrDefault();
                if (paidAtt == null) return false;
                return paidAtt.Value.ToLower() == "true";
            }
        }

        public List<Interactivity> Interactivities { get { return _interactivities; }}
        
        private int InteractivitiesCount { get { return _interactivities.Count; } }

		/// <summary>
		/// This method will called then scene is activated
		/// </summary>
		public override void Activated()
		{
		    base.Activated();
            Restart();
			// Restart runs first so the page is back in Learning mode before the narration, then
			// the localized narration sound plays followed by the localized "letsfindSound"
			// prompt.
			var _sceneXml = SceneData.Descendants("Scene").FirstOrDefault();
			var _fileName = _sceneXml.Attribute("Narration").Value;
			SoundsProvider.PlaySounds(new List<string>() { (_fileName + "Sound").Localize(), "letsfindSound".Localize() });
		}

        /// <summary>
        /// Deactivated
        /// </summary>
        public override void Deactivated()
        {
            base.Deactivated();
        }

        /// <summary>
        /// Restart scene
        /// </summary>
        public void Restart()
        {
            // ParentScene is reassigned on every restart, and both progress flags are cleared so
            // stars start empty.
            BookPageMode = PageMode.Learning;
            _gotoPuzzle = false;
            _gotoColoring = false;
            foreach (var interactivity in _interactivities)
            {
                interactivity.ParentScene = this;
                interactivity.WasActivated = false;
                interactivity.WasAnswered = false;
            }
        }

		/// <summary>
		/// Initialize all objects on scene
		/// </summary>
		public override void Initialize()
		{
		    base.Initialize();
            // buttons on scene
            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "Next":
                        // Hides Next on the last page, which is taken to be the one whose number
                        // equals the count of PageScene instances; with five pages, Page05 hides
                        // it.
                        if (PageNo == SceneManager.GameScenes.Count(f => f is PageScene))
                        {
                            button.CanDraw = false;
                            break;
                        }
                        // The name is padded to two digits, so page 3 looks for "Page04"; if no
                        // such scene exists the button gets no click handler.
                        PageScene nextPage =
                            SceneManager.GameScenes.FirstOrDefault(f => f.SceneName == "Page" + (PageNo + 1).ToString("00")) as PageScene;
                        if (nextPage == null) break;
                        // The first child shows only when ads are visible and the next page is
                        // paid; this is decided once here, while the click handler checks again
                        // and calls RemoveAd instead of navigating.
                        button.Children[0].CanDraw = StoreManager.IsAdVisible() && nextPage.IsPaid;
                        button.OnClick += () =>
                        {
                            if (StoreManager.IsAdVisible() && nextPage.IsPaid)
                            {
                                StoreManager.RemoveAd();
                            }
                            else SceneManager.SetActiveScene(nextPage.SceneName, SceneTranslationModes.SlideToLeft);
                        };
                        break;
                    case "Prev":
                        // Page 1 has no previous page, so its Prev button is hidden.
                        if (PageNo == 1)
                        {
                            button.CanDraw = false;
                            break;
                        }
                        button.OnClick += () => SceneManager.SetActiveScene("Page" + (PageNo - 1).ToString("00"), SceneTranslationModes.SlideToRight);
                        break;
                    case "ShowAll":
                        // Plays every interactivity so the reader can see them all; Update hides
                        // this button once all have been activated.
                        _fingerButton = button;
                        button.OnClick += () =>
                        {
                            foreach (var interactivity in _interactivities)
                            {
                                interactivity.Play();
                            }
                        };
                        break;
                    case "Quiz":
                        // Quiz and Puzzle start hidden; Update shows them as the page mode and
                        // progress change.
                        _quizButton = button;
                        button.CanDraw = false;
                        button.OnClick += StartQuiz;
                        break;
                    case "Puzzle":
                        _puzzleButton = button;
                        button.CanDraw = false;
                        button.OnClick += StartPuzzle;
                        break;
                    // Always bound, but StartColoring does nothing outside Puzzle mode.
                    case "Coloring":
                        button.OnClick += StartColoring;
                        break;
                    case "Menu":
                        button.OnClick += () => SceneManager.SetActiveScene("Menu", SceneTranslationModes.SlideToRight);
                        break;
                    case "Settings":
                        button.OnClick += () => SceneManager.SetActiveScene("Settings", SceneTranslationModes.SlideToBottom);
                        break;
                }
            }
            // other objects on background
            _background = SceneObjects2D.FirstOrDefault(f => f.Tag == "Background") as GameSprite;
            // Each tagged child is cast with "as", so any child that is not a GameSpriteTouchable
            // is passed to Interactivity as null.
            var touchables = _background.Children.Where(f => f.Tag == "Interactivity").ToList();
            foreach (var tuc in touchables)
            {
                var _inter = new Interactivity(tuc as GameSpriteTouchable);
                _interactivities.Add(_inter);
            }
            if(SceneManager.RenderContext.ViewSize.X == 1152) _isWideScreen = false;
                
            // Wide layout anchors stars to the right edge at x = 220 - i*70, so i = 0, 1, 2 give
            // 220, 150, 80 at y 20; the other layout stacks them at x 1065 and y = 150 + i*200,
            // giving 150, 350, 550.
            for(var i = 0; i < InteractivitiesCount; i++)
            {
                var _empty = new GameSprite("Textures/StarEmpty");
                if (_isWideScreen)
                {
                    _empty.RelatedPosition = RelatedPositions.Right;
                    _empty.InitialPosition = new Vector2(220 - i * 70, 20);
                }
                else _empty.Translate(1065, 150 + i * 200);
                _emptyStars.Add(_empty);
                AddSceneObject(_empty);
                var _full = new GameSprite("Textures/StarFull");
                if (_isWideScreen)
                {
                    _full.RelatedPosition = RelatedPositions.Right;
                    _full.InitialPosition = new Vector2(220 - i * 70, 20);
                }
                else _full.Translate(1065, 150 + i * 200);
                _fullStars.Add(_full);
                AddSceneObject(_full);
            }
		}

        public void StartQuiz()
        {
            if (BookPageMode == PageMode.Learning)
            {
                // On the first quiz from Learning mode, every star is reset to empty before
                // Answering mode stores level 1.
                for (var i = 0; i < _emptyStars.Count; i++)
                {
                    _emptyStars[i].CanDraw = true;
                    _fullStars[i].CanDraw = false;
                }
                BookPageMode = PageMode.Answering;
            }

            if(BookPageMode == PageMode.Answering)
            {
                Interactivity _quizAnswerNew;
                do
                {
                    // Picks a random unanswered interactivity and draws again while it equals the
                    // previous target and more than one is unanswered; with a single one left it
                    // is accepted even if repeated. At least one unanswered entry is needed here.
                    _quizAnswerNew = _interactivities.Where(f => !f.WasAnswered).ToList()[_rand.Next(_interactivities.Where(f => !f.WasAnswered).Count())];
                } while (_quizAnswer == _quizAnswerNew && _interactivities.Count(f => !f.WasAnswered) > 1);
                _quizAnswer = _quizAnswerNew;
                if (_quizAnswer.HasSound)
                {
                    // Next(10) returns 0 to 9, so an interactivity with a sound gets a name
                    // question or a sound question with equal chance.
                    if (_rand.Next(10) < 5)
                    {
                        BookPageMode = PageMode.QuizName;
                    }
                    else BookPageMode = PageMode.QuizSound;
                }
                else BookPageMode = PageMode.QuizName;
            }
            

            // A name question plays "whereSound" then the target's localized name sound; a sound
            // question plays "whoSound" then the target's Name as the sound key, without
            // localizing it. If the mode was already QuizName or QuizSound on entry, both earlier
            // blocks are skipped and the current prompt is replayed.
            if (BookPageMode == PageMode.QuizName)
            {
                SoundsProvider.PlaySounds(new List<string>() { "whereSound".Localize(), (_quizAnswer.Name + "Sound").Localize() });
            }
            else SoundsProvider.PlaySounds(new List<string>() { "whoSound".Localize(), _quizAnswer.Name });
        }

        public void StartPuzzle()
        {
            if (BookPageMode == PageMode.Puzzle)
            {
                // Only acts in Puzzle mode; the page is drawn into the puzzle scene's render
                // target, and the scene switch waits for the next Draw2D.
                var _puzzleScene = SceneManager.GameScenes.FirstOrDefault(f => f is PuzzleScene) as PuzzleScene;
                if (_puzzleScene == null) return;
                SceneManager.RenderSceneToTexture(_puzzleScene.RenderTarget);
                _gotoPuzzle = true;
            }
        }

        public void StartColoring()
        {
            if (BookPageMode == PageMode.Puzzle)
            {
                // Same as StartPuzzle, but for the coloring scene, and it sets the coloring flag.
                var _coloringScene = SceneManager.GameScenes.FirstOrDefault(f => f is ColoringScene) as ColoringScene;
                if (_coloringScene == null) return;
                SceneManager.RenderSceneToTexture(_coloringScene.RenderTarget);
                _gotoColoring = true;
            }
        }

		/// <summary>
		/// Load content for scene
		/// </summary>
		/// <param name="contentManager"></param>
		public override void LoadContent(ContentManager contentManager)
		{
		    base.LoadContent(contentManager);
		}

        public override void PreLoad()
        {
            base.PreLoad();
            foreach (var interactivity in Interactivities)
            {
                // Every interactivity loads through the global content manager, not a
                // scene-specific one.
                interactivity.LoadContent(SceneManager.RenderContext.GlobalContentManager);
            }
        }

	    /// <summary>
		/// Update all objects on scene
		/// </summary>
        public override void Update(RenderContext renderContext)
		{
            // With no interactivities there are no stars, and the buttons keep the visibility set
            // in Initialize.
            if (_emptyStars.Count > 0)
            {
                switch (BookPageMode)
                {
                    case PageMode.Learning:
                        // Stars fill by count, not by which object was touched: with 4 objects and
                        // 2 activated, stars 0 and 1 are full and 2 and 3 are empty. Once all are
                        // activated, Quiz replaces ShowAll.
                        var _activated = _interactivities.Count(f => f.WasActivated);
                        for (int i = 0; i < InteractivitiesCount; i++)
                        {
                            if (i < _activated)
                            {
                                _emptyStars[i].CanDraw = false;
                                _fullStars[i].CanDraw = true;
                            }
                            else
                            {
                                _emptyStars[i].CanDraw = true;
                                _fullStars[i].CanDraw = false;
                            }
                        }
                        if (_activated < _emptyStars.Count)
                        {
                            _quizButton.CanDraw = false;
                            _fingerButton.CanDraw = true;
                            _puzzleButton.CanDraw = false;
                        }
                        else
                        {
                            _quizButton.CanDraw = true;
                            _fingerButton.CanDraw = false;
                            _puzzleButton.CanDraw = false;
                        }
                        break;
                    case PageMode.Answering:
                        // The same count rule applies to answered objects; when all are answered,
                        // only Puzzle shows and the mode changes to Puzzle, which stores level 2.
                        int _answered = _interactivities.Count(f => f.WasAnswered);
                        for (int i = 0; i < InteractivitiesCount; i++)
                        {
                            if (i < _answered)
                            {
                                _emptyStars[i].CanDraw = false;
                                _fullStars[i].CanDraw = true;
                            }
                            else
                            {
                                _emptyStars[i].CanDraw = true;
                                _fullStars[i].CanDraw = false;
                            }
                        }
                        if (_answered < _emptyStars.Count)
                        {
                            _fingerButton.CanDraw = false;
                            _puzzleButton.CanDraw = false;
                            _quizButton.CanDraw = true;
                        }
                        else
                        {
                            _quizButton.CanDraw = false;
                            _fingerButton.CanDraw = false;
                            _puzzleButton.CanDraw = true;
                            BookPageMode = PageMode.Puzzle;
                        }
                        break;
                    case PageMode.Puzzle:
                        // QuizName and QuizSound have no case here, so stars and buttons keep
                        // their last state while a question is open.
                        _quizButton.CanDraw = false;
                        _fingerButton.CanDraw = false;
                        _puzzleButton.CanDraw = true;
                        break;
                }
            }

				// Base objects are updated after the star and button visibility is set for this
				// frame.
				base.Update(renderContext);
		}

		/// <summary>
		/// Draw all object on scene
		/// </summary>
		/// <param name="renderContext"></param>
		/// <param name="drawInFrontOf3D"></param>
		public override void Draw2D(RenderContext renderContext, bool drawInFrontOf3D)
		{
            base.Draw2D(renderContext, drawInFrontOf3D);
            // Interactivities are drawn after the base scene, so they appear above the background
            // and buttons.
            foreach (var interactivity in Interactivities)
            {
                interactivity.Draw(renderContext);
            }
		    // Only one switch is made per draw, and the puzzle flag is checked before the coloring
		    // flag.
		    if (_gotoPuzzle)
		    {
                _gotoPuzzle = false;
                SceneManager.SetActiveScene("Puzzle", SceneTranslationModes.None);
		    }
            else if (_gotoColoring)
            {
                _gotoColoring = false;
                SceneManager.SetActiveScene("Coloring", SceneTranslationModes.None);
            }
		}
	}
}
