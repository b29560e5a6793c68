using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Two magical crystals (or the super magical counter): hits everything on the grid, in rings
/// spreading out from the origin.
/// </summary>
public class SuperMagicalCrystalTask : IPuzzleTask
{
    private const int WaveFrame = 20;

    private PuzzleCell origin = null;
    private PuzzleCell associated = null;
    private int power = 0;
    private int bonus = 0;
    private bool canSpreadMana = false;

    private PuzzlePiece originPiece = null;
    private PuzzlePiece associatedPiece = null;

    private List<IPuzzleRemovable> markList = null;
    private SuperMagicalEffect effect = null;

    public SuperMagicalCrystalTask(PuzzleCell origin, PuzzleCell associated)
    {
        this.origin = origin;
        this.associated = associated;
        this.power = PuzzleCrystalPower.MixSuperMagical;
        this.bonus = PuzzleCrystalPower.BonusSuperMagical;
        canSpreadMana = origin.hasMana;

        // the exploding crystal (or the swapped pair) is removed by this task
        originPiece = origin.piece;

        if (associated != null)
        {
            canSpreadMana |= associated.hasMana;
            associatedPiece = associated.piece;
        }

        markList = new List<IPuzzleRemovable>();
    }

    public override void Play()
    {
        base.Play();

        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 8; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (cell == origin || cell == associated)
                {
                    continue;
                }

                AddToMarkList(cell);
            }
        }

        effect = effectManager.superMagicalEffectPool.Acquire();
        effect.Play(origin);
        soundManager.bomb_ultra.Play();
    }

    private void AddToMarkList(PuzzleCell cell)
    {
        if (cell.markable)
        {
            cell.SetMark();
            markList.Add(cell);
        }
        else if (cell.hasPiece && cell.piece.markable)
        {
            cell.piece.SetMark();
            markList.Add(cell.piece);
        }
    }

    public override void Loop()
    {
        base.Loop();

        if (currentFrame == 1)
        {
            originPiece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);

            if (associated != null)
            {
                associatedPiece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                eventManager.remove.onSendScore.Invoke(bonus, Vector3.Lerp(origin.transform.position, associated.transform.position, 0.5f));
            }
        }

        // one ring every 3 frames
        if (currentFrame >= WaveFrame && (currentFrame - WaveFrame) % 3 == 0)
        {
            int distance = (currentFrame - WaveFrame) / 3 + 1;

            for (int i = markList.Count - 1; i >= 0; i--)
            {
                IPuzzleRemovable removable = markList[i];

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
