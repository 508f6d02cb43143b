/*
 * Moves a sprite through its points, each reached at its own speed in view units a second, with
 * scale and rotation following along the way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Lordator.XNAEngine.Animations
{
    public class PathAnimation : AnimationBase
    {
        /// <summary>
        /// The points are read in document order. With no Point elements the MoveTo(0) below
        /// throws.
        /// </summary>
        private readonly List<PathAnimationPoint> _points;
        /// <summary>
        /// Index of the point being approached. It equals the count once the last point is reached.
        /// </summary>
        private int _target;

        public Vector2 Position { get; private set; }
        public Vector2 Scale { get; private set; }
        public float Rotation { get; private set; }
        public SpriteEffects Effect { get; private set; }

        public PathAnimation(XElement xmldata)
        {
            _points = xmldata.Elements("Point").Select(p => new PathAnimationPoint(p)).ToList();
            IsLooping = (bool?)xmldata.Attribute("IsLooping") ?? false;
            PlayOnClick = (bool?)xmldata.Attribute("PlayOnClick") ?? false;
            // Puts the state on the first point immediately, so the sprite starts there even
            // before playing.
            MoveTo(0);
            if ((bool?)xmldata.Attribute("AutoPlay") ?? false)
                PlayAnimation();
        }

        public override void PlayAnimation()
        {
            // A paused path resumes where it was. Otherwise it restarts from the first point.
            if (!IsPaused)
                MoveTo(0);
            base.PlayAnimation();
        }

        private void MoveTo(int index)
        {
            var point = _points[index];
            Position = point.Position;
            Scale = point.Scale;
            Rotation = point.Rotation;
            Effect = point.Effect;
            _target = index + 1;
        }

        public override void Update(RenderContext renderContext)
        {
            if (!IsPlaying || IsPaused) return;
            // After the last point, a looping path heads back to the first point; a non-looping
            // one stops there.
            if (_target >= _points.Count)
            {
                if (!IsLooping)
                {
                    StopAnimation();
                    return;
                }
                _target = 0;
            }
            var target = _points[_target];
            var distance = Vector2.Distance(Position, target.Position);
            var step = target.Speed * (float)renderContext.GameTime.ElapsedGameTime.TotalSeconds;
            // A zero speed, or a step that reaches the point, jumps straight onto the point.
            // Movement left over in that frame is dropped.
            if (step <= 0 || step >= distance)
            {
                MoveTo(_target);
                return;
            }
            // Example: distance 100 at speed 300 over 1/60 s gives a step of 5 and a part of 0.05.
            // Scale and rotation move the same part, so all three arrive together.
            var part = step / distance;
            Position = Vector2.Lerp(Position, target.Position, part);
            Scale = Vector2.Lerp(Scale, target.Scale, part);
            Rotation = MathHelper.Lerp(Rotation, target.Rotation, part);
            // The effect switches to the target's as soon as the path heads toward it.
            Effect = target.Effect;
        }
    }
}
