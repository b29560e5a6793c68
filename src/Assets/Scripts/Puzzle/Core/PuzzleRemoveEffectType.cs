/// <summary>
/// Effect played when a piece is removed
/// </summary>
public enum PuzzleRemoveEffectType
{
    None,
    Normal,
    Crystal,
    Rainbow
}
