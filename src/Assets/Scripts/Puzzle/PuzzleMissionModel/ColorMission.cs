/*
 * Color goal: one target per required piece color, read from parallel level-data arrays, each
 * lowered when a normal piece of that color is removed.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColorMission : IPuzzleMission
{
    public ColorMission(PuzzleEventManager eventManager, PuzzleJSON json, PuzzleScore score)
        : base(score)
    {
        type = PuzzleMissionType.Color;
        // Entry i of the id array and the count array describe the same target, so both must hold
        // at least targetColorCount entries.
        for (int i = 0; i < json.targetColorCount; i++)
        {
            int number = json.countOfEachTargetId[i];
            int count = json.countOfEachTargetCount[i];
            targetList.Add(new PuzzleMissionTarget(number.ToEnum<PuzzleMissionTargetType>(), count));
        }
        eventManager.piece.onRemove.AddListener(OnRemovePiece);
    }
    private void OnRemovePiece(PuzzlePiece piece)
    {
        if (piece.type != PuzzlePieceType.Normal)
        {
            return;
        }
        PuzzleMissionTargetType targetType = piece.color.ToMissionTargetType();
        if (targetType == PuzzleMissionTargetType.None)
        {
            return;
        }
        // Only the first target of the matching type is lowered; a count may go below zero and
        // still reads as complete.
        for (int i = 0; i < targetList.Count; i++)
        {
            PuzzleMissionTarget target = targetList[i];
            if (target.type == targetType)
            {
                target.count--;
                OnChanged();
                onChanged.Invoke(target);
                break;
            }
        }
    }
}
