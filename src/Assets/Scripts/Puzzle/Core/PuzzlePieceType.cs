/// <summary>
/// Kind of a piece
/// </summary>
public enum PuzzlePieceType
{
    Normal,
    Crystal,
    Obstacle,
    Feather
}
