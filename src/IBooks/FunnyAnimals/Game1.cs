/*
 * Runs the picture book's game loop: the constructor fixes landscape full-screen output at 30
 * frames per second, Initialize picks a 4:3 or 16:9 layout and registers the scenes with the Menu
 * scene active, and LoadContent creates the shared SpriteBatch and starts the splash animation.
 * Until sounds, fonts and scenes report loaded, Update advances one loading step per frame in that
 * order while the splash and bee are drawn. After that, Update and Draw hand over to SceneManager.
 * The Back button leaves the app from the menu and otherwise steps back through the scenes.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using Lordator.XNAEngine;
using Lordator.Models;
using Lordator.XNAEngine.Sounds;
using Lordator.XNAEngine.Animations;
using System.Xml.Linq;
using Lordator.IBooks.Scenes;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Lordator.IBooks.FunnyAnimals
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        public static ApplicationResources ResourceProvider = new ApplicationResources();
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// The splash image and bee sprite are only updated and drawn while IsLoaded is false.
        /// </summary>
        GameSprite _loadingScreen = new GameSprite("Textures/splash");
        GameSprite _loadingAnimation = new GameSprite("Page10/Sprites/bee");

        /// <summary>
        /// Suffix passed to SceneLoader.LoadScenes; it stays "169" unless Initialize finds a taller
        /// screen and switches it to "43".
        /// </summary>
        string _aspectRatioMod = "169";
        
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;
            graphics.PreferMultiSampling = true;
            graphics.IsFullScreen = true;
            this.IsMouseVisible = true;
            // Frame rate is 30 fps.
            this.TargetElapsedTime = TimeSpan.FromTicks(333333);
            this.InactiveSleepTime = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// True only when all three providers have finished; Update and Draw use it to choose
        /// between the splash and the scenes, so one unfinished provider keeps the splash on
        /// screen.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return SceneManager.IsLoaded &&
                    SoundsProvider.IsLoaded &&
                    FontsProvider.IsLoaded;
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            _loadingScreen.Initialize();

            // The bee's animation is declared with AutoPlay off, which is why LoadContent starts
            // it explicitly with PlayAnimation once its texture is loaded.
            _loadingAnimation.FrameAnimation = new FrameAnimation(XElement.Parse(@"<Animation
                      Type=""FrameAnimation""
                      FrameInterval=""15""
                      Frames=""2""
                      FramesOrder=""0,1,0""
                      IsLooping=""true""
                      FramesInRow=""2""
                      AutoPlay=""false""
                      PlayOnClick=""true""
                      />"));
            _loadingAnimation.Initialize();
            _loadingAnimation.Translate(600, 500);
            _loadingAnimation.Scale(.5f);

            // The device and content manager are placed in the shared render context before any
            // scene is loaded or initialized below.
            SceneManager.RenderContext.GraphicsDevice = graphics.GraphicsDevice;
            SceneManager.RenderContext.GlobalContentManager = Content;
            SceneManager.TranslationMode = SceneTranslationModes.SlideToLeft;
            
            LocalSettings.InitLocalSettings();
            Settings.ApplySettings();

            // Height over width of the viewport: a 1024x768 screen gives 0.75 and takes the 4:3
            // branch with a 1152x896 view, while 1280x720 gives 0.5625 and keeps the 16:9 branch
            // with a 1280x768 view.
            var aspectRatio = (float)GraphicsDevice.Viewport.Height / GraphicsDevice.Viewport.Width;
            if (aspectRatio > 0.66)
            {
                _aspectRatioMod = "43";
                SceneManager.RenderContext.ViewSize = new Vector2(1152, 896); 
                _loadingAnimation.Translate(550, 500);
                _loadingScreen.Translate(-50, 0);
            }
            else
            {
                SceneManager.RenderContext.ViewSize = new Vector2(1280, 768); 
            }

            // Loads the scene definitions for the chosen layout suffix, so _aspectRatioMod must be
            // final before this call.
            SceneLoader.LoadScenes(_aspectRatioMod);

            // Go to the menu.
            SceneManager.SetActiveScene("Menu", SceneTranslationModes.SlideToLeft);
            SceneManager.Initialize();

            base.Initialize();

            ReviewBugger.CheckNumOfRuns();
            
            // Udpades tile
            IBooks.Helpers.TileUpdater.UpdateTile();

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The same SpriteBatch is shared through the render context, and the splash drawing in
            // Draw calls Begin and End on it through that context.
            SceneManager.RenderContext.SpriteBatch = spriteBatch;

            ((Microsoft.Xna.Framework.AndroidGameWindow)Window).SetResumer(
                    new Microsoft.Xna.Framework.ResumeManager(
                    Services, spriteBatch,
                    "Textures/wait", 1, 10f / 1000f));

            _loadingAnimation.LoadContent(this.Content);
            _loadingScreen.LoadContent(this.Content);
            _loadingAnimation.FrameAnimation.PlayAnimation();

            SoundsProvider.IsMusicEnabled = true;

            Extensions.LoadContent(this.Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            // While loading, each frame runs at most one load step, so the splash animation keeps
            // updating between steps; the else-if chain finishes sounds before fonts and fonts
            // before scenes.
            if (!IsLoaded)
            {
                SceneManager.RenderContext.GameTime = gameTime;

                _loadingAnimation.Update(SceneManager.RenderContext);
                _loadingScreen.Update(SceneManager.RenderContext);

                if (!SoundsProvider.IsLoaded)
                {
                    SoundsProvider.LoadStep(this.Content);
                }
                else if (!FontsProvider.IsLoaded)
                {
                    FontsProvider.LoadStep(this.Content);
                }
                else if (!SceneManager.IsLoaded)
                {
                    SceneManager.LoadStep(this.Content);
                }
                
            }
            else
            {
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    // From the menu the Back button sends the app's task to the background instead
                    // of closing it.
                    if (SceneManager.ActiveScene.SceneName == "Menu")
                    {
                        Activity.MoveTaskToBack(true);
                    }
                    else
                    {
                        // Navigates back repeatedly until the scene it would land on allows
                        // navigation, skipping scenes marked as not navigable; at least one step
                        // is always taken.
                        do
                        {
                            SceneManager.NavigateBack();
                        } while (!SceneManager.NextScene.CanNavigateTo);

                    }
                }
                SceneManager.Update(gameTime);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The blue clear colour forms the background behind both the splash and the scenes.
            this.GraphicsDevice.Clear(Color.FromNonPremultiplied(0, 156, 214, 255));

            if (!IsLoaded)
            {
                SceneManager.RenderContext.GameTime = gameTime;
                // The splash is drawn inside its own Begin/End pair, with the image first so the
                // bee appears on top of it.
                SceneManager.RenderContext.SpriteBatch.Begin();
                _loadingScreen.Draw(SceneManager.RenderContext);
                _loadingAnimation.Draw(SceneManager.RenderContext);

                SceneManager.RenderContext.SpriteBatch.End();
            }
            else
            {
                SceneManager.Draw();
            }

            base.Draw(gameTime);
        }
    }
}
