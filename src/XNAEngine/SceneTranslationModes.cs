namespace Lordator.XNAEngine
{
    /// <summary>
    /// How the next scene comes in: from the right sliding to the left, and so on.
    /// </summary>
    public enum SceneTranslationModes
    {
        None,
        SlideToLeft,
        SlideToRight,
        SlideToTop,
        SlideToBottom
    }
}
