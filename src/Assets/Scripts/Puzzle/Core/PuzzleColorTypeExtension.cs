/*
 * Extends PuzzleColorType with a one-to-one mapping from each of six puzzle colors to the mission
 * target value of the same name.
 */
using UnityEngine;

public static class PuzzleColorTypeExtension
{
    public static PuzzleMissionTargetType ToMissionTargetType(this PuzzleColorType type)
    {
        switch (type)
        {
        case PuzzleColorType.White:
            return PuzzleMissionTargetType.White;
        case PuzzleColorType.Pink:
            return PuzzleMissionTargetType.Pink;
        case PuzzleColorType.Yellow:
            return PuzzleMissionTargetType.Yellow;
        case PuzzleColorType.Green:
            return PuzzleMissionTargetType.Green;
        case PuzzleColorType.Blue:
            return PuzzleMissionTargetType.Blue;
        case PuzzleColorType.Black:
            return PuzzleMissionTargetType.Black;
        }

        // Any color value without a case above falls through to None instead of throwing, so
        // callers must handle None.
        return PuzzleMissionTargetType.None;
    }
}
