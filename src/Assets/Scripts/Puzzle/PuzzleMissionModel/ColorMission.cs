using UnityEngine;
using UnityEngine.Events;

public class ColorMission : IPuzzleMission
{
    public ColorMission(PuzzleEventManager eventManager, PuzzleJSON json, PuzzleScore score)
        : base(score)
    {
        type = PuzzleMissionType.Color;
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
        PuzzleMissionTargetType puzzleMissionTargetType = piece.color.ToMissionTargetType();
        if (puzzleMissionTargetType == PuzzleMissionTargetType.None)
        {
            return;
        }
        for (int i = 0; i < targetList.Count; i++)
        {
            PuzzleMissionTarget puzzleMissionTarget = targetList[i];
            if (puzzleMissionTarget.type == puzzleMissionTargetType)
            {
                puzzleMissionTarget.count--;
                OnChanged();
                onChanged.Invoke(puzzleMissionTarget);
                break;
            }
        }
    }
}
