/*
 * A game object holding one line of text, stored as given by the setter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Lordator.XNAEngine
{
    public class TextLine : GameObject2D
    {
        private string _Text;
        public string Text
        {
            get { return _Text; }
            set 
            { 
                _Text = value; 
            }
        }

        public TextLine(string text)
        {
            Text = text;
            // New lines are drawable at once; Update adds nothing beyond the base behavior.
            CanDraw = true;
        }

        public override void Update(RenderContext renderContext)
        {            
            base.Update(renderContext);
        }
    }
}
