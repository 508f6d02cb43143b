/*
 * Turns the render target's picture into a grayscale coloring page and lets the player flood-fill
 * regions with a color picked from a ColorSelector hung on the Color button. LoadContent creates a
 * render target the size of the back buffer. Activated reads its pixels, converts them and shows
 * them through a touchable sprite that is created on first activation and retextured afterwards. A
 * tap either dismisses the selector or fills at the press point, and _colorsArray is uploaded to
 * the texture after every fill.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Lordator.IBooks.Objects;
using Lordator.XNAEngine;
using Lordator.XNAEngine.Scenes;

namespace Lordator.IBooks.Scenes
{
    public class ColoringScene:BookScene
    {
        private Texture2D _coloringTexture;
        private GameSpriteTouchable _coloringSprite;
        /// <summary>
        /// CPU copy of the texture's pixels, one entry per pixel, width times height in total.
        /// Fills edit this array and then upload it.
        /// </summary>
        private Color[] _colorsArray;

        public ColoringScene(string sceneName):base(sceneName)
        {}


        public RenderTarget2D RenderTarget
        {
            get;
            set;
        }

        public bool IsReady
        {
            get;
            set;
        }

        private ColorSelector _colorSelector = new ColorSelector();

        public override void Initialize()
        {
            base.Initialize();

			foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "Back":
						button.OnClick += () => SceneManager.NavigateBack();
                        break;
                    case "Menu":
                        button.OnClick += () =>
                            SceneManager.SetActiveScene("Menu", SceneTranslationModes.SlideToRight);
                        break;
                    // The selector starts hidden as a child of the button. Tapping the button
                    // shows it, and each selection retints the button so it displays the current
                    // color.
                    case "Color":
                        _colorSelector.Initialize();
                        _colorSelector.Hide();
                        button.AddChild(_colorSelector);
                        _colorSelector.ColorSelected += () =>
                        { 
							button.Color = _colorSelector.SelectedColor; 

                        };
                        button.Color = _colorSelector.SelectedColor;
                        button.OnClick += () =>
                        {
                            _colorSelector.Show();
                        };
                        break;
                    
                }
            }
        }

        public override void Activated()
        {
            base.Activated();
            // The render target itself serves as the texture, so the conversion below overwrites
            // its contents.
            _coloringTexture = RenderTarget;
            _colorsArray = new Color[_coloringTexture.Width * _coloringTexture.Height];
            _coloringTexture.GetData<Color>(_colorsArray);
            for (int i = 0; i < _colorsArray.Length; i++)
            {
                var color = _colorsArray[i];
                var sum = color.GetSum();
                // A pixel with zero red and a GetSum value of exactly 370 becomes pure black and
                // skips the brightness mapping.
                if (color.R == 0 && sum == 370)
                {
                    _colorsArray[i] = Color.Black;
                    continue;
                }
                // Gray level is (sum/800) to the power 0.25 on all three channels. A sum of 800
                // gives 1 (white), and a sum of 50 gives 0.0625, whose fourth root is 0.5, a mid
                // gray.
                var brightness = sum*0.00125; //=sum/800
                _colorsArray[i] = new Color(Vector3.One*(float)Math.Pow(brightness,0.25));
            }
            _coloringTexture.SetData<Color>(_colorsArray);//applying modifications


            // The sprite and its click handler are created only once. Later activations just swap
            // the texture, so the handler is never added twice.
            if ( _coloringSprite == null)
            {
                _coloringSprite = new GameSpriteTouchable(_coloringTexture);
                _coloringSprite.Initialize();
				_coloringSprite.LoadContent(SceneManager.RenderContext.GlobalContentManager);

                AddSceneObject(_coloringSprite,true);
                _coloringSprite.OnClick+= () =>
                    {
                        // While the selector can draw, a tap hides it unless it is being pressed.
                        // Otherwise the tap performs a fill.
                        if (_colorSelector.CanDraw)
                        {
                            if (!_colorSelector.IsPresses)
                                _colorSelector.Hide();
                        }
                        else
                        {
                            _coloringSprite_OnClick();
                        }
                    };
            }
            else
            {
                _coloringSprite.SetTexure(_coloringTexture);
            }
            // The draw rectangle grows with DeviceScale and the sprite is scaled by its inverse. A
            // scale of 2 gives a 2048 by 1536 rectangle drawn at half scale.
            _coloringSprite.DrawRect = new Rectangle(0, 0, (int)(1024f * SceneManager.RenderContext.DeviceScale.X), (int)(768f * SceneManager.RenderContext.DeviceScale.Y));
            var newScale = new Vector2(1f / (SceneManager.RenderContext.DeviceScale.X),
                1f / (SceneManager.RenderContext.DeviceScale.Y));
            _coloringSprite.Scale(newScale);

        }


        private void _coloringSprite_OnClick()
        {
            var point = _coloringSprite.Touch.PressPoint;
            // A zero press point counts as no press and is ignored.
            if (point != Vector2.Zero)
            {
                // The sprite's width and height reshape the flat array, so they must match the
                // texture's dimensions.
                var coloredArray =
                    FloodFill.ConvertTo2DArray(_colorsArray, (int) _coloringSprite.Width, (int) _coloringSprite.Height);
                coloredArray = FloodFill.FloodFillToPoint(coloredArray, point, _colorSelector.SelectedColor);
                _colorsArray = FloodFill.ConvertTo1DArray(coloredArray);
                _coloringTexture.SetData<Color>(_colorsArray);
                _coloringSprite.SetTexure(_coloringTexture);
            }
        }
        public override void LoadContent(ContentManager contentManager)
        {
            base.LoadContent(contentManager);
            var parameters = SceneManager.RenderContext.GraphicsDevice.PresentationParameters;
            // The target is sized to the back buffer, so the pixel array in Activated has one
            // entry per back-buffer pixel.
            RenderTarget = new RenderTarget2D(SceneManager.RenderContext.GraphicsDevice, parameters.BackBufferWidth, parameters.BackBufferHeight);
            
        }
    }
}
