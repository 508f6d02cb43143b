/*
 * Base state for animations, with flags for playing, paused, looping and play-on-click. Update is
 * left to subclasses.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Xml.Linq;

namespace Lordator.XNAEngine.Animations
{
    public abstract class AnimationBase
    {

        public bool IsLooping { get; set; }
        public bool IsPlaying { get; protected set; }
        public bool IsPaused { get; protected set; }
        public bool PlayOnClick { get; protected set; }

        /// <summary>
        /// When paused, this only clears IsPaused and leaves IsPlaying as it was. Otherwise it
        /// starts the animation.
        /// </summary>
        public virtual void PlayAnimation()
        {
            if (IsPaused)
            {
                IsPaused = false;
            }
            else
                IsPlaying = true;
        }

        public virtual void StopAnimation()
        {
            IsPlaying = false;
        }

        public virtual void PauseAnimation()
        {
            IsPaused = true;
        }

        public abstract void Update(RenderContext renderContext);

        /// <summary>
        /// Creates an animation from its XML element by its Type.
        /// </summary>
        public static AnimationBase Create(XElement xmldata)
        {
            switch (xmldata.Attribute("Type").Value)
            {
                case "FrameAnimation":
                    return new FrameAnimation(xmldata);
                case "PathAnimation":
                    return new PathAnimation(xmldata);
                default:
                    return new SoundAnimation(xmldata);
            }
        }
    }
}
