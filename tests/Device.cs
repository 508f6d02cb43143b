/*
 * The one game of the test run: a thread does Android's part (Activity1's OnCreate, which runs
 * Game1), and every step that touches the game runs on that thread, between two frames.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AnimalsBookAndroid;
using Android.Views;
using Lordator.IBooks.FunnyAnimals;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Scenes;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Device
    {
        private static readonly ConcurrentQueue<Action> _steps = new ConcurrentQueue<Action>();
        private static readonly Lazy<Game1> _game = new Lazy<Game1>(Start);

        public static Game1 RunningGame { get { return _game.Value; } }

        /// <summary>
        /// The scene that the start reached.
        /// </summary>
        public static string StartScene { get; private set; }

        /// <summary>
        /// The activity as Android starts it; it hands the running game its step runner.
        /// </summary>
        private class TestActivity : Activity1
        {
            public Game1 Started;

            public override void SetContentView(View view)
            {
                base.SetContentView(view);
                Started = (Game1)typeof(Activity1).GetField("_g", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
                Started.Components.Add(new StepRunner(Started));
            }
        }

        private class StepRunner : GameComponent
        {
            public StepRunner(Microsoft.Xna.Framework.Game game) : base(game) { }

            public override void Update(GameTime gameTime)
            {
                Action step;
                if (_steps.TryDequeue(out step)) step();
            }
        }

        private static Game1 Start()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            var activity = new TestActivity();
            new Thread(() => activity.Create(null)) { IsBackground = true }.Start();
            var clock = Stopwatch.StartNew();
            while (activity.Started == null || SceneManager.ActiveScene == null)
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(60), "the game did not start");
                Thread.Sleep(50);
            }
            StartScene = SceneManager.ActiveScene.SceneName;
            return activity.Started;
        }

        /// <summary>
        /// Runs the step on the game's thread, before the next frame is drawn.
        /// </summary>
        public static T Run<T>(Func<T> step)
        {
            var _ = RunningGame;
            var done = new ManualResetEventSlim();
            T result = default(T);
            Exception error = null;
            _steps.Enqueue(() =>
            {
                try { result = step(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "the game did not run the step");
            if (error != null) throw new Exception("step failed", error);
            return result;
        }

        public static void Run(Action step)
        {
            Run(() => { step(); return 0; });
        }

        /// <summary>
        /// Lets the game run the given number of frames.
        /// </summary>
        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++) Run(() => { });
        }

        /// <summary>
        /// Goes to the scene and waits until it is active.
        /// </summary>
        public static T Open<T>(string name) where T : GameScene
        {
            if (Run(() => SceneManager.ActiveScene.SceneName) == name)
                Open<GameScene>(name == "Menu" ? "About" : "Menu");
            Run(() => SceneManager.SetActiveScene(name, SceneTranslationModes.None));
            Frames(2);
            return (T)Run(() => SceneManager.ActiveScene);
        }

        /// <summary>
        /// A finger pressed on the view points one after another and lifted, in one step.
        /// </summary>
        public static void Touch(params Vector2[] points)
        {
            Run(() =>
            {
                var context = SceneManager.RenderContext;
                foreach (var point in points)
                {
                    context.TouchPositions.Clear();
                    context.TouchPositions.Add(point);
                    SceneManager.ActiveScene.Update(context);
                }
                context.TouchPositions.Clear();
                SceneManager.ActiveScene.Update(context);
            });
        }

        public static void Tap(GameSprite sprite)
        {
            Touch(Run(() => sprite.WorldPosition + new Vector2(8)));
        }

        /// <summary>
        /// A user's own input on the device's screen: xdotool moves the X server's mouse.
        /// </summary>
        public static void Xdotool(string arguments)
        {
            using (var process = Process.Start("xdotool", arguments)) process.WaitForExit();
            Frames(3);
        }
    }
}
