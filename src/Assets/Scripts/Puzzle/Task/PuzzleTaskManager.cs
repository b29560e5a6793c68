/*
 * Drives one resolve phase of the board through repeated calls to Loop. Add starts a phase if none
 * is running. It then initialises a task with the shared grid, managers, mission and solver, plays
 * it, and queues it. Loop advances the queued tasks, refills cells, and moves pieces by drop,
 * teleport, slide and slip, with routeMap holding moves back. Once the board is still and the
 * queue is empty, Loop queues new matches, grows spiders, and then either ends the phase when a
 * hint exists or shuffles. Handlers for crystal explosions, piece removal and moves feed tasks and
 * per-phase flags back in.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PuzzleTaskManager
{
    private PuzzleEventManager eventManager;

    private PuzzleGrid grid;

    private PuzzleEffectManager effectManager;

    private PuzzleSoundManager soundManager;

    private PuzzleHintProvider hintProvider;

    private IPuzzleMission mission;

    private List<IPuzzleTask> taskList;

    private PuzzleSolver solver;
    
    /// <summary>
    /// Indexed [row, column], the reverse of the grid indexer [column, row]. Loop clears and
    /// rebuilds it on every pass to mark cells that pieces may still travel through.
    /// </summary>
    private bool[,] routeMap;

    /// <summary>
    /// Per-phase flags that Begin resets: moved comes from the onMove event, spiderRemoved from
    /// removing any spider, and spiderIncreased blocks a second spider growth in the same phase.
    /// </summary>
    private bool moved;
    private bool spiderRemoved;
    private bool spiderIncreased;

    public PuzzleTaskManager(PuzzleEventManager eventManager, PuzzleGrid grid, PuzzleEffectManager effectManager, PuzzleSoundManager soundManager, PuzzleHintProvider hintProvider, IPuzzleMission mission)
    {
        this.eventManager = eventManager;
        this.grid = grid;
        this.effectManager = effectManager;
        this.soundManager = soundManager;
        this.hintProvider = hintProvider;
        this.mission = mission;
        this.taskList = new List<IPuzzleTask>();

        this.solver = new PuzzleSolver(grid);
        this.routeMap = new bool[PuzzleGrid.Height, PuzzleGrid.Width];

        this.isPlaying = false;

        // Explosions and removals raised while tasks damage pieces come back here, where they
        // queue more tasks or set flags.
        this.eventManager.piece.onExplode.AddListener(this.OnExplodeCrystal);
        this.eventManager.piece.onRemove.AddListener(this.OnRemovePiece);
        this.eventManager.task.onMove.AddListener(this.OnMove);
    }

    public bool isPlaying
    {
        get;
        private set;
    }

    public void Add(IPuzzleTask task)
    {
        // The first Add of a phase resets the flags and raises onBegin; later Adds join the phase
        // already running.
        if (!this.isPlaying)
        {
            this.Begin();
        }

        // Init must come before Play because tasks use the grid and solver inside Play. Play runs
        // at once, and the task's first Loop comes on a later pass.
        task.Init(this, this.eventManager, this.grid, this.effectManager, this.soundManager, this.mission, this.solver);
        task.Play();
        this.taskList.Add(task);
    }

    private void Begin()
    {
        this.moved = false;
        this.spiderRemoved = false;
        this.spiderIncreased = false;
        this.isPlaying = true;

        Debug.Log("Task.Begin");

        this.eventManager.task.onBegin.Invoke();
    }

    public void Loop()
    {
        if (!this.isPlaying)
        {
            return;
        }

        // Walking backwards keeps RemoveAt from skipping the next task. Tasks appended during this
        // pass, for example by explosion events raised inside a task's Loop, sit above the
        // starting index and first loop on the next pass.
        for (int i = this.taskList.Count - 1; i >= 0; i--)
        {
            IPuzzleTask task = this.taskList[i];

            if (task.isPlaying)
            {
                task.Loop();
            }
            else
            {
                // A finished task is removed on the first pass that sees its isPlaying false, not
                // at the moment it stopped.
                this.taskList.RemoveAt(i);
            }
        }

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];

                if (!cell.exists)
                {
                    continue;
                }

                if (cell.hasPiece)
                {
                    // A droppable Feather piece resting on a collector cell is marked and removed
                    // with zero damage and no visual effect.
                    if (cell.featherCollector && cell.piece.type == PuzzlePieceType.Feather && cell.piece.droppable)
                    {
                        cell.piece.SetMark();
                        cell.piece.TakeDamage(0, PuzzleRemoveEffectType.None, false);
                    }
                }
                else
                {
                    // An empty generator cell with space gets a fresh random piece on every pass,
                    // so refilling keeps going while the board settles.
                    if (cell.pieceGenerator && cell.hasSpace)
                    {
                        PuzzlePiece piece = this.grid.pieceManager.GenerateRandomPiece();
                        piece.Add(cell, 60.0f);
                    }
                }
            }
        }

        // Cleared in full on every pass, so no route mark carries over from a previous pass.
        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                this.routeMap[row, column] = false;
            }
        }

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];
            
                // Pieces under ivy or not droppable never move in this pass or in any of the
                // passes below.
                if (cell.hasIvy || !cell.hasPiece || !cell.piece.droppable)
                {
                    continue;
                }

                // Straight drops run first, and routeMap never holds them back.
                if (cell.hasDropSpace)
                {
                    cell.piece.view.Move(cell.dropDestination, true, true);
                }
            }
        }

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];

                // Marks the whole drop chain starting from each occupied or generator cell, so the
                // teleports and slides below avoid cells that falling pieces still need.
                if (cell.hasPiece || cell.pieceGenerator)
                {
                    this.CheckDropRoute(cell);                    
                }
            }
        }

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];
            
                if (cell.hasIvy || !cell.hasPiece || !cell.piece.droppable)
                {
                    continue;
                }

                // A teleport waits while its destination lies on a drop route, for example below a
                // column that a generator still feeds.
                if (cell.hasTeleportSpace && !this.routeMap[cell.teleportDestination.row, cell.teleportDestination.column])
                {
                    cell.piece.view.Teleport(cell.teleportDestination);
                }
            }
        }

        // End of Rearrange

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];

                // Teleport entry cells are unmarked first because CheckTeleportRoute returns at
                // once on a marked cell; re-marking then follows both the drop chain and the
                // teleport chain onward from there.
                if (this.routeMap[row, column] && cell.teleportDestination != null)
                {
                    this.routeMap[row, column] = false;
                    this.CheckTeleportRoute(cell);
                }
            }
        }

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];
            
                if (cell.hasIvy || !cell.hasPiece || !cell.piece.droppable)
                {
                    continue;
                }

                // Left is tried before right, and a piece slides only into a cell that no route
                // has claimed.
                if (cell.hasLeftSlideSpace && !this.routeMap[cell.leftSlideDestination.row, cell.leftSlideDestination.column])
                {
                    cell.piece.view.Move(cell.leftSlideDestination, false, true);
                }
                else if (cell.hasRightSlideSpace && !this.routeMap[cell.rightSlideDestination.row, cell.rightSlideDestination.column])
                {
                    cell.piece.view.Move(cell.rightSlideDestination, false, true);
                }
            }
        }

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];

                // Runs after the slide moves on every cell. It marks the slide targets of pieces
                // that can still slide, and these marks can hold back the slip pass below.
                this.CheckSlideRoute(cell);
            }
        }

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];
            
                if (cell.hasIvy || !cell.hasPiece || !cell.piece.droppable)
                {
                    continue;
                }

                // A slip is checked against the mark on the slide target's own drop destination,
                // not on the target itself, so it waits when the cell below that target is
                // claimed.
                if (cell.hasLeftSlipSpace && !this.routeMap[cell.leftSlideDestination.dropDestination.row, cell.leftSlideDestination.dropDestination.column])
                {
                    cell.piece.view.Move(cell.leftSlideDestination, false, true);
                }
                else if (cell.hasRightSlipSpace && !this.routeMap[cell.rightSlideDestination.dropDestination.row, cell.rightSlideDestination.dropDestination.column])
                {
                    cell.piece.view.Move(cell.rightSlideDestination, false, true);
                }
            }
        }

        // End of Rerange (Slide)
        
        if (this.IsGridStable() && this.taskList.Count == 0)
        {
            // Only a still board with an empty queue is scanned, and each solution found becomes
            // its own match task.
            PuzzleSolution[] list = this.solver.SolveAll();

            if (list.Length > 0)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    PuzzleSolution solution = list[i];
                    this.Add(new MatchPieceTask(solution));
                }
            }

            if (this.taskList.Count == 0)
            {
                // Spiders grow at most once per phase, and only after a move in which no spider
                // was removed.
                if (moved && !spiderRemoved && !spiderIncreased)
                {
                    IncreaseSpider();
                }

                PuzzleHint hint = this.solver.Hint();

                // A hint ends the phase. Without a hint the board is shuffled and the phase keeps
                // running, so Loop returns here once the shuffle and any matches it creates have
                // settled.
                if (hint != null)
                {
                    this.hintProvider.Reset(hint);
                    this.isPlaying = false;

                    Debug.Log("Task.End");

                    this.eventManager.task.onEnd.Invoke();
                }
                else
                {
                    this.Add(new ShuffleTask());
                }
            }
        }
    }

    private void CheckDropRoute(PuzzleCell cell)
    {
        // The mark check lets each cell be stepped into at most once per pass, so a cycle of drop
        // destinations cannot recurse forever.
        if (this.routeMap[cell.row, cell.column])
        {
            return;
        }

        this.routeMap[cell.row, cell.column] = true;

        // The cell is marked even when the chain stops at it, so a cell holding an unswappable
        // piece still counts as part of the route.
        if (cell.hasIvy || (cell.hasPiece && !cell.piece.swappable) || !cell.dropDestination)
        {
            return;
        }

        this.CheckDropRoute(cell.dropDestination);
    }

    private void CheckTeleportRoute(PuzzleCell cell)
    {
        if (this.routeMap[cell.row, cell.column])
        {
            return;
        }

        this.routeMap[cell.row, cell.column] = true;

        if (cell.hasIvy || (cell.hasPiece && !cell.piece.swappable))
        {
            return;
        }

        // Unlike a drop route, a teleport route branches: both the cell below and the teleport
        // target are followed.
        if (cell.dropDestination != null)
        {
            this.CheckTeleportRoute(cell.dropDestination);
        }

        if (cell.teleportDestination != null)
        {
            this.CheckTeleportRoute(cell.teleportDestination);
        }
    }

    private void CheckSlideRoute(PuzzleCell cell)
    {
        if (!cell.hasPiece)
        {
            return;
        }

        // Empty cells, pieces under ivy, unswappable pieces and pieces whose view is stuck mark
        // nothing.
        if (cell.hasIvy || !cell.piece.swappable)
        {
            return;
        }

        if (cell.leftSlideDestination != null && !cell.piece.view.stuck)
        {
            this.routeMap[cell.leftSlideDestination.row, cell.leftSlideDestination.column] = true;
        }

        if (cell.rightSlideDestination != null && !cell.piece.view.stuck)
        {
            this.routeMap[cell.rightSlideDestination.row, cell.rightSlideDestination.column] = true;
        }
    }

    /// <summary>
    /// Empty cells never count against stability, so a grid with no pieces at all reports true.
    /// </summary>
    private bool IsGridStable()
    {
        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];
            
                if (!cell.hasPiece)
                {
                    continue;
                }

                if (!cell.stable)
                {
                    return false;
                }
            }
        }
        
        return true;
    }

    private void IncreaseSpider()
    {
        // Set before the search, so the phase uses up its growth even when no neighbour qualifies.
        this.spiderIncreased = true;

        List<PuzzleCell> list = new List<PuzzleCell>();

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];
            
                // Candidates are the orthogonal neighbours of each spider that hold a Normal piece
                // not under ivy.
                if (!cell.hasPiece || cell.piece.obstacleType != PuzzleObstacleType.Spider)
                {
                    continue;
                }

                if (column > 0)
                {
                    PuzzleCell sibling = this.grid[column - 1, row];

                    if (sibling.hasPiece && !sibling.hasIvy && sibling.piece.type == PuzzlePieceType.Normal)
                    {
                        list.Add(sibling);
                    }
                }

                if (column < 7)
                {
                    PuzzleCell sibling = this.grid[column + 1, row];

                    if (sibling.hasPiece && !sibling.hasIvy && sibling.piece.type == PuzzlePieceType.Normal)
                    {
                        list.Add(sibling);
                    }
                }

                if (row > 0)
                {
                    PuzzleCell sibling = this.grid[column, row - 1];

                    if (sibling.hasPiece && !sibling.hasIvy && sibling.piece.type == PuzzlePieceType.Normal)
                    {
                        list.Add(sibling);
                    }
                }

                if (row < 8)
                {
                    PuzzleCell sibling = this.grid[column, row + 1];

                    if (sibling.hasPiece && !sibling.hasIvy && sibling.piece.type == PuzzlePieceType.Normal)
                    {
                        list.Add(sibling);
                    }
                }
            }
        }

        // A cell next to two spiders is listed twice, which doubles its chance of being chosen.
        // Random.Range with int arguments excludes the upper bound, so the index stays inside the
        // list.
        if (list.Count > 0)
        {
            PuzzleCell cell = list[UnityEngine.Random.Range(0, list.Count)];
            cell.piece.MutateSpider();
            this.soundManager.spider_increase.Play();
        }
    }

    /// <summary>
    /// Repeats for up to 60 rounds, or until SolveAll finds nothing. Each round calls
    /// MutateRandomNormal on every third Normal piece of each solution, at indices 2, 5, 8 and so
    /// on; in a three-piece match only index 2 is touched.
    /// </summary>
    public void Adjust()
    {
        int tryCount = 60;

        while (tryCount > 0)
        {
            tryCount--;

            PuzzleSolution[] list = this.solver.SolveAll();

            if (list.Length == 0)
            {
                break;
            }

            for (int i = 0; i < list.Length; i++)
            {
                PuzzlePiece[] pieceList = list[i].ToArray();
                
                for (int j = 2; j < pieceList.Length; j += 3)
                {
                    PuzzlePiece piece = pieceList[j];
                    
                    if (piece.type == PuzzlePieceType.Normal)
                    {
                        piece.MutateRandomNormal();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A piece can carry both a crystal type and a counter type, and then both switches queue a
    /// task; values not listed queue nothing.
    /// </summary>
    private void OnExplodeCrystal(PuzzlePiece piece)
    {
        PuzzleCell origin = this.grid[piece.column, piece.row];

        switch (piece.crystalType)
        {
        case PuzzleCrystalType.Hline:
            this.Add(new CrossCrystalTask(origin, null, true, false, false, piece.crystalPower, 0));
            break;
        case PuzzleCrystalType.Vline:
            this.Add(new CrossCrystalTask(origin, null, false, true, false, piece.crystalPower, 0));
            break;
        case PuzzleCrystalType.Cross:
            this.Add(new CrossCrystalTask(origin, null, true, true, false, piece.crystalPower, 0));
            break;
        case PuzzleCrystalType.Around:
            this.Add(new AroundCrystalTask(origin, null, false, piece.crystalPower, 0));
            break;
        case PuzzleCrystalType.Star:
            this.Add(new StarCrystalTask(origin, null, 1, PuzzleCrystalType.None, piece.crystalPower, 0));
            break;
        case PuzzleCrystalType.Magical:
            // A Magical crystal that explodes here, with no swap partner, gets a random colour
            // from the piece manager.
            this.Add(new MagicalCrystalTask(origin, null, this.grid.pieceManager.GetRandomColor(), PuzzleCrystalType.None, piece.crystalPower, 0));
            break;
        case PuzzleCrystalType.Rainbow:
            this.Add(new RainbowCrystalTask(origin, null, PuzzleCrystalType.None, piece.crystalPower, 0));
            break;
        }

        switch (piece.counterType)
        {
        case PuzzleCounterType.Cross8Way:
            this.Add(new CrossCrystalTask(origin, null, true, true, true, PuzzleCrystalPower.MixCrossCross, PuzzleCrystalPower.BonusCrossCross));
            break;
        case PuzzleCounterType.SuperStar:
            this.Add(new StarCrystalTask(origin, null, 6, PuzzleCrystalType.None, PuzzleCrystalPower.MixStarStar, PuzzleCrystalPower.BonusStarStar));
            break;
        case PuzzleCounterType.LargeVLine:
            this.Add(new LargeCrossCrystalTask(origin, null, false, true, PuzzleCrystalPower.MixAroundVline, PuzzleCrystalPower.BonusAroundXline));
            break;
        case PuzzleCounterType.LargeHLine:
            this.Add(new LargeCrossCrystalTask(origin, null, true, false, PuzzleCrystalPower.MixAroundHline, PuzzleCrystalPower.BonusAroundXline));
            break;
        case PuzzleCounterType.LargeCross:
            this.Add(new LargeCrossCrystalTask(origin, null, true, true, PuzzleCrystalPower.MixAroundCross, PuzzleCrystalPower.BonusAroundCross));
            break;
        case PuzzleCounterType.LargeAround:
            this.Add(new AroundCrystalTask(origin, null, true, PuzzleCrystalPower.MixAroundAround, PuzzleCrystalPower.BonusAroundAround));
            break;
        case PuzzleCounterType.SuperMagical:
            this.Add(new SuperMagicalCrystalTask(origin, null));
            break;
        case PuzzleCounterType.SuperRainbow:
            this.Add(new RainbowCrystalTask(origin, null, PuzzleCrystalType.Rainbow, PuzzleCrystalPower.MixRainbowRainbow, PuzzleCrystalPower.BonusRainbowRainbow));
            break;
        }
    }

    private void OnRemovePiece(PuzzlePiece piece)
    {
        // Any spider removal during the phase blocks spider growth when the phase ends.
        if (piece.obstacleType == PuzzleObstacleType.Spider)
        {
            this.spiderRemoved = true;
        }
    }

    private void OnMove()
    {
        // Raised by SwapTask only when a swap counts as a move; boost swaps never set it.
        this.moved = true;
    }
}
