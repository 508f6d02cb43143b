using Microsoft.Xna.Framework;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// A touchable sprite with an action name from the scene data, tinted with PressedColor while
    /// pressed.
    /// </summary>
    public class GameButton : GameSpriteTouchable
    {
        public string Action { get; set; }
        public Color PressedColor { get; set; } = Color.LightGray;

        public GameButton(string assetFile) : base(assetFile)
        {
        }

        protected override Color DrawColor
        {
            get { return Touch.IsPressed ? new Color(Color.ToVector4() * PressedColor.ToVector4()) : Color; }
        }
    }
}
