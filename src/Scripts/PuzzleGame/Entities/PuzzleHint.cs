/// <summary>
/// Groups two pieces, source and target, with a PuzzleSolution.
/// </summary>
public class PuzzleHint
{
    public PuzzlePiece source;

    public PuzzlePiece target;

    public PuzzleSolution solution;
}
