/*
 * Models the level's remaining moves or seconds as a float that counts down to zero;
 * PuzzleLimitFactory builds one of two variants from level data. MoveLimit loses one per move
 * event. TimeLimit loses frame time in Loop while its clock runs; moves or boost selection start
 * the clock, and screen effects pause it. Bonuses and crystal conversion trade units at a per-type
 * rate.
 */
using UnityEngine;
using UnityEngine.Events;

public class PuzzleLimitEvent : UnityEvent<IPuzzleLimit> { }
public abstract class IPuzzleLimit
{
    private float _value;
    private float initialValue;
    private float conversionRate;
    public IPuzzleLimit(float initialValue, float conversionRate)
    {
        this.initialValue = initialValue;
        this.conversionRate = conversionRate;
        onChanged = new PuzzleLimitEvent();
        value = initialValue;
    }
    public PuzzleLimitType type { get; protected set; }
    /// <summary>
    /// Fraction already used: with 30 initial and 12 left, 1 - 12/30 = 0.6.
    /// </summary>
    public float progress
    {
        get
        {
            return 1f - value / initialValue;
        }
    }
    public bool isOver
    {
        get
        {
            return value <= 0f;
        }
    }
    public PuzzleLimitEvent onChanged { get; private set; }
    public float value
    {
        get
        {
            return _value;
        }
        protected set
        {
            // Comparing whole-number parts keeps a timer from firing every frame: 29.98 to 29.96
            // stays at 29 and is silent, while 30.01 to 29.99 fires.
            int oldCount = Mathf.FloorToInt(_value);
            _value = value;
            int newCount = Mathf.FloorToInt(_value);
            if (newCount != oldCount)
            {
                onChanged.Invoke(this);
            }
        }
    }
    public virtual void Loop() { }
    /// <summary>
    /// The conversion rate is 1 for moves and 3 for time, so one bonus unit adds one move or three
    /// seconds.
    /// </summary>
    public void AddExtraBonus(float bonusAmount)
    {
        value += bonusAmount * conversionRate;
    }
    /// <summary>
    /// Spends one conversion unit and reports whether the value stayed non-negative: with 5 moves,
    /// five calls return true and the sixth, reaching -1, returns false.
    /// </summary>
    public bool ConvertToCrystal()
    {
        value -= conversionRate;
        return value >= 0f;
    }
}

public class MoveLimit : IPuzzleLimit
{
    public MoveLimit(PuzzleEventManager eventManager, int value)
        : base(value, 1f)
    {
        type = PuzzleLimitType.Move;
        eventManager.task.onMove.AddListener(OnMove);
    }
    private void OnMove()
    {
        value -= 1f;
    }
}

public static class PuzzleLimitFactory
{
    /// <summary>
    /// Any limitation other than Time, including an unknown value, gives a move limit.
    /// </summary>
    public static IPuzzleLimit Create(PuzzleEventManager eventManager, PuzzleJSON json)
    {
        switch (json.limitation.ToEnum<PuzzleLimitType>())
        {
            case PuzzleLimitType.Time:
                return new TimeLimit(eventManager, json.limit);
            default:
                return new MoveLimit(eventManager, json.limit);
        }
    }
}

public class TimeLimit : IPuzzleLimit
{
    /// <summary>
    /// The clock starts stopped, so no time is lost before the first move or boost selection.
    /// </summary>
    private bool isPlaying;
    public TimeLimit(PuzzleEventManager eventManager, int value)
        : base(value, 3f)
    {
        type = PuzzleLimitType.Time;
        isPlaying = false;
        eventManager.task.onMove.AddListener(OnMove);
        eventManager.boost.onSelect.AddListener(OnSelectBoost);
        eventManager.effect.onPlayScreen.AddListener(OnPlayScreenEffect);
        eventManager.effect.onStopScreen.AddListener(OnStopScreenEffect);
    }
    /// <summary>
    /// Must be called each frame by its owner; Time.deltaTime makes the loss equal to elapsed
    /// seconds.
    /// </summary>
    public override void Loop()
    {
        if (isPlaying)
        {
            value -= Time.deltaTime;
        }
    }
    private void OnMove()
    {
        isPlaying = true;
    }
    private void OnSelectBoost(PuzzleBoostType type)
    {
        isPlaying = true;
    }
    private void OnPlayScreenEffect()
    {
        isPlaying = false;
    }
    private void OnStopScreenEffect()
    {
        isPlaying = true;
    }
}
