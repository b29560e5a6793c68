/*
 * Marks every cell but the origin and associated cells, then from frame 20 damages one ring every
 * 3 frames. A ring is all marked entries at one Chebyshev distance from the origin. The task ends
 * when every mark is used and frame 60 is reached, releasing its single pooled effect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Two magical crystals (or the super magical counter): hits everything on the grid, in rings
/// spreading out from the origin.
/// </summary>
public class SuperMagicalCrystalTask : ExplodingCrystalTask
{
    private const int WaveFrame = 20;

    private SuperMagicalEffect effect = null;

    public SuperMagicalCrystalTask(PuzzleCell origin, PuzzleCell associated)
        : base(origin, associated, PuzzleCrystalType.None, PuzzleCrystalPower.MixSuperMagical, PuzzleCrystalPower.BonusSuperMagical)
    {
    }

    public override void Play()
    {
        base.Play();

        for (int r = 0; r < PuzzleGrid.Height; r++)
        {
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (cell == origin || cell == associated)
                {
                    continue;
                }

                AddToMarkList(cell, markList);
            }
        }

        effect = effectManager.superMagicalEffectPool.Acquire();
        effect.Play(origin);
        soundManager.bomb_ultra.Play();
    }

    public override void Loop()
    {
        base.Loop();

        if (currentFrame == 1)
        {
            RemoveExploding();
        }

        // one ring every 3 frames
        if (currentFrame >= WaveFrame && (currentFrame - WaveFrame) % 3 == 0)
        {
            // Frame 20 hits ring 1 (the 8 neighbours), frame 23 ring 2 and frame 26 ring 3.
            int distance = (currentFrame - WaveFrame) / 3 + 1;

            // Walking backwards lets RemoveAt drop hit entries without skipping the next one.
            for (int i = markList.Count - 1; i >= 0; i--)
            {
                IPuzzleRemovable removable = markList[i];

                // Chebyshev distance: a target 3 columns and 1 row away is in ring 3.
                if (distance == Mathf.Max(Mathf.Abs(origin.column - removable.column), Mathf.Abs(origin.row - removable.row)))
                {
                    removable.TakeDamage(power, PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    markList.RemoveAt(i);
                }
            }
        }

        if (markList.Count == 0 && currentFrame >= WaveFrame + 40)
        {
            effectManager.superMagicalEffectPool.Release(effect);
            isPlaying = false;
        }
    }
}
