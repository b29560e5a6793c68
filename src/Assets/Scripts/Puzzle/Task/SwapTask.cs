/*
 * Carries out a swap of two cells, made by the player or by a boost. The constructor records both
 * pieces and picks one of three paths. Two crystals mix; a Magical crystal paired with a Normal
 * piece fires in that piece's colour; anything else is a plain swap. Each path acts on fixed
 * values of currentFrame: frame 1 locks the cells and swaps the views, and frame 10 decides the
 * result. A plain swap that made no match swaps back and ends on frame 20. Follow-up work goes to
 * the task manager as new tasks, and a counted move raises onMove.
 */
using UnityEngine;

public class SwapTask : IPuzzleTask
{
    private PuzzleCell source;

    private PuzzleCell target;

    /// <summary>
    /// In boost mode the swap is never mixed or magical. It skips the CanSwap check, always takes
    /// the plain path, never swaps back, and never raises onMove.
    /// </summary>
    private bool inBoost;

    /// <summary>
    /// Captured at construction, before any view moves. Either piece may be null when its cell is
    /// empty, which only the plain path handles.
    /// </summary>
    private PuzzlePiece sourcePiece;

    private PuzzlePiece targetPiece;

    private bool isMix;

    private bool isMagical;

    private PuzzleColorType magicalColor;

    public SwapTask(PuzzleCell source, PuzzleCell target, bool inBoost)
    {
        this.source = source;
        this.target = target;

        this.inBoost = inBoost;
    
        this.sourcePiece = source.hasPiece ? source.piece : null;
        this.targetPiece = target.hasPiece ? target.piece : null;

        this.isMix = false;
        this.isMagical = false;
        this.magicalColor = PuzzleColorType.None;

        // Both pieces must exist for a mix or magical swap, so LoopMix and LoopMagical use them
        // without null checks.
        if (!this.inBoost && source.hasPiece && target.hasPiece)
        {
            this.isMix = (source.piece.type == PuzzlePieceType.Crystal) && (target.piece.type == PuzzlePieceType.Crystal);

            // Two crystals set isMix and fail both magical tests, since neither side is Normal. A
            // Magical crystal paired with a Normal piece takes that piece's colour, whichever side
            // the crystal is on.
            if ((source.piece.crystalType == PuzzleCrystalType.Magical) && (target.piece.type == PuzzlePieceType.Normal))
            {
                this.isMagical = true;
                this.magicalColor = target.piece.color;
            }
            else if ((source.piece.type == PuzzlePieceType.Normal) && (target.piece.crystalType == PuzzleCrystalType.Magical))
            {
                this.isMagical = true;
                this.magicalColor = source.piece.color;
            }
        }
    }

    public override void Play ()
    {
        base.Play ();
        
        // A rejected player swap stops before its first Loop; boost swaps bypass the check.
        if (!this.inBoost && !this.grid.CanSwap(source, target))
        {
            this.isPlaying = false;
        }
    }

    public override void Loop ()
    {
        base.Loop ();

        // isMix is tested first, although the constructor never sets both flags together.
        if (this.isMix)
        {
            this.LoopMix();
        }
        else if (this.isMagical)
        {
            this.LoopMagical();
        }
        else
        {
            this.LoopNormal();
        }
    }

    private void LoopMix()
    {
        // Frames other than 1 and 10 do nothing.
        switch (this.currentFrame)
        {
        case 1:
            // Both cells stay locked from the moment the views swap until the result is decided on
            // frame 10.
            this.source.Lock();
            this.target.Lock();

            this.sourcePiece.view.Swap(this.target);
            this.targetPiece.view.Swap(this.source);

            break;
        case 10:
            this.source.Unlock();
            this.target.Unlock();

            // Both crystals are marked before the mixed task is queued.
            this.sourcePiece.SetMark();
            this.targetPiece.SetMark();

            // The colour is the source piece's own colour when it is neither None nor Rainbow,
            // otherwise the target's, otherwise the random draw. For example, a Rainbow source
            // with a coloured target uses the target's colour.
            PuzzleColorType randomColor = this.grid.pieceManager.GetRandomColor();

            if (this.sourcePiece.color != PuzzleColorType.None && this.sourcePiece.color != PuzzleColorType.Rainbow)
            {
                randomColor = this.sourcePiece.color;
            }
            else if (this.targetPiece.color != PuzzleColorType.None && this.targetPiece.color != PuzzleColorType.Rainbow)
            {
                randomColor = this.targetPiece.color;
            }
            
            // The target cell, where the source piece now sits, is the origin, and the source cell
            // is the associated cell; the source piece's type is the first key of the table.
            AddMixCrystalTask(this.target, this.source, randomColor, this.sourcePiece.crystalType, this.targetPiece.crystalType);

            this.eventManager.task.onMove.Invoke();

            // A mix always counts as a move, and it never swaps back.
            this.isPlaying = false;

            break;
        }
    }

