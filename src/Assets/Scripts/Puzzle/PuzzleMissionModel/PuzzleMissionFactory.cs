/*
 * Builds the mission for the level's target kind and defines the counted target that each mission
 * tracks. Grid-based missions count their starting obstacles from the grid, and color and feather
 * missions read their counts from level data. Any unmatched kind gives a score mission.
 */
using UnityEngine;
using UnityEngine.Events;

public static class PuzzleMissionFactory
{
    public static IPuzzleMission Create(PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleJSON json, PuzzleScore score)
    {
        switch (json.target.ToEnum<PuzzleMissionType>())
        {
            case PuzzleMissionType.Glass:
                return new GlassMission(eventManager, grid, score);
            case PuzzleMissionType.Stone:
                return new StoneMission(eventManager, grid, score);
            case PuzzleMissionType.Color:
                return new ColorMission(eventManager, json, score);
            case PuzzleMissionType.Feather:
                return new FeatherMission(eventManager, json, score);
            case PuzzleMissionType.Mana:
                return new ManaMission(eventManager, grid, score);
            default:
                return new ScoreMission(score);
        }
    }
}

public class PuzzleMissionTarget
{
    private safeint _count;
    public PuzzleMissionTarget(PuzzleMissionTargetType type, int count)
    {
        this.type = type;
        _count = new safeint(count);
    }
    public PuzzleMissionTargetType type { get; private set; }
    public bool isComplete
    {
        get
        {
            // A target counts as done once its count is zero or below.
            return _count.value <= 0;
        }
    }
    public int count
    {
        get
        {
            return _count.value;
        }
        // Missions lower the count through this setter, by one per matching event.
        set
        {
            _count.value = value;
        }
    }
}
