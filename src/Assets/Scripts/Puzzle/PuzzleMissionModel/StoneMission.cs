/*
 * Stone goal: the target starts at the number of pieces carrying the stone obstacle, and each
 * removed stone piece lowers it and rechecks the mission.
 */
using UnityEngine;
using UnityEngine.Events;

public class StoneMission : IPuzzleMission
{
    public StoneMission(PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleScore score)
        : base(score)
    {
        type = PuzzleMissionType.Stone;
        int count = 0;
        for (int i = 0; i < PuzzleGrid.Height; i++)
        {
            for (int j = 0; j < PuzzleGrid.Width; j++)
            {
                PuzzleCell cell = grid[j, i];
                // hasPiece is checked first so cell.piece is read only when a piece is present.
                if (cell.hasPiece && cell.piece.obstacleType == PuzzleObstacleType.Stone)
                {
                    count++;
                }
            }
        }
        targetList.Add(new PuzzleMissionTarget(PuzzleMissionTargetType.Stone, count));
        eventManager.piece.onRemove.AddListener(OnRemovePiece);
    }
    private void OnRemovePiece(PuzzlePiece piece)
    {
        // Removal is judged by obstacle type, not piece type, the same way stones were counted.
        if (piece.obstacleType != PuzzleObstacleType.Stone)
        {
            return;
        }
        PuzzleMissionTarget target = targetList[0];
        target.count--;
        OnChanged();
        onChanged.Invoke(target);
    }
}
