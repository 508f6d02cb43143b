namespace Lordator.XNAEngine.Helpers
{
    /// <summary>
    /// Right measures InitialPosition.X from the right edge of the view.
    /// </summary>
    public enum RelatedPositions
    {
        None,
        Right
    }
}
