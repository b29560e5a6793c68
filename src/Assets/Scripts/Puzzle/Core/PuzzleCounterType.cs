/// <summary>
/// What a counter obstacle sets off when it breaks
/// </summary>
public enum PuzzleCounterType
{
    None,
    Cross8Way,
    SuperStar,
    LargeVLine,
    LargeHLine,
    LargeCross,
    LargeAround,
    SuperMagical,
    SuperRainbow
}
