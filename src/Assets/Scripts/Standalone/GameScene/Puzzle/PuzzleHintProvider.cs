/// <summary>
/// Times a hint for the current board. Reset stores a hint and starts a countdown of 0.5 s when
/// autoPlay is on or 5 s otherwise. Loop, called repeatedly, subtracts deltaTime and fires once
/// when the timer reaches zero: it either raises the swap event for the hint's source and target
/// cells or highlights the solution pieces, skipping null ones. It does not fire again until the
/// next Reset. Any task beginning removes the highlights and drops the hint, and the timer starts
/// at -1 so Loop stays idle before Reset.
/// </summary>
public class PuzzleHintProvider
{
    private PuzzleEventManager eventManager;
    private PuzzleGrid grid;
    private PuzzleHint hint;
    private float timer;
    private bool autoPlay;

    public PuzzleHintProvider(PuzzleEventManager eventManager, PuzzleGrid grid, bool autoPlay)
    {
        this.eventManager = eventManager;
        this.grid = grid;
        this.hint = null;
        this.timer = -1;
        this.autoPlay = autoPlay;
        this.eventManager.task.onBegin.AddListener(OnBeginTask);
    }

    public bool hasHint { get { return hint != null; } }

    private void OnBeginTask()
    {
        if (hint != null)
        {
            foreach (PuzzlePiece piece in hint.solution.ToArray())
            {
                if (piece != null)
                {
                    piece.view.Hint(false);
                }
            }
            hint = null;
        }
    }

    public void Loop()
    {
        if (hint != null && timer > 0f)
        {
            timer -= UnityEngine.Time.deltaTime;
            if (timer <= 0f)
            {
                if (autoPlay)
                {
                    eventManager.swap.onSwap.Invoke(grid[hint.source.column, hint.source.row], grid[hint.target.column, hint.target.row]);
                }
                else
                {
                    foreach (PuzzlePiece piece in hint.solution.ToArray())
                    {
                        if (piece != null)
                        {
                            piece.view.Hint(true);
                        }
                    }
                }
            }
        }
    }

    public void Reset(PuzzleHint hint)
    {
        this.hint = hint;
        this.timer = autoPlay ? 0.5f : 5f;
    }
}
