// The stage file's target
public enum PuzzleMissionType
{
    Score,
    Glass,
    Stone,
    Color,
    Feather = 4,
    Mana = 5
}
