using UnityEngine;
using UnityEngine.Events;

public class FeatherMission : IPuzzleMission
{
    public FeatherMission(PuzzleEventManager eventManager, PuzzleJSON json, PuzzleScore score)
        : base(score)
    {
        type = PuzzleMissionType.Feather;
        targetList.Add(new PuzzleMissionTarget(PuzzleMissionTargetType.Feather, json.targetSugarDropsCount));
        eventManager.piece.onRemove.AddListener(OnRemovePiece);
    }
    private void OnRemovePiece(PuzzlePiece piece)
    {
        if (piece.type != PuzzlePieceType.Feather)
        {
            return;
        }
        PuzzleMissionTarget puzzleMissionTarget = targetList[0];
        puzzleMissionTarget.count--;
        OnChanged();
        onChanged.Invoke(puzzleMissionTarget);
    }
}
