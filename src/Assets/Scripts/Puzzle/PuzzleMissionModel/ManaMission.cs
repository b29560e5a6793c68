/*
 * Mana goal: the target counts existing cells not yet covered by mana, and each mana-spread event
 * lowers it by one and rechecks the mission.
 */
using UnityEngine;
using UnityEngine.Events;

public class ManaMission : IPuzzleMission
{
    public ManaMission(PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleScore score)
        : base(score)
    {
        type = PuzzleMissionType.Mana;
        int count = 0;
        for (int i = 0; i < PuzzleGrid.Height; i++)
        {
            for (int j = 0; j < PuzzleGrid.Width; j++)
            {
                PuzzleCell cell = grid[j, i];
                // Cells that don't exist are left out, so holes in the board never need mana.
                if (cell.exists && cell.hasMana == false)
                {
                    count++;
                }
            }
        }
        targetList.Add(new PuzzleMissionTarget(PuzzleMissionTargetType.Mana, count));
        eventManager.cell.onSpreadMana.AddListener(OnSpreadMana);
    }
    private void OnSpreadMana(PuzzleCell cell)
    {
        PuzzleMissionTarget target = targetList[0];
        target.count--;
        OnChanged();
        onChanged.Invoke(target);
    }
}
