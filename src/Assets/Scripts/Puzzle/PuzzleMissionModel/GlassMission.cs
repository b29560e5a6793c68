/*
 * Glass goal: the target starts at the number of grid cells holding glass when the mission is
 * built, and each glass-removal event lowers it by one and rechecks the mission.
 */
using UnityEngine;
using UnityEngine.Events;

public class GlassMission : IPuzzleMission
{
    public GlassMission(PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleScore score)
        : base(score)
    {
        type = PuzzleMissionType.Glass;
        int count = 0;
        for (int i = 0; i < PuzzleGrid.Height; i++)
        {
            for (int j = 0; j < PuzzleGrid.Width; j++)
            {
                // The grid is indexed column first, so j is the column and i the row.
                if (grid[j, i].hasGlass)
                {
                    count++;
                }
            }
        }
        targetList.Add(new PuzzleMissionTarget(PuzzleMissionTargetType.Glass, count));
        eventManager.cell.onRemoveGlass.AddListener(OnRemoveGlass);
    }
    private void OnRemoveGlass(PuzzleCell cell)
    {
        PuzzleMissionTarget target = targetList[0];
        target.count--;
        OnChanged();
        onChanged.Invoke(target);
    }
}
