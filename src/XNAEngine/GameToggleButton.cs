using System;
using Microsoft.Xna.Framework;

namespace Lordator.XNAEngine
{
    /// <summary>
    /// A button that flips IsChecked on a tap and raises Switched; setting IsChecked in code
    /// raises nothing. An unchecked button is drawn dimmed.
    /// </summary>
    public class GameToggleButton : GameButton
    {
        public event EventHandler Switched;
        public bool IsChecked { get; set; }

        public GameToggleButton(string assetFile) : base(assetFile)
        {
            OnClick += () =>
            {
                IsChecked = !IsChecked;
                Switched?.Invoke(this, EventArgs.Empty);
            };
        }

        protected override Color DrawColor
        {
            get { return IsChecked ? base.DrawColor : base.DrawColor * 0.4f; }
        }
    }
}
