/*
 * Keeps a shared white pixel texture and small drawing helpers. LoadContent must run before
 * DrawFrame, which draws with Pixel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lordator.XNAEngine
{
    public static class Extensions
    {
        /// <summary>
        /// A white pixel for drawing lines and frames.
        /// </summary>
        public static Texture2D Pixel { get; private set; }

        public static void LoadContent(ContentManager contentManager)
        {
            Pixel = contentManager.Load<Texture2D>("WhitePixel");
        }

        /// <summary>
        /// The total runs from 0 to 765. White gives 765, and alpha is not counted.
        /// </summary>
        public static int GetSum(this Color color)
        {
            return color.R + color.G + color.B;
        }

        /// <summary>
        /// Draws four strips along the inside of rect, so the frame never grows past rect. It must
        /// be called between SpriteBatch Begin and End.
        /// </summary>
        public static void DrawFrame(this SpriteBatch spriteBatch, Rectangle rect, int thickness, Color color)
        {
            spriteBatch.Draw(Pixel, new Rectangle(rect.X, rect.Y, rect.Width, thickness), color);
            spriteBatch.Draw(Pixel, new Rectangle(rect.X, rect.Bottom - thickness, rect.Width, thickness), color);
            spriteBatch.Draw(Pixel, new Rectangle(rect.X, rect.Y, thickness, rect.Height), color);
            spriteBatch.Draw(Pixel, new Rectangle(rect.Right - thickness, rect.Y, thickness, rect.Height), color);
        }
    }
}
