using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// What every object needs to update and draw itself: the device, the content, the view size
    /// and this frame's touches in view units.
    /// </summary>
    public class RenderContext
    {
        public GraphicsDevice GraphicsDevice { get; set; }
        public ContentManager GlobalContentManager { get; set; }
        public SpriteBatch SpriteBatch { get; set; }
        public GameTime GameTime { get; set; } = new GameTime();
        public Vector2 ViewSize { get; set; }
        public List<Vector2> TouchPositions { get; } = new List<Vector2>();

        /// <summary>
        /// Screen pixels per view unit.
        /// </summary>
        public Vector2 DeviceScale
        {
            get
            {
                var pp = GraphicsDevice.PresentationParameters;
                return new Vector2(pp.BackBufferWidth / ViewSize.X, pp.BackBufferHeight / ViewSize.Y);
            }
        }
    }
}
