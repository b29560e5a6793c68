/*
 * Base for level goals. It holds a list of counted targets and marks the level clear when every
 * target has reached zero and the score has at least one star. Subclasses add targets and call
 * OnChanged after each change. Star events run the same check, since the last star can finish a
 * mission whose targets are already done.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class PuzzleMissionEvent : UnityEvent<PuzzleMissionTarget> { }

public abstract class IPuzzleMission
{
    private PuzzleScore score;
    protected List<PuzzleMissionTarget> targetList;
    public IPuzzleMission(PuzzleScore score)
    {
        this.score = score;
        targetList = new List<PuzzleMissionTarget>();
        isClear = false;
        isComplete = false;
        onChanged = new PuzzleMissionEvent();
        score.onReceiveStar.AddListener(OnReceiveStar);
    }
    public PuzzleMissionType type { get; protected set; }
    public bool isClear { get; protected set; }
    public bool isComplete { get; protected set; }
    public PuzzleMissionTarget this[int index]
    {
        get
        {
            return targetList[index];
        }
    }
    public int Count
    {
        get
        {
            return targetList.Count;
        }
    }
    public PuzzleMissionEvent onChanged { get; private set; }
    private void OnReceiveStar(PuzzleScore score)
    {
        OnChanged();
    }
    /// <summary>
    /// Only recomputes the flags; subclasses raise onChanged themselves with the target that moved.
    /// </summary>
    protected void OnChanged()
    {
        bool allComplete = true;
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i].isComplete == false)
            {
                allComplete = false;
                break;
            }
        }
        // An empty target list counts as all complete, so only the star rule applies.
        isClear = allComplete && score.stars >= 1;
        isComplete = allComplete && score.stars >= 1;
    }
}
