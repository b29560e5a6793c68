using System.Collections.Generic;

/// <summary>
/// A task of the PuzzleTaskManager: played once when added, then looped every frame until it stops playing
/// </summary>
public abstract class IPuzzleTask
{
    protected PuzzleTaskManager taskManager;

    protected PuzzleEventManager eventManager;

    protected PuzzleGrid grid;

    protected PuzzleEffectManager effectManager;

    protected PuzzleSoundManager soundManager;

    protected IPuzzleMission mission;

    protected PuzzleSolver solver;

    public bool isPlaying { get; protected set; }

    // frames looped so far: 1 in the first Loop
    public int currentFrame { get; private set; }

    public void Init(PuzzleTaskManager taskManager, PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleEffectManager effectManager, PuzzleSoundManager soundManager, IPuzzleMission mission, PuzzleSolver solver)
    {
        this.taskManager = taskManager;
        this.eventManager = eventManager;
        this.grid = grid;
        this.effectManager = effectManager;
        this.soundManager = soundManager;
        this.mission = mission;
        this.solver = solver;
    }

    public virtual void Play()
    {
        this.isPlaying = true;
        this.currentFrame = 0;
    }

    public virtual void Loop()
    {
        this.currentFrame++;
    }

    // a random piece that a bonus may turn into a crystal (null: none)
    protected PuzzlePiece RandomMutatablePiece()
    {
        List<PuzzleCell> cellList = new List<PuzzleCell>();

        for (int r = 0; r < PuzzleGrid.Height; r++)
        {
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (cell.hasPiece && !cell.hasIvy && cell.piece.mutatable && cell.piece.droppable)
                {
                    cellList.Add(cell);
                }
            }
        }

        return cellList.Count > 0 ? cellList[UnityEngine.Random.Range(0, cellList.Count)].piece : null;
    }
}
