using UnityEngine;

/// <summary>
/// Bonus after the mission is complete: the first time the clear effect plays; then what is left of the
/// limit turns into line crystals on random normal pieces (one per move, or per 3 seconds), and every
/// crystal on the grid goes off (a crystal under ivy frees itself first and goes off in the next round).
/// </summary>
public class LastBonusTask : IPuzzleTask
{
    private const int ClearFrame = 90;
    private const int Interval = 6;

    private IPuzzleLimit limit = null;
    private bool alreadyClear = false;

    private PuzzleScreenEffect effect = null;
    private int startFrame = 0;

    public LastBonusTask(IPuzzleLimit limit, bool alreadyClear)
    {
        this.limit = limit;
        this.alreadyClear = alreadyClear;
    }

    public override void Play()
    {
        base.Play();

        startFrame = 1;

        if (!alreadyClear)
        {
            effect = effectManager.AcquirePuzzleScreenEffect();
            if (effect != null)
            {
                effect.PlayClearEffect();
            }
            soundManager.clear.Play();
            startFrame = ClearFrame;
        }
    }

    public override void Loop()
    {
        base.Loop();

        if (currentFrame < startFrame || (currentFrame - startFrame) % Interval != 0)
        {
            return;
        }

        if (effect != null)
        {
            effectManager.ReleasePuzzleScreenEffect(effect);
            effect = null;
        }

        // one crystal for each move (or each 3 seconds) left
        if (!limit.isOver && limit.ConvertToCrystal())
        {
            PuzzlePiece piece = RandomMutatablePiece();

            if (piece != null)
            {
                PuzzleCrystalType crystalType = Random.Range(0, 2) == 0 ? PuzzleCrystalType.Vline : PuzzleCrystalType.Hline;
                piece.MutateCrystal(crystalType, PuzzleCrystalPower.From(crystalType));
            }

            soundManager.score.Play();
            return;
        }

        // then every crystal goes off
        for (int r = 0; r < PuzzleGrid.Height; r++)
        {
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (!cell.hasPiece || cell.piece.crystalType == PuzzleCrystalType.None)
                {
                    continue;
                }

                if (cell.markable)
                {
                    cell.SetMark();
                    cell.TakeDamage(0, PuzzleRemoveEffectType.None, false);
                }
                else if (cell.piece.markable)
                {
                    cell.piece.SetMark();
                    cell.piece.TakeDamage(0, PuzzleRemoveEffectType.Crystal, false);
                }
            }
        }

        isPlaying = false;
    }
}
