/*
 * Keeps a tree of scene objects. AddChild links a child to its parent, WorldPosition adds
 * positions up the chain, and Initialize, LoadContent, Update and Draw each pass down to every
 * child in list order. Derived objects override these methods and call the base version to reach
 * their children.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// Base of every scene object: a position and scale relative to its parent, and children that
    /// move with it.
    /// </summary>
    public class GameObject2D
    {
        #region Properties
        /// <summary>
        /// Parent is set only through AddChild.
        /// </summary>
        public GameObject2D Parent { get; private set; }
        public List<GameObject2D> Children { get; } = new List<GameObject2D>();
        public string Tag { get; set; }
        public string Name { get; set; }
        public bool CanDraw { get; set; } = true;
        public float Z { get; set; }
        public float Rotation { get; set; }

        /// <summary>
        /// Position relative to the parent.
        /// </summary>
        public Vector2 Position { get; set; }
        /// <summary>
        /// Scale is not passed on: WorldPosition adds positions only. A parent at (100,50) with
        /// scale 2 and a child at (10,10) put the child at (110,60).
        /// </summary>
        public Vector2 LocalScale { get; set; } = Vector2.One;

        public Vector2 WorldPosition
        {
            // Recurses up to the root.
            get { return Parent == null ? Position : Parent.WorldPosition + Position; }
        }
        #endregion

        #region Public methods
        public void AddChild(GameObject2D child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public void Translate(float x, float y)
        {
            Position = new Vector2(x, y);
        }

        public void Translate(Vector2 position)
        {
            Position = position;
        }

        public void Scale(float scale)
        {
            LocalScale = new Vector2(scale);
        }

        public void Scale(float x, float y)
        {
            LocalScale = new Vector2(x, y);
        }

        public void Scale(Vector2 scale)
        {
            LocalScale = scale;
        }

        public virtual void Initialize()
        {
            foreach (var child in Children)
                child.Initialize();
        }

        public virtual void LoadContent(ContentManager contentManager)
        {
            foreach (var child in Children)
                child.LoadContent(contentManager);
        }

        public virtual void Update(RenderContext renderContext)
        {
            // The snapshot lets a child's update add or remove children without breaking the loop.
            foreach (var child in Children.ToArray())
                child.Update(renderContext);
        }

        public virtual void Draw(RenderContext renderContext)
        {
            // Hiding an object also hides all of its children.
            if (!CanDraw) return;
            foreach (var child in Children)
                child.Draw(renderContext);
        }
        #endregion
    }
}
