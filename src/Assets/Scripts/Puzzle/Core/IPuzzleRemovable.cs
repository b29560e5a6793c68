/// <summary>
/// Something on the grid that a task marks and damages (a piece, or a cell's ivy)
/// </summary>
public interface IPuzzleRemovable
{
    int column { get; }

    int row { get; }

    bool mutatable { get; }

    void TakeDamage(int score, PuzzleRemoveEffectType effectType, bool canSpreadMana);
}
