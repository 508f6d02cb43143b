/*
 * Base scene for book pages. On activation it localizes tagged texts and starts the scene's song,
 * and on deactivation it stops all sounds. It also exposes the asset file of the sprite tagged
 * Background.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Lordator.IBooks.Objects;
using Lordator.Models;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Scenes;
using Lordator.XNAEngine.Sounds;
using System.Linq;
using System;

namespace Lordator.IBooks.Scenes
{
    public class BookScene : GameScene
    {
        protected string _song;
        public BookScene(string sceneName):base(sceneName)
        {
        }

        public string BackgroundName
        {
            get
            {
                // The lookup runs only while _background is null, and a found sprite is cached.
                // The property returns null when no such GameSprite exists.
                if (_background == null)
                    _background =
                        SceneObjects2D.FirstOrDefault(f => f.Tag == "Background") as GameSprite;
                if(_background!=null)
                    return _background.AssetFile;
                return null;
            }
        }

        public override void Activated()
        {
            base.Activated();

            // Each text's Tag serves as its localization key, so the shown text is replaced on
            // every activation.
            foreach (var txt in Texts)
                txt.Text = txt.Tag.Localize();

            // The Song attribute of the first Scene element is read only when no song is set yet,
            // so a value already in _song is kept.
            if (string.IsNullOrEmpty(_song))
                _song =
                    SceneData.Descendants("Scene").FirstOrDefault().Attribute("Song").Value;
            SoundsProvider.PlaySong(_song);
        }

        public override void Deactivated()
        {
            base.Deactivated();
            SoundsProvider.StopAllSounds();
        }
    }
}
