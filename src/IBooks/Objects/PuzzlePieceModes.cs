/*
 * Motion states of a puzzle piece; PuzzlePiece itself switches between InMove and InGame.
 */
namespace Lordator.IBooks.Objects
{
    public enum PuzzlePieceModes
    {
        None,
        InPlace,
        InMove,
        InGame
    }
}
