/// <summary>
/// Direction pieces drop to in a cell (the stage file's gravity)
/// </summary>
public enum PuzzleGravityType
{
    Bottom,
    Top,
    Left,
    Right
}
