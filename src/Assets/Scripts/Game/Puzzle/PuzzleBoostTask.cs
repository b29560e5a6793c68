/*
 * Runs the four boost items as timed puzzle tasks. Each Play takes a screen effect from
 * effectManager, starts that boost's animation and raises the boost onUse event with its
 * PuzzleBoostType. Loop then acts on the board when currentFrame reaches one set frame, and at a
 * later frame returns the effect and sets isPlaying to false. The broom queues a swap, the circle
 * queues a shuffle, the powder mutates one piece and the wand marks and damages one target.
 */
using UnityEngine;

public class BroomBoostTask : IPuzzleTask
{
    private PuzzleCell source = null;
    private PuzzleCell target = null;
    /// <summary>
    /// Taken from the effect manager in Play and kept here so Loop can hand the same instance back
    /// at the release frame.
    /// </summary>
    private PuzzleScreenEffect effect = null;

    public BroomBoostTask(PuzzleCell source, PuzzleCell target)
    {
        this.source = source;
        this.target = target;
    }

    public override void Play()
    {
        base.Play();

        effect = effectManager.AcquirePuzzleScreenEffect();
        effect.PlayBroomEffect(source, target);

        eventManager.boost.onUse.Invoke(PuzzleBoostType.Broom);
    }

    public override void Loop()
    {
        base.Loop();

        switch (currentFrame)
        {
            case 88:
                // The swap is queued as its own task instead of being run here, so it plays
                // alongside this task while this one keeps counting toward frame 166.
                taskManager.Add(new SwapTask(source, target, true));
                soundManager.boost_broom.Play();
                break;
            // Releasing the effect and clearing isPlaying share one frame, so the pooled effect is
            // not handed back while this task is still running.
            case 166:
                effectManager.ReleasePuzzleScreenEffect(effect);
                isPlaying = false;
                break;
        }
    }
}

public class CircleBoostTask : IPuzzleTask
{
    private PuzzleScreenEffect effect = null;

    public CircleBoostTask()
    {
    }

    public override void Play()
    {
        base.Play();

        effect = effectManager.AcquirePuzzleScreenEffect();
        effect.PlayCircleEffect();
        soundManager.boost_circle.Play();
        eventManager.boost.onUse.Invoke(PuzzleBoostType.Circle);
    }

    public override void Loop()
    {
        base.Loop();

        switch (currentFrame)
        {
            case 10:
                // The shuffle starts early, at frame 10, while the circle effect keeps playing
                // until it is released at frame 60.
                taskManager.Add(new ShuffleTask());
                break;
            case 60:
                effectManager.ReleasePuzzleScreenEffect(effect);
                isPlaying = false;
                break;
        }
    }
}

public class PowderBoostTask : IPuzzleTask
{
    private PuzzleCell cell = null;
    private PuzzleScreenEffect effect = null;

    public PowderBoostTask(PuzzleCell cell)
    {
        this.cell = cell;
    }

    public override void Play()
    {
        base.Play();

        effect = effectManager.AcquirePuzzleScreenEffect();
        effect.PlayPowderEffect(cell);
        eventManager.boost.onUse.Invoke(PuzzleBoostType.Powder);
    }

    public override void Loop()
    {
        base.Loop();

        switch (currentFrame)
        {
            case 110:
                // Only an existing piece whose mutatable flag is set is changed, and only then
                // does bomb_create play. boost_powder plays even when the cell has no piece or the
                // piece cannot mutate.
                if (cell.hasPiece && cell.piece.mutatable)
                {
                    cell.piece.MutateRandomCrystal();
                    soundManager.bomb_create.Play();
                }
                soundManager.boost_powder.Play();
                break;
            case 190:
                effectManager.ReleasePuzzleScreenEffect(effect);
                isPlaying = false;
                break;
        }
    }
}

public class WandBoostTask : IPuzzleTask
{
    private PuzzleCell cell = null;
    private PuzzleScreenEffect effect = null;

    public WandBoostTask(PuzzleCell cell)
    {
        this.cell = cell;
    }

    public override void Play()
    {
        base.Play();

        effect = effectManager.AcquirePuzzleScreenEffect();
        effect.PlayWandEffect(cell);
        eventManager.boost.onUse.Invoke(PuzzleBoostType.Wand);
    }

    public override void Loop()
    {
        base.Loop();

        switch (currentFrame)
        {
            case 98:
                // The cell itself takes priority over its piece. If neither is markable, only the
                // wand sound plays and nothing on the board changes.
                if (cell.markable)
                {
                    cell.SetMark();
                    cell.TakeDamage(0, PuzzleRemoveEffectType.None, false);
                }
                else if (cell.hasPiece && cell.piece.markable)
                {
                    cell.piece.SetMark();
                    cell.piece.TakeDamage(0, PuzzleRemoveEffectType.None, false);
                }
                soundManager.boost_wand.Play();
                break;
            case 160:
                effectManager.ReleasePuzzleScreenEffect(effect);
                isPlaying = false;
                break;
        }
    }
}
