/*
 * Picks the cells a rainbow crystal hits, deals them round-robin into one route per fire and, at
 * frame 30, starts a fire effect along each non-empty route. Each fire hits its current target
 * when its effect stops playing and leaves a line from its previous position. It then moves to the
 * next target or stops. Four lists indexed by fire hold the route, progress, last position and
 * effect. Once no fire has targets left, the task waits 15 frames, releases every pooled effect
 * and ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rainbow crystal: charges, then sends fires (3, or 6 mixed with a rainbow) that each jump from piece
/// to piece up to 10 times over the grid, hitting each one with the rainbow; mixed with another crystal
/// each piece hit becomes that crystal and goes off.
/// </summary>
public class RainbowCrystalTask : ExplodingCrystalTask
{
    private const int FireFrame = 30;
    private const int JumpCount = 10;

    // the targets of each fire, in order
    private List<List<IPuzzleRemovable>> routeList = null;
    private List<int> routeIndexList = null;
    private List<PuzzleCell> fromList = null;
    private List<RainbowFireEffect> fireEffectList = null;
    private List<RainbowLineEffect> lineEffectList = null;
    private ExplodingRainbowEffect explodingEffect = null;
    private int endFrame = 0;

    public RainbowCrystalTask(PuzzleCell origin, PuzzleCell associated, PuzzleCrystalType mix, int power, int bonus)
        : base(origin, associated, mix, power, bonus)
    {
        routeList = new List<List<IPuzzleRemovable>>();
        routeIndexList = new List<int>();
        fromList = new List<PuzzleCell>();
        fireEffectList = new List<RainbowFireEffect>();
        lineEffectList = new List<RainbowLineEffect>();
    }

    public override void Play()
    {
        base.Play();

        // The number of routes: 3, or 6 when mixed with another rainbow.
        int fireCount = mix == PuzzleCrystalType.Rainbow ? 6 : 3;

        List<PuzzleCell> cellList = new List<PuzzleCell>();

        for (int r = 0; r < PuzzleGrid.Height; r++)
        {
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (cell == origin || cell == associated)
                {
                    continue;
                }

                // A cell counts when either the cell itself or its piece can be marked.
                if (cell.markable || (cell.hasPiece && cell.piece.markable))
                {
                    cellList.Add(cell);
                }
            }
        }

        cellList.Shuffle();

        for (int i = 0; i < fireCount; i++)
        {
            routeList.Add(new List<IPuzzleRemovable>());
        }

        // dealt to the fires in turn
        for (int i = 0; i < cellList.Count && i < fireCount * JumpCount; i++)
        {
            // Cell i goes to route i % fireCount, and at most fireCount * JumpCount cells are
            // dealt. With 3 fires and 7 cells the routes get 3, 2 and 2 targets; cells past 30 (or
            // 60) are never hit.
            AddToMarkList(cellList[i], routeList[i % fireCount]);
        }

        explodingEffect = effectManager.explodingRainbowEffectPool.Acquire();
        explodingEffect.Play(origin);
        soundManager.bomb_rainbow_charge.Play();
    }

    private PuzzleCell CellOf(IPuzzleRemovable removable)
    {
        return grid[removable.column, removable.row];
    }

    public override void Loop()
    {
        base.Loop();

        if (currentFrame == 1)
        {
            RemoveExploding();
        }

        // The charge effect is looped every frame, both before and after the fires start.
        explodingEffect.Loop();

        if (currentFrame == FireFrame)
        {
            for (int i = 0; i < routeList.Count; i++)
            {
                if (routeList[i].Count == 0)
                {
                    continue;
                }

                RainbowFireEffect effect = effectManager.rainbowFireEffectPool.Acquire();
                effect.Play(origin);
                effect.Move(CellOf(routeList[i][0]));
                fireEffectList.Add(effect);
                // Progress starts at the first target and the previous position at the origin, so
                // each first line is drawn from the crystal.
                routeIndexList.Add(0);
                fromList.Add(origin);
            }

            // Empty routes got no fire, so removing them keeps routeList[i] matched to
            // fireEffectList[i], routeIndexList[i] and fromList[i]. Without this, a gap would pair
            // a fire with the wrong route.
            routeList.RemoveAll(route => route.Count == 0);
            soundManager.bomb_rainbow.Play();
        }

        // Up to and including frame 30 nothing moves, so the fire lists are filled before they are
        // read.
        if (currentFrame <= FireFrame)
        {
            return;
        }

        bool burning = false;

        for (int i = 0; i < fireEffectList.Count; i++)
        {
            RainbowFireEffect effect = fireEffectList[i];
            List<IPuzzleRemovable> route = routeList[i];

            // A finished route no longer keeps the task burning.
            if (routeIndexList[i] >= route.Count)
            {
                continue;
            }

            burning = true;
            effect.Loop();

            if (effect.isPlaying)
            {
                continue;
            }

            // reached its target: hit it, leave a line behind and jump to the next one
            PuzzleCell to = CellOf(route[routeIndexList[i]]);
            Hit(route[routeIndexList[i]], PuzzleRemoveEffectType.Rainbow);

            RainbowLineEffect lineEffect = effectManager.rainbowLineEffectPool.Acquire();
            lineEffect.Play(fromList[i], to);
            lineEffectList.Add(lineEffect);

            fromList[i] = to;
            routeIndexList[i]++;

            // A fire goes on only while targets remain and its effect's count is above zero;
            // otherwise it is stopped.
            if (routeIndexList[i] < route.Count && effect.count > 0)
            {
                effect.Move(CellOf(route[routeIndexList[i]]));
            }
            else
            {
                effect.Stop();
            }
        }

        if (burning)
        {
            return;
        }

        // 0 means unset, which works because this point is only reached after frame 30. If the
        // last hit lands in frame 80, frame 81 finds nothing burning and sets endFrame to 96; with
        // no fires at all, frame 31 sets it to 46.
        if (endFrame == 0)
        {
            endFrame = currentFrame + 15;
        }

        if (currentFrame >= endFrame)
        {
            for (int i = fireEffectList.Count - 1; i >= 0; i--)
            {
                effectManager.rainbowFireEffectPool.Release(fireEffectList[i]);
                fireEffectList.RemoveAt(i);
            }
            for (int i = lineEffectList.Count - 1; i >= 0; i--)
            {
                effectManager.rainbowLineEffectPool.Release(lineEffectList[i]);
                lineEffectList.RemoveAt(i);
            }
            effectManager.explodingRainbowEffectPool.Release(explodingEffect);
            isPlaying = false;
        }
    }
}
