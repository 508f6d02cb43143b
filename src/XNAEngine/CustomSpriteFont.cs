/*
 * Holds a font asset name until LoadContent loads the SpriteFont through the content manager.
 * IsLoaded tells callers whether Font is usable yet.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lordator.XNAEngine
{
    public class CustomSpriteFont
    {
        public string Name { get; private set; }
        public SpriteFont Font { get; private set; }
        public bool IsLoaded { get; private set; }

        public CustomSpriteFont(string name)
        {
            Name = name;
        }

        public void LoadContent(ContentManager content)
        {
            Font = content.Load<SpriteFont>(Name);
            IsLoaded = true;
        }
    }
}
