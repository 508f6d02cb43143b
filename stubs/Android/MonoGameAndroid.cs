/*
 * Stand-in for MonoGame's Android-only members: AndroidGameActivity, AndroidGameWindow with its
 * resumer, and Game's static Activity (imported into the project that compiles the game with a
 * static using). The activity also gives the desktop an Android Back key: Escape presses the Back
 * button of a virtual SDL game controller for one update, which MonoGame reads as GamePad Back.
 * A held left mouse button is the finger: SDL's mouse events reach TouchPanel as one touch.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Android.App;
using Android.OS;
using Android.Views;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Microsoft.Xna.Framework
{
    public static class AndroidGame
    {
        /// <summary>
        /// Game's static Activity: the activity that runs the game.
        /// </summary>
        public static AndroidGameActivity Activity { get; internal set; }
    }

    public class AndroidGameActivity : Activity
    {
        private const string Sdl = "libSDL2-2.0.so.0";
        private const int JoystickTypeGameController = 1;
        private const uint KeyDownEvent = 0x300;
        private const int EscapeKey = 27;
        private const int BackButton = 4;
        private const uint MouseMotionEvent = 0x400;
        private const uint MouseButtonDownEvent = 0x401;
        private const uint MouseButtonUpEvent = 0x402;
        private const int LeftButton = 1;

        private delegate int EventFilter(IntPtr userdata, IntPtr sdlEvent);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(Sdl)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(Sdl)]
        private static extern void SDL_JoystickUpdate();

        [DllImport(Sdl)]
        private static extern void SDL_AddEventWatch(EventFilter filter, IntPtr userdata);

        private static EventFilter _inputWatch;
        private static IntPtr _backJoystick;
        private static bool _isBackPressed;
        private static Action<int, TouchLocationState, Vector2> _addTouch;

        /// <summary>
        /// Runs after the game's own update: a pressed Back is released, so that the game sees it
        /// in one update, as Android's Back key.
        /// </summary>
        private class BackKeyRelease : GameComponent
        {
            public BackKeyRelease(Game game) : base(game)
            {
            }

            public override void Update(GameTime gameTime)
            {
                if (!_isBackPressed) return;
                _isBackPressed = false;
                SDL_JoystickSetVirtualButton(_backJoystick, BackButton, 0);
                SDL_JoystickUpdate();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            AndroidGame.Activity = this;
            base.OnCreate(bundle);
        }

        /// <summary>
        /// Showing the game's view: the game and SDL exist now. As on Android, the game gets the
        /// whole screen from the start, and the Back key and the finger are attached.
        /// </summary>
        public override void SetContentView(View view)
        {
            base.SetContentView(view);
            var game = (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
            var screen = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            graphics.PreferredBackBufferWidth = screen.Width;
            graphics.PreferredBackBufferHeight = screen.Height;
            if (_inputWatch != null) return;
            var device = SDL_JoystickAttachVirtual(JoystickTypeGameController, 6, 15, 0);
            _backJoystick = SDL_JoystickOpen(device);
            _addTouch = (Action<int, TouchLocationState, Vector2>)typeof(TouchPanel)
                .GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) })
                .CreateDelegate(typeof(Action<int, TouchLocationState, Vector2>));
            _inputWatch = WatchInput;
            SDL_AddEventWatch(_inputWatch, IntPtr.Zero);
            game.Components.Add(new BackKeyRelease(game));
        }

        private static int WatchInput(IntPtr userdata, IntPtr sdlEvent)
        {
            if ((uint)Marshal.ReadInt32(sdlEvent) == KeyDownEvent && Marshal.ReadByte(sdlEvent, 13) == 0 &&
                Marshal.ReadInt32(sdlEvent, 20) == EscapeKey)
            {
                SDL_JoystickSetVirtualButton(_backJoystick, BackButton, 1);
                _isBackPressed = true;
            }
            WatchFinger(sdlEvent);
            return 1;
        }

        /// <summary>
        /// The left mouse button pressed, moved while held and released: the finger's touch.
        /// </summary>
        private static void WatchFinger(IntPtr sdlEvent)
        {
            var type = (uint)Marshal.ReadInt32(sdlEvent);
            var position = new Vector2(Marshal.ReadInt32(sdlEvent, 20), Marshal.ReadInt32(sdlEvent, 24));
            if (type == MouseButtonDownEvent && Marshal.ReadByte(sdlEvent, 16) == LeftButton)
                _addTouch(LeftButton, TouchLocationState.Pressed, position);
            else if (type == MouseMotionEvent && (Marshal.ReadInt32(sdlEvent, 16) & LeftButton) != 0)
                _addTouch(LeftButton, TouchLocationState.Moved, position);
            else if (type == MouseButtonUpEvent && Marshal.ReadByte(sdlEvent, 16) == LeftButton)
                _addTouch(LeftButton, TouchLocationState.Released, position);
        }
    }

    /// <summary>
    /// Shows a wait picture while Android gives the game back its lost graphics; the desktop
    /// never loses them, so it is only held.
    /// </summary>
    public class ResumeManager
    {
        public ResumeManager(IServiceProvider services, SpriteBatch spriteBatch, string resumeTextureName,
                             float rotateSpeed, float rotateAngle)
        {
            ResumeTextureName = resumeTextureName;
        }

        public string ResumeTextureName { get; private set; }
    }

    public class AndroidGameWindow
    {
        public GameWindow Window { get; private set; }
        public ResumeManager Resumer { get; private set; }

        public static explicit operator AndroidGameWindow(GameWindow window)
        {
            return new AndroidGameWindow { Window = window };
        }

        public void SetResumer(ResumeManager resumer)
        {
            Resumer = resumer;
        }
    }
}
