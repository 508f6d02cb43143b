/*
 * Describes one keyframe of a path animation: the sprite's position, scale, rotation, speed and
 * flip effect. A point is built either from an XML element's attributes or directly from values.
 */
using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace Lordator.XNAEngine.Animations
{
    public class PathAnimationPoint
    {
        public Vector2 Position { get; set; }
        public Vector2 Scale { get; set; }
        public float Rotation { get; set; }
        public float Speed { get; set; }
        public SpriteEffects Effect { get; set; }

        public PathAnimationPoint(XElement xmldata)
        {
            // X and Y are parsed as integers, unlike the other values, so fractional coordinates
            // are not accepted here.
            Position = new Vector2(int.Parse(xmldata.Attribute("X").Value), int.Parse(xmldata.Attribute("Y").Value));
            // The invariant culture makes a value such as 0.5 parse the same way whatever the
            // device's locale.
            Scale = new Vector2(float.Parse(xmldata.Attribute("ScaleX").Value, CultureInfo.InvariantCulture), float.Parse(xmldata.Attribute("ScaleY").Value, CultureInfo.InvariantCulture));
            Rotation = float.Parse(xmldata.Attribute("Rotation").Value, CultureInfo.InvariantCulture);
            Speed = float.Parse(xmldata.Attribute("Speed").Value, CultureInfo.InvariantCulture);
            var effect = xmldata.Attribute("Effect").Value;
            // Matching is exact and case-sensitive. Any other value, including None, gives no
            // flip.
            switch (effect)
            {
                case "FlipHorizontally":
                    Effect = SpriteEffects.FlipHorizontally;
                    break;
                case "FlipVertically":
                    Effect = SpriteEffects.FlipVertically;
                    break;
                default:
                    Effect = SpriteEffects.None;
                    break;
            }
            
        }

        /// <summary>
        /// Points built in code never set Effect, so it keeps its default of SpriteEffects.None.
        /// </summary>
        public PathAnimationPoint(Vector2 position, Vector2 scale, float rotation, float speed)
        {
            Position = position;
            Scale = scale;
            Rotation = rotation;
            Speed = speed;
        }
    }
}
