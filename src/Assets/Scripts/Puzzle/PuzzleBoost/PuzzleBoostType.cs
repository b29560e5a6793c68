// In-game boost items (their goods ids)
public enum PuzzleBoostType
{
    None = 0,
    Wand = 1,
    Powder = 2,
    Circle = 3,
    Broom = 4
}
