namespace Lordator.IBooks.Helpers
{
    public static class TileUpdater
    {
        /// <summary>
        /// The live-tile hook of other platforms; Android has no tile to update.
        /// </summary>
        public static void UpdateTile()
        {
        }
    }
}
