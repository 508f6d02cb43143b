/*
 * One of the twelve puzzle pieces: it shows the 256x256 part of the picture at its Offset. A new
 * WaitPosition sends it there; while active it follows the touch, and CheckPosition snaps it onto
 * its place when it is close, or sends it back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Lordator.XNAEngine;

namespace Lordator.IBooks.Objects
{
    public class PuzzlePiece : GameSpriteTouchable
    {
        #region Fields and properties
        /// <summary>
        /// Edge length of each piece's cut of the picture, and of the frame drawn around it.
        /// </summary>
        private const int Size = 256;
        /// <summary>
        /// Snap radius. Example: at Position (300,10) with Offset (256,0) the distance is about 45,
        /// which is under 64, so the piece snaps into place.
        /// </summary>
        private const float PlaceDistance = 64;
        /// <summary>
        /// Speed in view units a second. At 60 frames a second each step is 25 units.
        /// </summary>
        private const float MoveSpeed = 1500;
        private Vector2 _waitPosition;
        private bool _showFrame;

        /// <summary>
        /// Placed is raised with null as its argument, and Wrong with EventArgs.Empty.
        /// </summary>
        public event EventHandler<object> Placed;
        public event EventHandler Wrong;

        public Vector2 Offset { get; set; }
        public int ID { get; set; }
        public PuzzlePieceModes Mode { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Setting it moves the piece there.
        /// </summary>
        public Vector2 WaitPosition
        {
            get { return _waitPosition; }
            set
            {
                _waitPosition = value;
                // Setting WaitPosition puts the piece in the InMove state, so each Update glides
                // it toward the new position.
                Mode = PuzzlePieceModes.InMove;
            }
        }
        #endregion

        public PuzzlePiece(Texture2D texture) : base(texture)
        {
        }

        #region Public methods
        public void CheckPosition()
        {
            // The drag is released first, so Update stops following the touch.
            IsActive = false;
            if (Vector2.Distance(Position, Offset) < PlaceDistance)
            {
                Translate(Offset);
                Placed?.Invoke(this, null);
            }
            else
            {
                // A miss jumps straight back to the wait position without the glide.
                Translate(_waitPosition);
                Wrong?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Moves the piece out of the view, to the right.
        /// </summary>
        public void MoveOut()
        {
            // X is set to the view's width, and Y is kept at the row of the piece's own place.
            Translate(SceneManager.RenderContext.ViewSize.X, Offset.Y);
        }

        public void ShowFrame()
        {
            _showFrame = true;
        }

        public void HideFrame()
        {
            _showFrame = false;
        }

        public override void Update(RenderContext renderContext)
        {
            // The source rectangle is Offset and Size divided by LocalScale. Example: Offset
            // (512,256) at scale 2 gives the source (256,128,128,128), which is drawn at scale 2
            // to cover 256x256.
            DrawRect = new Rectangle((int)(Offset.X / LocalScale.X), (int)(Offset.Y / LocalScale.Y),
                                     (int)(Size / LocalScale.X), (int)(Size / LocalScale.Y));
            base.Update(renderContext);
            // A dragged piece gets a Z of 1000+ID, above every idle piece at 100+ID. ID keeps the
            // Z values of the pieces distinct.
            Z = IsActive ? 1000 + ID : 100 + ID;
            if (Mode == PuzzlePieceModes.InMove)
            {
                var step = MoveSpeed * (float)renderContext.GameTime.ElapsedGameTime.TotalSeconds;
                // When the piece is within one step, it lands exactly on the target instead of
                // overshooting.
                if (Vector2.Distance(Position, _waitPosition) <= step)
                {
                    Translate(_waitPosition);
                    Mode = PuzzlePieceModes.InGame;
                }
                else
                {
                    // Normalize never gets a zero vector here, because a zero distance always
                    // takes the branch above.
                    Translate(Position + Vector2.Normalize(_waitPosition - Position) * step);
                }
            }
            else if (Mode == PuzzlePieceModes.InGame && IsActive && Touch.IsPressed)
            {
                // Subtracting the scaled PressPoint keeps the grabbed spot of the piece under the
                // finger.
                Translate(Touch.Position - Touch.PressPoint * LocalScale);
            }
        }

        public override void Draw(RenderContext renderContext)
        {
            base.Draw(renderContext);
            // The frame uses Extensions.Pixel, so Extensions.LoadContent must have run before this
            // draws.
            if (_showFrame && CanDraw)
                renderContext.SpriteBatch.DrawFrame(new Rectangle(WorldPosition.ToPoint(), new Point(Size)), 2, Color.White);
        }
        #endregion
    }
}
