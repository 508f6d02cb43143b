/*
 * Builds a scene from XML and runs it. Setting SceneData turns each top-level element into a
 * sprite, touchable sprite, button, toggle button or text, and does the same for its child
 * elements. Buttons, toggle buttons and texts are also added to their own lists at any depth, so a
 * scene can reach them directly. The lifecycle methods pass Initialize, LoadContent, Update and
 * Draw down to each top-level object in list order. LoadContent is what marks the scene loaded,
 * and PreLoad, Activated and Deactivated are empty hooks for subclasses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Lordator.XNAEngine.Animations;
using Lordator.XNAEngine.Helpers;

namespace Lordator.XNAEngine.Scenes
{
    /// <summary>
    /// A scene: its objects, buttons, toggle buttons and texts, built from its scene data.
    /// </summary>
    public class GameScene
    {
        #region Fields and properties
        protected GameSprite _background;
        private XDocument _sceneData;

        public string SceneName { get; private set; }
        public List<GameObject2D> SceneObjects2D { get; set; } = new List<GameObject2D>();
        public List<GameButton> Buttons { get; } = new List<GameButton>();
        public List<GameToggleButton> ToggleButtons { get; } = new List<GameToggleButton>();
        public List<TextPrinter> Texts { get; } = new List<TextPrinter>();
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Setting the data builds the scene's objects from it.
        /// </summary>
        public XDocument SceneData
        {
            get { return _sceneData; }
            set
            {
                _sceneData = value;
                // Each assignment adds its objects after any already there, and nothing is
                // cleared, so setting the data twice holds both sets.
                foreach (var element in value.Root.Elements())
                {
                    var sceneObject = CreateObject(element, "");
                    // An element with an unknown name gives null and is skipped, together with all
                    // of its children.
                    if (sceneObject != null) AddSceneObject(sceneObject);
                }
            }
        }

        /// <summary>
        /// Whether Back may stop at this scene.
        /// </summary>
        public bool CanNavigateTo
        {
            // A missing attribute, or no data set yet, counts as true. The value is read as an XML
            // boolean, so "true", "false", "1" and "0" are accepted.
            get { return (bool?)_sceneData?.Root.Attribute("CanNavigateTo") ?? true; }
        }
        #endregion

        public GameScene(string sceneName)
        {
            SceneName = sceneName;
        }

        #region Public methods
        /// <summary>
        /// Adds an object on top of the others, or beneath them when atBottom is set.
        /// </summary>
        public void AddSceneObject(GameObject2D sceneObject, bool atBottom = false)
        {
            // Objects are updated and drawn from index 0 on, so the first in the list lies beneath
            // all the others.
            if (atBottom)
                SceneObjects2D.Insert(0, sceneObject);
            else
                SceneObjects2D.Add(sceneObject);
        }

        public virtual void Initialize()
        {
            foreach (var sceneObject in SceneObjects2D)
                sceneObject.Initialize();
        }

        public virtual void LoadContent(ContentManager contentManager)
        {
            foreach (var sceneObject in SceneObjects2D)
                sceneObject.LoadContent(contentManager);
            // Set only after every object has loaded; SceneManager.LoadStep uses this flag to move
            // on to the next scene.
            IsLoaded = true;
        }

        /// <summary>
        /// Runs after LoadContent for what the scene holds beyond its objects.
        /// </summary>
        public virtual void PreLoad()
        {
        }

        public virtual void Activated()
        {
        }

        public virtual void Deactivated()
        {
        }

        public virtual void Update(RenderContext renderContext)
        {
            // Iterates over a copy, so an object may add or remove scene objects while updating;
            // the change shows in the next pass.
            foreach (var sceneObject in SceneObjects2D.ToList())
                sceneObject.Update(renderContext);
        }

        public virtual void Draw2D(RenderContext renderContext, bool drawInFrontOf3D)
        {
            foreach (var sceneObject in SceneObjects2D.ToList())
                sceneObject.Draw(renderContext);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds an object and its children; a Folder attribute names the content folder of the
        /// object's and its children's assets.
        /// </summary>
        private GameObject2D CreateObject(XElement element, string contentFolder)
        {
            // A Folder replaces the inherited folder rather than adding to it. With a parent
            // Folder "Menu" and a child Folder "Icons", the child gets "Icons/", not
            // "Menu/Icons/". Children without Folder keep their parent's folder.
            var folder = (string)element.Attribute("Folder");
            if (folder != null) contentFolder = folder + "/";
            // Missing attributes give null here; a Text element with no Font gets a null font name
            // in the same way.
            var asset = (string)element.Attribute("Asset");
            var action = (string)element.Attribute("Action");
            GameObject2D sceneObject;
            switch (element.Name.LocalName)
            {
                case "Sprite":
                    sceneObject = new GameSprite(asset);
                    break;
                case "Touchable":
                    sceneObject = new GameSpriteTouchable(asset);
                    break;
                case "Button":
                    var button = new GameButton(asset) { Action = action };
                    Buttons.Add(button);
                    sceneObject = button;
                    break;
                case "ToggleButton":
                    var toggle = new GameToggleButton(asset) { Action = action };
                    ToggleButtons.Add(toggle);
                    sceneObject = toggle;
                    break;
                case "Text":
                    var text = new TextPrinter((string)element.Attribute("Font"));
                    Texts.Add(text);
                    sceneObject = text;
                    break;
                default:
                    return null;
            }
            sceneObject.Tag = (string)element.Attribute("Tag");
            sceneObject.Name = (string)element.Attribute("Name");
            // A missing X, Y or Scale falls back to 0, 0 or 1. Numbers are parsed as XML values,
            // so they use a dot as the decimal sign.
            var position = new Vector2((float?)element.Attribute("X") ?? 0, (float?)element.Attribute("Y") ?? 0);
            sceneObject.Translate(position);
            sceneObject.Scale((float?)element.Attribute("Scale") ?? 1);
            var sprite = sceneObject as GameSprite;
            if (sprite != null)
            {
                sprite.ContentFolder = contentFolder;
                // Only the exact value "Right" is recognized. The XML position is also kept as
                // InitialPosition, from which the X is measured against the right edge.
                if ((string)element.Attribute("RelatedPosition") == "Right")
                {
                    sprite.RelatedPosition = RelatedPositions.Right;
                    sprite.InitialPosition = position;
                }
                // A FrameAnimation replaces any earlier one, so the last one wins; all other
                // animations accumulate.
                foreach (var animationData in element.Elements("Animation"))
                {
                    var animation = AnimationBase.Create(animationData);
                    if (animation is FrameAnimation)
                        sprite.FrameAnimation = (FrameAnimation)animation;
                    else
                        sprite.Animations.Add(animation);
                }
            }
            // Animation elements come through here too, but their name falls to the default case,
            // so they give null and are not added as children.
            foreach (var childData in element.Elements())
            {
                var child = CreateObject(childData, contentFolder);
                // Children hang under their parent and are not put into SceneObjects2D, which
                // holds only top-level objects.
                if (child != null) sceneObject.AddChild(child);
            }
            return sceneObject;
        }
        #endregion
    }
}
