using Microsoft.Xna.Framework;

namespace Lordator.XNAEngine.Gestures
{
    /// <summary>
    /// The touch on one touchable sprite: whether it is pressed, where it was pressed in the
    /// sprite's unscaled local coordinates, and where the touch is now in view units.
    /// </summary>
    public class TouchState
    {
        public bool IsPressed { get; set; }
        public Vector2 PressPoint { get; set; }
        public Vector2 Position { get; set; }
    }
}
