/*
 * Holds the scenes, loads them one step a frame, switches between them with a slide and keeps a
 * history for NavigateBack. Scenes are drawn in view units scaled to the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Lordator.XNAEngine.Scenes;
using Lordator.XNAEngine.Sounds;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// Every member is static, so there is one set of scenes per program. A switch asked for
    /// through SetActiveScene or NavigateBack only takes effect in the next Update.
    /// </summary>
    public static class SceneManager
    {
        #region Fields and properties
        /// <summary>
        /// Length of a slide. Each Update adds the elapsed seconds divided by this to _translation:
        /// at 60 updates a second that is about 0.042 per frame, so a slide lasts 24 frames.
        /// </summary>
        private const float TranslationSeconds = 0.4f;
        /// <summary>
        /// Holds scenes left through SetActiveScene. NavigateBack pops from here but pushes
        /// nothing, so going back does not record the scene it leaves.
        /// </summary>
        private static readonly Stack<GameScene> _history = new Stack<GameScene>();
        private static SceneTranslationModes _nextMode;
        private static SceneTranslationModes _currentMode;
        /// <summary>
        /// Runs from 0 at a switch to 1 at its end; it starts at 1, so nothing slides before the
        /// first switch.
        /// </summary>
        private static float _translation = 1;

        public static RenderContext RenderContext { get; } = new RenderContext();
        public static SceneTranslationModes TranslationMode { get; set; }
        public static List<GameScene> GameScenes { get; } = new List<GameScene>();
        public static GameScene ActiveScene { get; private set; }

        /// <summary>
        /// The scene being gone to; it becomes active in the next Update.
        /// </summary>
        public static GameScene NextScene { get; private set; }

        /// <summary>
        /// The scene just left.
        /// </summary>
        public static GameScene PreviousScene { get; private set; }

        public static bool IsLoaded
        {
            get { return GameScenes.All(s => s.IsLoaded); }
        }
        #endregion

        #region Public methods
        public static void AddGameScene(GameScene scene)
        {
            GameScenes.Add(scene);
        }

        public static void SetActiveScene(string sceneName, SceneTranslationModes mode)
        {
            var scene = GameScenes.First(s => s.SceneName == sceneName);
            // A switch that is asked for but not yet applied counts as current, so two calls in
            // one frame record the first target instead of the scene still shown.
            var current = NextScene ?? ActiveScene;
            if (current != null)
                _history.Push(current);
            NextScene = scene;
            _nextMode = mode;
        }

        public static void NavigateBack()
        {
            if (_history.Count == 0) return;
            NextScene = _history.Pop();
            // Back slides with the shared TranslationMode, not with the mode the forward switch
            // used.
            _nextMode = TranslationMode;
        }

        public static void Initialize()
        {
            foreach (var scene in GameScenes)
                scene.Initialize();
        }

        public static void LoadStep(ContentManager contentManager)
        {
            // Loads one scene per call. LoadContent sets IsLoaded, so the next call picks the next
            // unloaded scene; once all are loaded the call returns at once.
            var scene = GameScenes.FirstOrDefault(s => !s.IsLoaded);
            if (scene == null) return;
            scene.LoadContent(contentManager);
            scene.PreLoad();
        }

        public static void Update(GameTime gameTime)
        {
            RenderContext.GameTime = gameTime;
            ReadTouches();
            // NextScene is not cleared after a switch, so this comparison keeps the switch from
            // running again every frame.
            if (NextScene != null && NextScene != ActiveScene)
            {
                PreviousScene = ActiveScene;
                PreviousScene?.Deactivated();
                ActiveScene = NextScene;
                // The very first scene appears without a slide, whatever mode was asked for.
                _currentMode = PreviousScene == null ? SceneTranslationModes.None : _nextMode;
                _translation = 0;
                ActiveScene.Activated();
            }
            _translation = Math.Min(1, _translation + (float)gameTime.ElapsedGameTime.TotalSeconds / TranslationSeconds);
            SoundsProvider.Update();
            ActiveScene?.Update(RenderContext);
        }

        public static void Draw()
        {
            if (ActiveScene == null) return;
            // For SlideToLeft with a view 800 wide, direction is (800, 0). At 0.25 the old scene
            // is drawn at x -200 and the new one at 600; at 1 the new one sits at 0 and the old
            // one is dropped. With None, both are drawn at 0 until the slide time ends.
            var direction = Direction(_currentMode);
            if (_translation < 1 && PreviousScene != null)
                DrawScene(PreviousScene, -direction * _translation);
            DrawScene(ActiveScene, direction * (1 - _translation));
        }

        /// <summary>
        /// Draws the active scene into the target, at the screen's scale.
        /// </summary>
        public static void RenderSceneToTexture(RenderTarget2D target)
        {
            var device = RenderContext.GraphicsDevice;
            device.SetRenderTarget(target);
            // Cleared to a fixed opaque color first, so nothing the target held before shows
            // through the scene's transparent parts.
            device.Clear(Color.FromNonPremultiplied(0, 156, 214, 255));
            DrawScene(ActiveScene, Vector2.Zero);
            device.SetRenderTarget(null);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Gives where the incoming scene starts, one view width or height away in view units; the
        /// outgoing scene moves the opposite way.
        /// </summary>
        private static Vector2 Direction(SceneTranslationModes mode)
        {
            switch (mode)
            {
                case SceneTranslationModes.SlideToLeft:
                    return new Vector2(RenderContext.ViewSize.X, 0);
                case SceneTranslationModes.SlideToRight:
                    return new Vector2(-RenderContext.ViewSize.X, 0);
                case SceneTranslationModes.SlideToTop:
                    return new Vector2(0, RenderContext.ViewSize.Y);
                case SceneTranslationModes.SlideToBottom:
                    return new Vector2(0, -RenderContext.ViewSize.Y);
                default:
                    return Vector2.Zero;
            }
        }

        private static void DrawScene(GameScene scene, Vector2 offset)
        {
            var scale = RenderContext.DeviceScale;
            // The translation comes before the scale, so the offset is in view units: an offset of
            // 100 at scale 2 moves the scene 200 pixels.
            var transform = Matrix.CreateTranslation(offset.X, offset.Y, 0) * Matrix.CreateScale(scale.X, scale.Y, 1);
            RenderContext.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, transform);
            scene.Draw2D(RenderContext, true);
            RenderContext.SpriteBatch.End();
        }

        /// <summary>
        /// This frame's touches in view units.
        /// </summary>
        private static void ReadTouches()
        {
            var scale = RenderContext.DeviceScale;
            RenderContext.TouchPositions.Clear();
            foreach (var touch in TouchPanel.GetState())
            {
                // Released touches are left out, so only fingers still down are kept. With a back
                // buffer 1600 wide and a view 800 wide, a touch at x 1000 gives 500.
                if (touch.State == TouchLocationState.Pressed || touch.State == TouchLocationState.Moved)
                    RenderContext.TouchPositions.Add(touch.Position / scale);
            }
        }
        #endregion
    }
}
