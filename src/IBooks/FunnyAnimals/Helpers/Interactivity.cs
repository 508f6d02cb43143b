/*
 * An animal on a page. In learning mode a tap plays its animations and sound and marks it
 * activated; in a quiz the asked animal is answered and the page waits for the next question,
 * while another one says its name and shows a mark for a second.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Lordator.IBooks.FunnyAnimals.Enums;
using Lordator.IBooks.Scenes;
using Lordator.Models;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Animations;
using Lordator.XNAEngine.Sounds;

namespace Lordator.IBooks.FunnyAnimals.Helpers
{
    /// <summary>
    /// Wraps one touchable sprite and reacts to its OnClick according to ParentScene.BookPageMode.
    /// ParentScene must be set before the first tap, because the handler reads it without a null
    /// check.
    /// </summary>
    public class Interactivity
    {
        /// <summary>
        /// Start value of the countdown in _wrongMarkLeft. At 60 frames a second the mark stays up
        /// for about 60 frames.
        /// </summary>
        private const double WrongMarkSeconds = 1;
        private readonly GameSpriteTouchable _sprite;
        private readonly GameSprite _wrongMark = new GameSprite("Textures/Wrong");
        private double _wrongMarkLeft;

        public PageScene ParentScene { get; set; }
        public bool WasActivated { get; set; }
        public bool WasAnswered { get; set; }

        public string Name
        {
            get { return _sprite.Name; }
        }

        public bool HasSound
        {
            get { return _sprite.Animations.Any(a => a is SoundAnimation); }
        }

        public Interactivity(GameSpriteTouchable sprite)
        {
            _sprite = sprite;
            // The sprite's event holds this handler, so the sprite keeps this object alive for as
            // long as it lives.
            _sprite.OnClick += Sprite_OnClick;
        }

        private void Sprite_OnClick()
        {
            // Answering and Puzzle have no case, so taps in those modes do nothing.
            switch (ParentScene.BookPageMode)
            {
                case PageMode.Learning:
                    Play();
                    WasActivated = true;
                    break;
                case PageMode.QuizName:
                case PageMode.QuizSound:
                    // Reference comparison: only the very object the scene stored as QuizAnswer
                    // counts as correct. Switching to Answering stops later taps from answering
                    // again.
                    if (ParentScene.QuizAnswer == this)
                    {
                        Play();
                        WasAnswered = true;
                        ParentScene.BookPageMode = PageMode.Answering;
                    }
                    else
                    {
                        // The wrong animal's sound comes from its name plus "Sound" passed through
                        // Localize. Another wrong tap restarts the one-second mark.
                        SoundsProvider.PlaySound((Name + "Sound").Localize());
                        _wrongMarkLeft = WrongMarkSeconds;
                    }
                    break;
            }
        }

        public void Play()
        {
            _sprite.PlayAnimations();
        }

        public void LoadContent(ContentManager contentManager)
        {
            _wrongMark.LoadContent(contentManager);
        }

        public void Draw(RenderContext renderContext)
        {
            // The countdown runs only while Draw is called. The mark draws nothing until
            // LoadContent has loaded its texture.
            if (_wrongMarkLeft <= 0) return;
            _wrongMarkLeft -= renderContext.GameTime.ElapsedGameTime.TotalSeconds;
            // The mark is repositioned every frame, so it follows the sprite if the sprite moves.
            _wrongMark.Position = _sprite.WorldPosition;
            _wrongMark.Draw(renderContext);
        }
    }
}
