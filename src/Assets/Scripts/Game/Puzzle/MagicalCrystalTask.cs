using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Magical crystal: hits every piece of one color (of every color when mixed with a rainbow),
/// nearest first; mixed with another crystal it turns each of those pieces into that crystal and sets it off.
/// </summary>
public class MagicalCrystalTask : IPuzzleTask
{
    private const int LaunchFrame = 20;
    private const int LaunchInterval = 2;
    private const int ScreenFrame = 50;

    private PuzzleCell origin = null;
    private PuzzleCell associated = null;
    private PuzzleColorType color = PuzzleColorType.None;
    private PuzzleCrystalType mix = PuzzleCrystalType.None;
    private int power = 0;
    private int bonus = 0;
    private bool canSpreadMana = false;

    private PuzzlePiece originPiece = null;
    private PuzzlePiece associatedPiece = null;

    private List<IPuzzleRemovable> markList = null;
    private List<MagicalLineEffect> lineEffectList = null;
    private List<MagicalStarEffect> starEffectList = null;
    private ExplodingCrystalEffect explodingEffect = null;
    private PuzzleScreenEffect screenEffect = null;

    public MagicalCrystalTask(PuzzleCell origin, PuzzleCell associated, PuzzleColorType color, PuzzleCrystalType mix, int power, int bonus)
    {
        this.origin = origin;
        this.associated = associated;
        this.color = color;
        this.mix = mix;
        this.power = power;
        this.bonus = bonus;
        canSpreadMana = origin.hasMana;

        // the exploding crystal (or the swapped pair) is removed by this task
        originPiece = origin.piece;

        if (associated != null)
        {
            canSpreadMana |= associated.hasMana;
            associatedPiece = associated.piece;
        }

        markList = new List<IPuzzleRemovable>();
        lineEffectList = new List<MagicalLineEffect>();
        starEffectList = new List<MagicalStarEffect>();
    }

    public override void Play()
    {
        base.Play();

        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 8; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (cell == origin || cell == associated || !cell.hasPiece)
                {
                    continue;
                }

                if (cell.piece.color != PuzzleColorType.None && (mix == PuzzleCrystalType.Rainbow || cell.piece.color == color))
                {
                    AddToMarkList(cell);
                }
            }
        }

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
        return Mathf.Abs(origin.column - removable.column) + Mathf.Abs(origin.row - removable.row);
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

    private void Hit(IPuzzleRemovable removable)
    {
        PuzzlePiece piece = removable as PuzzlePiece;

        // mixed with a crystal (not a rainbow): the piece becomes that crystal and goes off
        if (mix != PuzzleCrystalType.None && mix != PuzzleCrystalType.Rainbow && piece != null && piece.mutatable && piece.isAlive)
        {
            piece.MutateCrystal(mix, PuzzleCrystalPower.From(mix));
            piece.SetMark();
        }

        removable.TakeDamage(power, PuzzleRemoveEffectType.Crystal, canSpreadMana);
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

        // a line and a star to each target in turn
        if (currentFrame >= LaunchFrame && (currentFrame - LaunchFrame) % LaunchInterval == 0 && starEffectList.Count < markList.Count)
        {
            PuzzleCell target = grid[markList[starEffectList.Count].column, markList[starEffectList.Count].row];

            MagicalLineEffect lineEffect = effectManager.magicalLineEffectPool.Acquire();
            lineEffect.Play(origin, target);
            lineEffectList.Add(lineEffect);

            MagicalStarEffect starEffect = effectManager.magicalStarEffectPool.Acquire();
            starEffect.Play(origin, target);
            starEffectList.Add(starEffect);
        }

        bool flying = starEffectList.Count < markList.Count;

        for (int i = 0; i < starEffectList.Count; i++)
        {
            MagicalStarEffect effect = starEffectList[i];

            if (!effect.isPlaying)
            {
                continue;
            }

            effect.Loop();

            if (effect.isPlaying)
            {
                flying = true;
            }
            else
            {
                Hit(markList[i]);
            }
        }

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