    private void LoopMagical()
    {
        switch (this.currentFrame)
        {
        case 1:
            source.Lock();
            target.Lock();

            this.sourcePiece.view.Swap(this.target);
            this.targetPiece.view.Swap(this.source);

            break;
        case 10:
            source.Unlock();
            target.Unlock();

            this.sourcePiece.SetMark();
            this.targetPiece.SetMark();
            
            // The magical task starts from the target cell, using the Normal piece's colour
            // recorded at construction.
            this.taskManager.Add(new MagicalCrystalTask(this.target, this.source, this.magicalColor, PuzzleCrystalType.None, 40, 40));
            
            this.eventManager.task.onMove.Invoke();

            this.isPlaying = false;

            break;
        }
    }

    private void LoopNormal()
    {
        switch (this.currentFrame)
        {
        case 1:
            this.source.Lock();
            this.target.Lock();

            // Either piece may be missing, so a piece can be swapped into an empty cell.
            if (this.sourcePiece != null)
            {
                this.sourcePiece.view.Swap(this.target);
            }

            if (this.targetPiece != null)
            {
                this.targetPiece.view.Swap(this.source);
            }

            break;
        case 10:
            this.source.Unlock();
            this.target.Unlock();

            if (this.sourcePiece != null)
            {
                // Each piece is set idle on its new cell before both cells are solved.
                this.sourcePiece.view.Idle(this.target, 0.0f);
            }

            if (this.targetPiece != null)
            {
                this.targetPiece.view.Idle(this.source, 0.0f);
            }

            // Both cells are solved because either moved piece may complete a line, and each
            // matching solution becomes its own task.
            PuzzleSolution sourceSolution = this.solver.Solve(this.source);
            PuzzleSolution targetSolution = this.solver.Solve(this.target);

            if (sourceSolution.isMatching)
            {
                this.taskManager.Add(new MatchPieceTask(sourceSolution));
            }

            if (targetSolution.isMatching)
            {
                this.taskManager.Add(new MatchPieceTask(targetSolution));
            }

            // A boost swap ends here whatever the result.
            if (this.inBoost)
            {
                this.isPlaying = false;
            }
            else if (sourceSolution.isMatching || targetSolution.isMatching)
            {
                this.eventManager.task.onMove.Invoke();
                this.isPlaying = false;
            }
            else
            {
                // With no match, the pieces swap back and frame 20 rests them on their original
                // cells; no move is counted.
                if (this.sourcePiece != null)
                {
                    this.sourcePiece.view.Swap(this.source);
                }

                if (this.targetPiece != null)
                {
                    this.targetPiece.view.Swap(this.target);
                }
            }

            break;
        case 20:
            if (this.sourcePiece != null)
            {
                this.sourcePiece.view.Idle(this.source, 0.0f);
            }

            if (this.targetPiece != null)
            {
                this.targetPiece.view.Idle(this.target, 0.0f);
            }

            this.isPlaying = false;

            break;
        }
    }

