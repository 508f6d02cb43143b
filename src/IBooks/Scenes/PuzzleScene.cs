/*
 * Runs a twelve-piece picture puzzle cut from the texture held in RenderTarget. Initialize creates
 * the pieces in a 4 x 3 grid of 256-pixel cells. Activated lays that texture under a dimmed guide
 * sprite and resets every piece to its solved place, and a click on a piece while IsReady calls
 * StartGame. StartGame sends two random pieces to waiting positions and moves the rest out,
 * queueing their IDs in PuzzleIDs. Each Placed event either hands the freed waiting position to a
 * queued piece or, once all twelve are in place, saves three stars for the previous page and
 * re-arms the puzzle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Lordator.IBooks.Objects;
using Lordator.Models;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Sounds;

namespace Lordator.IBooks.Scenes
{
    public class PuzzleScene : BookScene
    {
        private readonly Random _random = new Random();
        /// <summary>
        /// IDs of pieces moved out and not yet brought back; pp_Placed draws from it to refill a
        /// waiting position.
        /// </summary>
        public List<int> PuzzleIDs = new List<int>();
        /// <summary>
        /// Pieces are added in the same order their IDs are assigned, so _puzzles[id] is the piece
        /// with that ID.
        /// </summary>
        private readonly List<PuzzlePiece> _puzzles = new List<PuzzlePiece>();
        private Texture2D _puzzleScene;
        private GameSprite _puzzleSprite;
        /// <summary>
        /// Waiting positions not yet handed out; moveToWaitPos consumes them from the front.
        /// </summary>
        private List<Vector2> _freeWP;
        private List<Vector2> _occupiedWP;
        private List<PuzzlePiece> _ppToMove;
        /// <summary>
        /// Index into _ppToMove of the next piece to receive a waiting position.
        /// </summary>
        private int wpi;
        public RenderTarget2D RenderTarget { get; set; }
        public bool IsReady { get; set; }

        public PuzzleScene(string sceneName) : base(sceneName)
        {
        }

        public override void Initialize()
        {
            int id = 0;
            // Offsets go column by column: i = 1, j = 2 gives ID 5 at (256, 512); the twelve cells
            // cover 1024 x 768.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    var puzzle = new PuzzlePiece(null);
                    puzzle.Offset = new Vector2(i*256, j*256);
                    puzzle.ID = id;
                    // Z runs 100 to 111 in ID order, which Update uses when it sorts scene
                    // objects.
                    puzzle.Z = id + 100;
                    AddSceneObject(puzzle);
                    _puzzles.Add(puzzle);
                    id++;
                }
            }
            base.Initialize();
            // set buttons actions
            foreach (var gameButton in Buttons)
            {
                switch (gameButton.Action)
                {
                    case ("Back"):
                        gameButton.OnClick += () => SceneManager.NavigateBack();
                        break;
                    case ("Menu"):
                        gameButton.OnClick += () => SceneManager.SetActiveScene("Menu",
                                                                                SceneTranslationModes.SlideToRight);
                        break;
                }
            }
        }

        public override void Activated()
        {
            _puzzleScene = RenderTarget;
            // Handlers are attached only on the first activation; subscribing again on later
            // visits would fire each handler several times per event.
            var firstTime = _puzzleSprite == null;
            if (_puzzleSprite == null)
            {
                _puzzleSprite = new GameSprite(_puzzleScene);
                AddSceneObject(_puzzleSprite);
            }
            else
            {
                _puzzleSprite.SetTexure(_puzzleScene);
            }
            // With DeviceScale (2, 2) the source rectangle is 2048 x 1536 and the scale below is
            // 0.5, so the picture still fills 1024 x 768 scene units.
            _puzzleSprite.DrawRect =
                new Rectangle(0, 0,
                              (int) (1024*SceneManager.RenderContext.DeviceScale.X),
                              (int) (768*SceneManager.RenderContext.DeviceScale.Y));
            var scale = new Vector2(1/SceneManager.RenderContext.DeviceScale.X,
                                    1/SceneManager.RenderContext.DeviceScale.Y);
            _puzzleSprite.Scale(scale);
            // Grey at alpha 100 makes the full picture a faint guide behind the pieces.
            _puzzleSprite.Color = Color.FromNonPremultiplied(155, 155, 155, 100);
            setReady();
            foreach (var pp in _puzzles)
            {
                pp.SetTexure(_puzzleScene);
                pp.Scale(scale);
                // Every piece returns to its solved cell in InPlace mode, so each visit starts
                // with a completed picture.
                pp.Translate(pp.Offset);
                pp.Mode = PuzzlePieceModes.InPlace;
                if (firstTime) pp.OnEnter += () =>
                    {
                        // Entering an in-game piece deactivates all others, so only the piece last
                        // entered reacts to clicks and leaves.
                        if (pp.Mode == PuzzlePieceModes.InGame)
                        {
                            foreach (var puzzlePiece in _puzzles)
                                puzzlePiece.IsActive = false;
                            pp.IsActive = true;
                        }
                    };
                if (firstTime) pp.OnClick += () =>
                    {
                        // A click while moving is ignored; a click on a piece outside InGame
                        // starts a round only when IsReady, which StartGame clears so repeated
                        // clicks do not restart it.
                        if (pp.Mode == PuzzlePieceModes.InMove)
                        {
                            return;
                        }
                        else if (pp.Mode != PuzzlePieceModes.InGame)
                        {
                            if (IsReady)
                                StartGame();
                        }
                        else if (pp.Mode == PuzzlePieceModes.InGame && pp.IsActive)
                        {
                            pp.CheckPosition();
                        }
                    };
                // Leaving an active in-game piece checks its position the same way a click does.
                if (firstTime) pp.OnLeave += () =>
                    {
                        if (pp.Mode == PuzzlePieceModes.InGame && pp.IsActive)
                        {
                            pp.CheckPosition();
                        }
                    };
                if (firstTime) pp.Placed += pp_Placed;
                if (firstTime) pp.Wrong += pp_Wrong;

            }
            SoundsProvider.PlaySound("startgameSound".Localize());
        }

        /// <summary>
        /// Epic method to start puzzles! Get comfortable and prepare a cup of tea
        /// </summary>
        public void StartGame()
        {
            // Cleared first so clicks during the round cannot start another one; setReady restores
            // it only on completion or activation.
            IsReady = false;
            PuzzleIDs = new List<int>();
            // calculate free waiting positions
            if (SceneManager.RenderContext.ViewSize.X == 1152.0f)
                _freeWP = new List<Vector2>
                              {
                                  new Vector2(1020, 140),
                                  new Vector2(1020, 400)
                              };
            else
                _freeWP = new List<Vector2>
                              {
                                  new Vector2(1050, 40),
                                  new Vector2(1050, 300)
                              };

            _occupiedWP = new List<Vector2>();
            _ppToMove = new List<PuzzlePiece>();
            int i = 0;
            wpi = 0;
            // set number of puzzles to place in waiting positions
            int pCount = _freeWP.Count;
            
            
            foreach (var puzzlePiece in _puzzles)
            {
                // show frame on all puzzle pieces
                puzzlePiece.ShowFrame();
                // Selection sampling: with 12 - i pieces left and pCount still needed, this piece
                // is picked with probability pCount / (12 - i). When the pieces left equal pCount,
                // r is always below pCount, so exactly two pieces are picked, each equally likely.
                var r = _random.Next(_puzzles.Count - i);
                puzzlePiece.Mode = PuzzlePieceModes.None;
                // only some will go to waiting position. other will be hided
                if (r < pCount)
                {
                    _ppToMove.Add(puzzlePiece);
                    moveToWaitPos();
                    pCount--;
                }
                else
                {
                    puzzlePiece.MoveOut();
                    PuzzleIDs.Add(puzzlePiece.ID);
                }
                i++;
            }
        }

        /// <summary>
        /// Give next free position to the current puzzle
        /// </summary>
        private void moveToWaitPos()
        {
            // _ppToMove[wpi] is the piece just added, since wpi counts the assignments made so
            // far.
            _ppToMove[wpi].WaitPosition = _freeWP[0];
            _occupiedWP.Add(_freeWP[0]);
            _freeWP.RemoveAt(0);
            wpi++;
        }

        private void pp_Wrong(object sender, EventArgs e)
        {
            var pp = (sender as PuzzlePiece);
            // A wrongly dropped piece goes back to InGame so it can be moved again.
            pp.Mode = PuzzlePieceModes.InGame;
        }

        /// <summary>
        /// Place next puzzle in the very end instead of compliting part
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pp_Placed(object sender, object e)
        {
            var pp = (sender as PuzzlePiece);
            // A second Placed event for a piece already in place is ignored, so it cannot be
            // counted twice.
            if (pp.Mode == PuzzlePieceModes.InPlace) // just in case of multitouch
                return;

            pp.Mode = PuzzlePieceModes.InPlace;
            var l = _puzzles.Count(p => p.Mode == PuzzlePieceModes.InPlace);
            // All twelve pieces in place completes the puzzle; IsReady is set again so the next
            // click on a piece starts a new round.
            if (l == 12) // done!
            {
                foreach (var puzzlePiece in _puzzles)
                {
                    puzzlePiece.HideFrame();
                }
                setReady();
                SoundsProvider.PlaySounds(new List<string>
                                              {
                                                  "doneSound".Localize(), 
                                                  "startgameSound".Localize()
                                              });
                // The previous scene must be a PageScene; any other scene there throws
                // InvalidCastException.
                Settings.SetPageLevel(((PageScene)SceneManager.PreviousScene).PageNo,
                                                         3);
                if (ReviewBugger.IsTimeForReview())
                {
                    ReviewBugger.PromptUser();
                }
            }
            else if (PuzzleIDs.Count > 0)
            {
                // next round: just move random disabled picture to the place newly completed part
                var id = _random.Next(PuzzleIDs.Count);
                // A random queued ID is taken, and that piece receives the waiting position of the
                // piece just placed and leaves the queue.
                var puzzle = _puzzles[PuzzleIDs[id]];
                puzzle.WaitPosition = pp.WaitPosition;
                if (PuzzleIDs.Contains(puzzle.ID))
                    PuzzleIDs.Remove(puzzle.ID);
            }
        }

        private void setReady()
        {
            IsReady = true;
        }

        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager contentManager)
        {
            base.LoadContent(contentManager);
            var pp = SceneManager.RenderContext.GraphicsDevice.PresentationParameters;
            // Sized to the back buffer, while Activated reads a 1024 x 768 area scaled by
            // DeviceScale from it.
            RenderTarget = new RenderTarget2D(SceneManager.RenderContext.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight);
        }

        public override void Update(RenderContext renderContext)
        {
            // Re-sorting every frame keeps scene objects in ascending Z order.
            SceneObjects2D = SceneObjects2D.OrderBy(f => f.Z).ToList();
            base.Update(renderContext);
        }
    }
}
