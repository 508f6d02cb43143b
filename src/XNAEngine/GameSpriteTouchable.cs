using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Lordator.XNAEngine.Gestures;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// A sprite that reacts to touches: OnEnter when a touch starts on it, OnLeave when the touch
    /// moves off it, OnClick when the touch ends over it.
    /// </summary>
    public class GameSpriteTouchable : GameSprite
    {
        public event Action OnClick;
        public event Action OnEnter;
        public event Action OnLeave;

        public TouchState Touch { get; } = new TouchState();

        private bool _wasTouched;

        public GameSpriteTouchable(string assetFile) : base(assetFile)
        {
        }

        public GameSpriteTouchable(Texture2D texture) : base(texture)
        {
        }

        public override void Update(RenderContext renderContext)
        {
            var touches = renderContext.TouchPositions;
            var isTouched = touches.Count > 0;
            var inside = touches.Where(p => CanDraw && Contains(p)).ToList();
            if (!Touch.IsPressed)
            {
                if (isTouched && !_wasTouched && inside.Count > 0)
                {
                    Touch.IsPressed = true;
                    Touch.Position = inside[0];
                    Touch.PressPoint = (inside[0] - WorldPosition) / LocalScale;
                    OnEnter?.Invoke();
                }
            }
            else if (!isTouched)
            {
                // The touch ended over the sprite: it was inside in the last frame.
                Touch.IsPressed = false;
                OnClick?.Invoke();
            }
            else if (inside.Count == 0)
            {
                Touch.IsPressed = false;
                OnLeave?.Invoke();
            }
            else
            {
                Touch.Position = inside[0];
            }
            _wasTouched = isTouched;
            base.Update(renderContext);
        }
    }
}
