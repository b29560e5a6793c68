/// <summary>
/// Kind of a crystal (None first: PuzzlePiece.MutateRandomCrystal picks from 1)
/// </summary>
public enum PuzzleCrystalType
{
    None = 0,
    Vline,
    Hline,
    Cross,
    Around,
    Star,
    Magical,
    Rainbow
}
