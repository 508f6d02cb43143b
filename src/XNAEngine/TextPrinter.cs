/*
 * Draws text with several lines as a scene object. Text splits on '\n' into one TextLine per line
 * and joins them back the same way. Draw stacks the lines downward from WorldPosition, then calls
 * the base Draw.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// Draws a text, one TextLine a line, with a font from FontsProvider.
    /// </summary>
    public class TextPrinter : GameObject2D
    {
        private readonly string _fontName;
        private List<TextLine> _lines = new List<TextLine>();

        public Color Color { get; set; } = Color.White;

        public TextPrinter(string fontName)
        {
            _fontName = fontName;
        }

        public string Text
        {
            get { return string.Join("\n", _lines.Select(l => l.Text)); }
            // Null is treated as empty and gives a single empty line; "a\nb" gives two lines.
            set { _lines = (value ?? "").Split('\n').Select(l => new TextLine(l)).ToList(); }
        }

        /// <summary>
        /// Hides the inherited Scale only where the object is typed as TextPrinter, and sets both
        /// axes to the one value.
        /// </summary>
        public new float Scale
        {
            get { return LocalScale.X; }
            set { LocalScale = new Vector2(value); }
        }

        public override void Draw(RenderContext renderContext)
        {
            if (!CanDraw) return;
            var font = FontsProvider.GetFont(_fontName).Font;
            for (var i = 0; i < _lines.Count; i++)
            {
                // Each line goes the scaled line spacing further down. With LineSpacing 30 and
                // LocalScale.Y 2, the third line (i = 2) sits 120 below the first.
                var position = WorldPosition + new Vector2(0, i * font.LineSpacing * LocalScale.Y);
                renderContext.SpriteBatch.DrawString(font, _lines[i].Text, position, Color, 0, Vector2.Zero,
                                                     LocalScale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
            }
            base.Draw(renderContext);
        }
    }
}
