namespace Lordator.IBooks.FunnyAnimals.Enums
{
    /// <summary>
    /// What a page does with a tap: learning the animals, a quiz question (by name or by sound),
    /// waiting for the next question, or the puzzle that follows.
    /// </summary>
    public enum PageMode
    {
        Learning,
        Answering,
        QuizName,
        QuizSound,
        Puzzle
    }
}
