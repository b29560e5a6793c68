/// <summary>
/// Color of a piece (the stage file's color ids are 1..6)
/// </summary>
public enum PuzzleColorType
{
    None = 0,
    White = 1,
    Pink = 2,
    Yellow = 3,
    Green = 4,
    Blue = 5,
    Black = 6,
    Rainbow
}
