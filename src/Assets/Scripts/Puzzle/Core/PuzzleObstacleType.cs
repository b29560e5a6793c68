/// <summary>
/// Kind of an obstacle piece
/// </summary>
public enum PuzzleObstacleType
{
    None,
    Bat,
    Spider,
    Stone,
    Counter
}
