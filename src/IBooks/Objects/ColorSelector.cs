/*
 * Builds a 27-colour palette as a grid of touchable swatches, 3 rows by 9 columns, over a
 * full-size touch area, and raises ColorSelected whenever a visible swatch is tapped. Show and
 * Hide toggle drawing, and taps are ignored while the palette is hidden.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Lordator.XNAEngine;


namespace Lordator.IBooks.Objects
{
    public class ColorSelector : GameObject2D
    {
        #region Events
        public event Action ColorSelected;
        #endregion
        #region Private variables
        private const float UpperAngle = -45.0f;
        private const float LowerAngle = 45.0f;
        private const float AnimationSpeed = 100.0f;
        private List<GameSpriteTouchable> _colors = new List<GameSpriteTouchable>();
        private int height = 80;
        private int width = 50;
        GameSpriteTouchable _touchProvider;
        private Color _selectedColor;
		#endregion

        #region Constructor
        public ColorSelector()
        {
            // One white sprite stretched to 450 by 240 covers the whole 9x3 grid and reports
            // through IsPresses whether the palette is being pressed.
            _touchProvider = new GameSpriteTouchable("WhitePixel");
            _touchProvider.Scale(9 * width, 3 * height);
            AddChild(_touchProvider);

            int currColumn = 0;
            for (int i = 0; i < 3; i++)
            {
                currColumn = 0;
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        // Row i sets red, and the columns walk green j and blue k through 0, 0.5
                        // and 1, giving column j*3+k; for example i=1, j=2, k=0 is half red, full
                        // green and no blue at column 6 of row 1.
                        var color = new Color(new Vector3(i * 0.5f, j * 0.5f, k * 0.5f));
                        var c = new GameSpriteTouchable("WhitePixel");
                        c.Color = color;
                        // The lambda captures color, which is declared inside the loop, so each
                        // swatch selects its own colour.
                        c.OnClick += () =>
                            {
                                if (CanDraw)
                                    SelectedColor = color;
                            };
                        c. Scale(width, height);
                        c.Translate(currColumn*width, i*height);
                        AddChild(c);
                        _colors.Add(c);
                        currColumn++;
                    }

                }
            }
            Translate(-8 * width, -2 * height);
            // Index 5 is row 0 with j=1 and k=2, so it is no red, half green and full blue; no
            // handler can be subscribed yet, so no event fires here.
            SelectedColor = _colors[5].Color;
        }

        #endregion

        #region Properties
        public Color SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            private set
            {
                _selectedColor = value;
                if (ColorSelected != null)
                    ColorSelected();
            }
        }

        public bool IsPresses
        {
            get
            {
                return _touchProvider.Touch.IsPressed;
            }
        }
        #endregion

        #region Public methods
        public void Show()
        {
            this.CanDraw = true;
        }

        public void Hide()
        {
            this.CanDraw = false;
        }
        #endregion
    }
}
