/*
 * Feather goal: a single target sized from the level's drop count, lowered by one for each removed
 * feather piece, then rechecked and reported.
 */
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
        PuzzleMissionTarget target = targetList[0];
        // Removals past zero keep lowering the count, and isComplete still holds.
        target.count--;
        OnChanged();
        onChanged.Invoke(target);
    }
}
