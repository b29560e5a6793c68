using System;

/// <summary>
/// A stage file (JsonUtility): the mission, the limit, the colors, the star scores and the slots of the grid
/// </summary>
[Serializable]
public class PuzzleJSON
{
    public int target;
    public int limitation;
    public int limit;
    public int colorCount;
    public int[] colorIdList;
    public float stonePortion;
    public int targetColorCount;
    public int[] countOfEachTargetId;
    public int[] countOfEachTargetCount;
    public int targetSugarDropsCount;
    public int firstStarScore;
    public int secondStarScore;
    public int thirdStarScore;
    public Slot[] slots;
    public Position[] wall_vertical;
    public Position[] wall_horizontal;

    [Serializable]
    public class Slot
    {
        public Position position;
        public int jelly_level;
        // "Branch", "Block", "Weed", "Counter" or empty
        public string block_type;
        public int block_level;
        public string jam;
        public bool generator;
        public string[] tags;
        public int gravity;
        // x, y < 0: no teleport
        public Position teleport;
        public string chip;
        public int color_id;
    }

    // x from the left, y from the bottom
    [Serializable]
    public class Position
    {
        public int x;
        public int y;
    }
}
