/*
 * Steps through the frames of a sprite sheet in the order given, one frame each FrameInterval
 * milliseconds. Frames are laid out FramesInRow to a row.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Lordator.XNAEngine.Animations
{
    /// <summary>
    /// Plays one sprite sheet for a GameSprite. GameSprite calls Update each frame and reads its
    /// source rectangle from GetFrameRect.
    /// </summary>
    public class FrameAnimation : AnimationBase
    {
        /// <summary>
        /// The interval is in milliseconds and is parsed with the invariant culture, so "100.5"
        /// reads the same in every locale.
        /// </summary>
        private readonly float _frameInterval;
        private readonly int _frames;
        private readonly int _framesInRow;
        private readonly List<int> _framesOrder;
        private int _orderIndex;
        private float _elapsed;

        public FrameAnimation(XElement xmldata)
        {
            _frameInterval = float.Parse(xmldata.Attribute("FrameInterval").Value, CultureInfo.InvariantCulture);
            _frames = int.Parse(xmldata.Attribute("Frames").Value);
            // Without FramesInRow, all frames lie in a single row.
            _framesInRow = (int?)xmldata.Attribute("FramesInRow") ?? _frames;
            var order = (string)xmldata.Attribute("FramesOrder");
            // Example: "0,1,2,1" plays frames 0, 1, 2 and 1 in that order. Without the attribute
            // the order is 0 to Frames-1.
            _framesOrder = order == null
                               ? Enumerable.Range(0, _frames).ToList()
                               : order.Split(',').Select(int.Parse).ToList();
            IsLooping = (bool?)xmldata.Attribute("IsLooping") ?? false;
            PlayOnClick = (bool?)xmldata.Attribute("PlayOnClick") ?? false;
            if ((bool?)xmldata.Attribute("AutoPlay") ?? false)
                PlayAnimation();
        }

        public int CurrentFrame
        {
            get { return _framesOrder[_orderIndex]; }
        }

        public override void PlayAnimation()
        {
            // Playing while paused resumes from the current frame. Otherwise playback restarts at
            // the first frame.
            if (!IsPaused)
            {
                _orderIndex = 0;
                _elapsed = 0;
            }
            base.PlayAnimation();
        }

        public override void Update(RenderContext renderContext)
        {
            if (!IsPlaying || IsPaused) return;
            _elapsed += (float)renderContext.GameTime.ElapsedGameTime.TotalMilliseconds;
            // This catches up on a long frame. With an interval of 100 and 250 elapsed, the index
            // advances twice and 50 ms carries over. IsPlaying ends the loop once the animation
            // stops.
            while (IsPlaying && _elapsed >= _frameInterval)
            {
                _elapsed -= _frameInterval;
                // A non-looping animation stops on its last frame, so CurrentFrame keeps showing
                // that frame.
                if (_orderIndex + 1 < _framesOrder.Count)
                    _orderIndex++;
                else if (IsLooping)
                    _orderIndex = 0;
                else
                    StopAnimation();
            }
        }

        public Rectangle GetFrameRect(int textureWidth, int textureHeight)
        {
            // This is a rounded-up division. For 10 frames at 4 a row it gives 3 rows.
            var rows = (_frames + _framesInRow - 1) / _framesInRow;
            var width = textureWidth / _framesInRow;
            var height = textureHeight / rows;
            // Example: frame 6 with 4 a row on a 400x300 sheet gives cells of 100x100, so the
            // rectangle starts at (200,100).
            return new Rectangle(CurrentFrame % _framesInRow * width, CurrentFrame / _framesInRow * height, width, height);
        }
    }
}
