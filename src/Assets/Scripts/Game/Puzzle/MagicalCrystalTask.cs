/*
 * Collects the colored pieces a magical crystal hits, orders them by distance from the origin and,
 * from frame 20, sends a line and a star effect to one target every 2 frames. Play gathers the
 * targets and starts the screen and explosion effects. Loop launches the effects, drives the stars
 * through LoopStars and drops the screen effect at frame 50. Once nothing is flying and frame 50
 * has passed, it returns every pooled effect and stops.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Magical crystal: hits every piece of one color (of every color when mixed with a rainbow),
/// nearest first; mixed with another crystal it turns each of those pieces into that crystal and sets it off.
/// </summary>
public class MagicalCrystalTask : ExplodingCrystalTask
{
    /// <summary>
    /// Target k is launched at frame LaunchFrame + k * LaunchInterval: with 4 targets that is
    /// frames 20, 22, 24 and 26.
    /// </summary>
    private const int LaunchFrame = 20;
    private const int LaunchInterval = 2;
    private const int ScreenFrame = 50;

    private PuzzleColorType color = PuzzleColorType.None;

    private List<MagicalLineEffect> lineEffectList = null;
    private List<MagicalStarEffect> starEffectList = null;
    private ExplodingCrystalEffect explodingEffect = null;
    private PuzzleScreenEffect screenEffect = null;

    public MagicalCrystalTask(PuzzleCell origin, PuzzleCell associated, PuzzleColorType color, PuzzleCrystalType mix, int power, int bonus)
        : base(origin, associated, mix, power, bonus)
    {
        this.color = color;
        lineEffectList = new List<MagicalLineEffect>();
        starEffectList = new List<MagicalStarEffect>();
    }

    public override void Play()
    {
        base.Play();

        for (int r = 0; r < PuzzleGrid.Height; r++)
        {
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                PuzzleCell cell = grid[c, r];

                // The origin and associated cells are the crystals being set off, so they never
                // become targets; empty cells have no piece to test.
                if (cell == origin || cell == associated || !cell.hasPiece)
                {
                    continue;
                }

                // Pieces with no color never qualify; a rainbow mix takes every colored piece,
                // otherwise only pieces of the given color are taken.
                if (cell.piece.color != PuzzleColorType.None && (mix == PuzzleCrystalType.Rainbow || cell.piece.color == color))
                {
                    AddToMarkList(cell, markList);
                }
            }
        }

        // List.Sort is not stable, so targets at the same distance keep no fixed order.
        markList.Sort((a, b) => Distance(a).CompareTo(Distance(b)));

        screenEffect = effectManager.AcquirePuzzleScreenEffect();
        if (screenEffect != null)
        {
            screenEffect.PlayMagicalEffect(color);
        }

        explodingEffect = effectManager.explodingCrystalEffectPool.Acquire();
        explodingEffect.Play(origin);
        soundManager.bomb_magical.Play();
    }

    private int Distance(IPuzzleRemovable removable)
    {
        // Manhattan distance: an origin at column 2, row 3 and a target at column 5, row 1 give 3
        // + 2 = 5.
        return Mathf.Abs(origin.column - removable.column) + Mathf.Abs(origin.row - removable.row);
    }

    public override void Loop()
    {
        base.Loop();

        if (currentFrame == 1)
        {
            RemoveExploding();
        }

        // a line and a star to each target in turn
        if (currentFrame >= LaunchFrame && (currentFrame - LaunchFrame) % LaunchInterval == 0 && starEffectList.Count < markList.Count)
        {
            // starEffectList.Count is both the number launched and the index of the next target,
            // so launches follow markList's order.
            PuzzleCell target = grid[markList[starEffectList.Count].column, markList[starEffectList.Count].row];

            MagicalLineEffect lineEffect = effectManager.magicalLineEffectPool.Acquire();
            lineEffect.Play(origin, target);
            lineEffectList.Add(lineEffect);

            MagicalStarEffect starEffect = effectManager.magicalStarEffectPool.Acquire();
            starEffect.Play(origin, target);
            starEffectList.Add(starEffect);
        }

        bool flying = LoopStars(starEffectList, effect => effect.isPlaying, effect => effect.Loop());
        // Targets not yet launched count as flying, so the task cannot end between launches.
        flying |= starEffectList.Count < markList.Count;

        // This runs before the end check in the same Loop, and ending needs frame 50 or later, so
        // the screen effect is returned before the task stops.
        if (currentFrame == ScreenFrame && screenEffect != null)
        {
            effectManager.ReleasePuzzleScreenEffect(screenEffect);
            screenEffect = null;
        }

        if (!flying && currentFrame >= ScreenFrame)
        {
            for (int i = starEffectList.Count - 1; i >= 0; i--)
            {
                effectManager.magicalStarEffectPool.Release(starEffectList[i]);
                starEffectList.RemoveAt(i);
            }
            for (int i = lineEffectList.Count - 1; i >= 0; i--)
            {
                effectManager.magicalLineEffectPool.Release(lineEffectList[i]);
                lineEffectList.RemoveAt(i);
            }
            effectManager.explodingCrystalEffectPool.Release(explodingEffect);
            isPlaying = false;
        }
    }
}
