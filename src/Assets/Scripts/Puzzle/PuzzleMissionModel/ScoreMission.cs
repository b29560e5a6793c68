/*
 * Score-type puzzle mission that passes its PuzzleScore to the base and tags itself as Score.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScoreMission : IPuzzleMission
{
    public ScoreMission(PuzzleScore score)
        : base(score)
    {
        type = PuzzleMissionType.Score;
    }
}
