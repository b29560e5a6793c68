// The stage file's limitation
public enum PuzzleLimitType
{
    Move,
    Time
}
