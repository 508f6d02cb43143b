/*
 * Keeps a static list of named fonts that can be loaded all at once with Load or one per call with
 * LoadStep, then looked up by name.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lordator.XNAEngine
{
    public static class FontsProvider
    {
        /// <summary>
        /// True when no font is left unloaded, including when the list is empty.
        /// </summary>
        public static bool IsLoaded => !_fonts.Any(f => !f.IsLoaded);

        static List<CustomSpriteFont> _fonts = new List<CustomSpriteFont>();

        public static void AddFont(string name)
        {
            _fonts.Add(new CustomSpriteFont(name));
        }

        public static void Load(ContentManager content)
        {
            foreach(var f in _fonts)
            {
                f.LoadContent(content);
            }
        }

        public static void LoadStep(ContentManager content)
        {
            // Loads only the first unloaded font; once all are loaded this does nothing.
            var font = _fonts.FirstOrDefault(f => !f.IsLoaded);
            font?.LoadContent(content);
        }

        public static CustomSpriteFont GetFont(string name)
        {
            // Returns null for an unknown name, and the first match if a name was added twice.
            return _fonts.FirstOrDefault(f => f.Name == name);
        }
    }
}
