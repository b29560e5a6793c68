using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bonus crystals at the start (the boosts chosen before play) and after a continue: one after another,
/// a random normal piece turns into a crystal, a line one for each broom, an around one for each circle
/// and a random one (as the powder does) for each powder.
/// </summary>
public class BoostBonusTask : IPuzzleTask
{
    private const int Interval = 12;

    private List<PuzzleCrystalType> crystalList = null;

    public BoostBonusTask(int broom, int circle, int powder)
    {
        crystalList = new List<PuzzleCrystalType>();

        for (int i = 0; i < broom; i++)
        {
            crystalList.Add(Random.Range(0, 2) == 0 ? PuzzleCrystalType.Vline : PuzzleCrystalType.Hline);
        }

        for (int i = 0; i < circle; i++)
        {
            crystalList.Add(PuzzleCrystalType.Around);
        }

        // None: a random crystal
        for (int i = 0; i < powder; i++)
        {
            crystalList.Add(PuzzleCrystalType.None);
        }
    }

    public override void Play()
    {
        base.Play();

        // no bonus: nothing to show, the task manager only checks the grid
        if (crystalList.Count == 0)
        {
            isPlaying = false;
            return;
        }

        soundManager.boost_in.Play();
    }

    public override void Loop()
    {
        base.Loop();

        if (currentFrame % Interval != 0)
        {
            return;
        }

        int index = currentFrame / Interval - 1;

        if (index < crystalList.Count)
        {
            PuzzlePiece piece = RandomMutatablePiece();

            if (piece != null)
            {
                if (crystalList[index] == PuzzleCrystalType.None)
                {
                    piece.MutateRandomCrystal();
                }
                else
                {
                    piece.MutateCrystal(crystalList[index], PuzzleCrystalPower.From(crystalList[index]));
                }

                soundManager.bomb_create.Play();
            }
        }
        else
        {
            soundManager.boost_out.Play();
            isPlaying = false;
        }
    }
}