    /// <summary>
    /// Looks up the pair of crystal types in a table. In every listed pair, the order of the two
    /// types gives the same task; for example, Hline with Around and Around with Hline both give a
    /// horizontal LargeCrossCrystalTask. Pairings of Magical with another type pass color on,
    /// Magical with Magical gives SuperMagicalCrystalTask, and a type not listed queues nothing.
    /// </summary>
    private void AddMixCrystalTask(PuzzleCell origin, PuzzleCell associated, PuzzleColorType color, PuzzleCrystalType crystalType1, PuzzleCrystalType crystalType2)
    {
        switch (crystalType1)
        {
        case PuzzleCrystalType.Hline:
            switch (crystalType2)
            {
            // Two line crystals in any orientation give the same CrossCrystalTask with both
            // directions on.
            case PuzzleCrystalType.Hline:
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, false, 60, PuzzleCrystalPower.BonusXlineXline));
                break;
            case PuzzleCrystalType.Vline:
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, false, 60, PuzzleCrystalPower.BonusXlineXline));
                break;
            case PuzzleCrystalType.Cross:
                // Line with Cross turns the third flag on, unlike line with line.
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, true, PuzzleCrystalPower.MixCrossXline, PuzzleCrystalPower.BonusCrossXline));
                break;
            case PuzzleCrystalType.Around:
                // Line with Around gives a LargeCrossCrystalTask in the line's own direction only.
                this.taskManager.Add(new LargeCrossCrystalTask(origin, associated, true, false, PuzzleCrystalPower.MixAroundHline, PuzzleCrystalPower.BonusAroundXline));
                break;
            case PuzzleCrystalType.Star:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Hline, PuzzleCrystalPower.MixStarHline, PuzzleCrystalPower.BonusStarXline));
                break;
            case PuzzleCrystalType.Magical:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Hline, 50, PuzzleCrystalPower.BonusMagicalXline));
                break;
            case PuzzleCrystalType.Rainbow:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Hline, PuzzleCrystalPower.MixRainbowXLine, PuzzleCrystalPower.BonusRainbowXline));
                break;
            }
            break;
        case PuzzleCrystalType.Vline:
            switch (crystalType2)
            {
            case PuzzleCrystalType.Hline:
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, false, 60, PuzzleCrystalPower.BonusXlineXline));
                break;
            case PuzzleCrystalType.Vline:
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, false, 60, PuzzleCrystalPower.BonusXlineXline));
                break;
            case PuzzleCrystalType.Cross:
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, true, PuzzleCrystalPower.MixCrossXline, PuzzleCrystalPower.BonusCrossXline));
                break;
            case PuzzleCrystalType.Around:
                this.taskManager.Add(new LargeCrossCrystalTask(origin, associated, false, true, PuzzleCrystalPower.MixAroundVline, PuzzleCrystalPower.BonusAroundXline));
                break;
            case PuzzleCrystalType.Star:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Vline, PuzzleCrystalPower.MixStarVline, PuzzleCrystalPower.BonusStarXline));
                break;
            case PuzzleCrystalType.Magical:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Vline, 50, PuzzleCrystalPower.BonusMagicalXline));
                break;
            case PuzzleCrystalType.Rainbow:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Vline, PuzzleCrystalPower.MixRainbowXLine, PuzzleCrystalPower.BonusRainbowXline));
                break;
            }
            break;
        case PuzzleCrystalType.Cross:
            switch (crystalType2)
            {
            case PuzzleCrystalType.Hline:
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, true, PuzzleCrystalPower.MixCrossXline, PuzzleCrystalPower.BonusCrossXline));
                break;
            case PuzzleCrystalType.Vline:
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, true, PuzzleCrystalPower.MixCrossXline, PuzzleCrystalPower.BonusCrossXline));
                break;
            case PuzzleCrystalType.Cross:
                // Cross with Cross differs from line with Cross only in the power arguments
                // passed.
                this.taskManager.Add(new CrossCrystalTask(origin, associated, true, true, true, PuzzleCrystalPower.MixCrossCross, PuzzleCrystalPower.BonusCrossCross));
                break;
            case PuzzleCrystalType.Around:
                this.taskManager.Add(new LargeCrossCrystalTask(origin, associated, true, true, PuzzleCrystalPower.MixAroundCross, PuzzleCrystalPower.BonusAroundCross));
                break;
            case PuzzleCrystalType.Star:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Cross, PuzzleCrystalPower.MixStarCross, PuzzleCrystalPower.BonusStarCross));
                break;
            case PuzzleCrystalType.Magical:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Cross, PuzzleCrystalPower.MixMagicalCross, PuzzleCrystalPower.BonusMagicalCross));
                break;
            case PuzzleCrystalType.Rainbow:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Cross, PuzzleCrystalPower.MixRainbowCross, PuzzleCrystalPower.BonusRainbowCross));
                break;
            }
            break;
        case PuzzleCrystalType.Around:
            switch (crystalType2)
            {
            case PuzzleCrystalType.Hline:
                this.taskManager.Add(new LargeCrossCrystalTask(origin, associated, true, false, PuzzleCrystalPower.MixAroundHline, PuzzleCrystalPower.BonusAroundXline));
                break;
            case PuzzleCrystalType.Vline:
                this.taskManager.Add(new LargeCrossCrystalTask(origin, associated, false, true, PuzzleCrystalPower.MixAroundVline, PuzzleCrystalPower.BonusAroundXline));
                break;
            case PuzzleCrystalType.Cross:
                this.taskManager.Add(new LargeCrossCrystalTask(origin, associated, true, true, PuzzleCrystalPower.MixAroundCross, PuzzleCrystalPower.BonusAroundCross));
                break;
            case PuzzleCrystalType.Around:
                // Around with Around turns the AroundCrystalTask flag on, unlike the single Around
                // explosion queued in the task manager.
                this.taskManager.Add(new AroundCrystalTask(origin, associated, true, PuzzleCrystalPower.MixAroundAround, PuzzleCrystalPower.BonusAroundAround));
                break;
            case PuzzleCrystalType.Star:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Around, PuzzleCrystalPower.MixStarAround, PuzzleCrystalPower.BonusStarAround));
                break;
            case PuzzleCrystalType.Magical:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Around, PuzzleCrystalPower.MixMagicalAround, PuzzleCrystalPower.BonusMagicalAround));
                break;
            case PuzzleCrystalType.Rainbow:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Around, PuzzleCrystalPower.MixRainbowAround, PuzzleCrystalPower.BonusRainbowAround));
                break;
            }
            break;
        case PuzzleCrystalType.Star:
            switch (crystalType2)
            {
            case PuzzleCrystalType.Hline:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Hline, PuzzleCrystalPower.MixStarHline, PuzzleCrystalPower.BonusStarXline));
                break;
            case PuzzleCrystalType.Vline:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Vline, PuzzleCrystalPower.MixStarVline, PuzzleCrystalPower.BonusStarXline));
                break;
            case PuzzleCrystalType.Cross:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Cross, PuzzleCrystalPower.MixStarCross, PuzzleCrystalPower.BonusStarCross));
                break;
            case PuzzleCrystalType.Around:
                this.taskManager.Add(new StarCrystalTask(origin, associated, 4, PuzzleCrystalType.Around, PuzzleCrystalPower.MixStarAround, PuzzleCrystalPower.BonusStarAround));
                break;
            case PuzzleCrystalType.Star:
                // Star with Star is the only Star pairing that passes PuzzleCrystalType.None and a
                // different count.
                this.taskManager.Add(new StarCrystalTask(origin, associated, 6, PuzzleCrystalType.None, PuzzleCrystalPower.MixStarStar, PuzzleCrystalPower.BonusStarStar));
                break;
            case PuzzleCrystalType.Magical:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Star, PuzzleCrystalPower.MixMagicalStar, PuzzleCrystalPower.BonusMagicalStar));
                break;
            case PuzzleCrystalType.Rainbow:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Star, PuzzleCrystalPower.MixRainbowStar, PuzzleCrystalPower.BonusRainbowStar));
                break;
            }
            break;
        case PuzzleCrystalType.Magical:
            switch (crystalType2)
            {
            case PuzzleCrystalType.Hline:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Hline, 50, PuzzleCrystalPower.BonusMagicalXline));
                break;
            case PuzzleCrystalType.Vline:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Vline, 50, PuzzleCrystalPower.BonusMagicalXline));
                break;
            case PuzzleCrystalType.Cross:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Cross, PuzzleCrystalPower.MixMagicalCross, PuzzleCrystalPower.BonusMagicalCross));
                break;
            case PuzzleCrystalType.Around:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Around, PuzzleCrystalPower.MixMagicalAround, PuzzleCrystalPower.BonusMagicalAround));
                break;
            case PuzzleCrystalType.Star:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Star, PuzzleCrystalPower.MixMagicalStar, PuzzleCrystalPower.BonusMagicalStar));
                break;
            case PuzzleCrystalType.Magical:
                // Only the Magical with Magical pairing ignores the chosen colour.
                this.taskManager.Add(new SuperMagicalCrystalTask(origin, associated));
                break;
            case PuzzleCrystalType.Rainbow:
                // Magical with Rainbow stays a Magical task carrying the Rainbow type, in either
                // order.
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Rainbow, PuzzleCrystalPower.MixMagicalRainbow, PuzzleCrystalPower.BonusMagicalRainbow));
                break;
           }
            break;
        case PuzzleCrystalType.Rainbow:
            switch (crystalType2)
            {
            case PuzzleCrystalType.Hline:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Hline, PuzzleCrystalPower.MixRainbowXLine, PuzzleCrystalPower.BonusRainbowXline));
                break;
            case PuzzleCrystalType.Vline:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Vline, PuzzleCrystalPower.MixRainbowXLine, PuzzleCrystalPower.BonusRainbowXline));
                break;
            case PuzzleCrystalType.Cross:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Cross, PuzzleCrystalPower.MixRainbowCross, PuzzleCrystalPower.BonusRainbowCross));
                break;
            case PuzzleCrystalType.Around:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Around, PuzzleCrystalPower.MixRainbowAround, PuzzleCrystalPower.BonusRainbowAround));
                break;
            case PuzzleCrystalType.Star:
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Star, PuzzleCrystalPower.MixRainbowStar, PuzzleCrystalPower.BonusRainbowStar));
                break;
            case PuzzleCrystalType.Magical:
                this.taskManager.Add(new MagicalCrystalTask(origin, associated, color, PuzzleCrystalType.Rainbow, PuzzleCrystalPower.MixMagicalRainbow, PuzzleCrystalPower.BonusMagicalRainbow));
                break;
            case PuzzleCrystalType.Rainbow:
                // Rainbow with Rainbow passes the Rainbow type on, unlike a single Rainbow
                // explosion, which passes None.
                this.taskManager.Add(new RainbowCrystalTask(origin, associated, PuzzleCrystalType.Rainbow, PuzzleCrystalPower.MixRainbowRainbow, PuzzleCrystalPower.BonusRainbowRainbow));
                break;
            }
            break;
        }
    }
}
