/*
 * Draws one texture per sprite, loaded by asset name or given directly. The source rectangle comes
 * from a frame animation, a fixed DrawRect or the whole texture, in that order of priority. Update
 * pins right-anchored sprites to the right edge of the view, advances the frame animation and
 * copies each playing path animation onto the sprite before updating the children. Contains
 * hit-tests against the same source rectangle, so the touch area follows the current frame's size.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Lordator.XNAEngine.Animations;
using Lordator.XNAEngine.Helpers;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// A texture drawn at its position, optionally through a frame animation and moved by path
    /// animations.
    /// </summary>
    public class GameSprite : GameObject2D
    {
        #region Properties
        public string AssetFile { get; private set; }

        /// <summary>
        /// Folder the asset is loaded from, relative to the content root.
        /// </summary>
        public string ContentFolder { get; set; } = "";
        public Texture2D Texture { get; private set; }
        /// <summary>
        /// Ignored while a FrameAnimation is set.
        /// </summary>
        public Rectangle? DrawRect { get; set; }
        public Color Color { get; set; } = Color.White;
        public SpriteEffects Effect { get; set; }
        public FrameAnimation FrameAnimation { get; set; }
        public List<AnimationBase> Animations { get; } = new List<AnimationBase>();
        public RelatedPositions RelatedPosition { get; set; }
        /// <summary>
        /// With RelatedPosition Right, X counts from the right edge of the view. A view width of
        /// 1280 and InitialPosition.X of 200 place the sprite at X 1080.
        /// </summary>
        public Vector2 InitialPosition { get; set; }

        /// <summary>
        /// Pixel size of the texture.
        /// </summary>
        public float Width { get { return Texture == null ? 0 : Texture.Width; } }
        public float Height { get { return Texture == null ? 0 : Texture.Height; } }

        protected virtual Color DrawColor { get { return Color; } }
        #endregion

        #region Constructors
        public GameSprite(string assetFile)
        {
            AssetFile = assetFile;
        }

        /// <summary>
        /// No AssetFile is set, so LoadContent keeps this texture.
        /// </summary>
        public GameSprite(Texture2D texture)
        {
            Texture = texture;
        }
        #endregion

        #region Public methods
        public void SetAssetFile(string assetFile)
        {
            AssetFile = assetFile;
        }

        public void SetTexure(Texture2D texture)
        {
            Texture = texture;
        }

        /// <summary>
        /// The drawn part of the texture: the current frame, DrawRect or all of it.
        /// </summary>
        public Rectangle SourceRect
        {
            get
            {
                // Needs a loaded Texture. Contains and Draw check for a null Texture before
                // reaching this.
                if (FrameAnimation != null)
                    return FrameAnimation.GetFrameRect(Texture.Width, Texture.Height);
                return DrawRect ?? new Rectangle(0, 0, Texture.Width, Texture.Height);
            }
        }

        public bool Contains(Vector2 point)
        {
            if (Texture == null) return false;
            var rect = SourceRect;
            // Example: a sprite at (100,100) with scale 2 touched at (150,120) gives the local
            // point (25,10). Rotation is not taken into account.
            var local = (point - WorldPosition) / LocalScale;
            return local.X >= 0 && local.Y >= 0 && local.X < rect.Width && local.Y < rect.Height;
        }

        public override void LoadContent(ContentManager contentManager)
        {
            // An empty AssetFile skips loading and keeps any texture already set. ContentFolder is
            // put in front of the asset name.
            if (!string.IsNullOrEmpty(AssetFile))
                Texture = contentManager.Load<Texture2D>(ContentFolder + AssetFile);
            base.LoadContent(contentManager);
        }

        public override void Update(RenderContext renderContext)
        {
            // This overwrites Position every frame, so moves made elsewhere do not stick for
            // right-anchored sprites.
            if (RelatedPosition == RelatedPositions.Right)
                Position = new Vector2(renderContext.ViewSize.X - InitialPosition.X, InitialPosition.Y);
            FrameAnimation?.Update(renderContext);
            // Each playing path overwrites the transform, so the last playing path in the list
            // wins.
            foreach (var animation in Animations)
            {
                var path = animation as PathAnimation;
                // A stopped path leaves the sprite where the path last put it.
                if (path == null || !path.IsPlaying) continue;
                path.Update(renderContext);
                Position = path.Position;
                LocalScale = path.Scale;
                Rotation = path.Rotation;
                Effect = path.Effect;
            }
            base.Update(renderContext);
        }

        public void PlayAnimations()
        {
            // Restarts every animation, including sounds, unless an animation is paused.
            FrameAnimation?.PlayAnimation();
            foreach (var animation in Animations)
                animation.PlayAnimation();
        }

        public override void Draw(RenderContext renderContext)
        {
            if (!CanDraw) return;
            // The origin is zero, so rotation and scale pivot on the top-left corner.
            if (Texture != null)
                renderContext.SpriteBatch.Draw(Texture, WorldPosition, SourceRect, DrawColor, Rotation,
                                               Vector2.Zero, LocalScale, Effect, 0);
            base.Draw(renderContext);
        }
        #endregion
    }
}
