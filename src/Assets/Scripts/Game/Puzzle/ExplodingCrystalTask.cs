using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the star, magical, rainbow and super magical crystal tasks share: they remove their own exploding
/// crystal (or the swapped pair), mark what they hit, and a hit with a mix turns the piece into that crystal.
/// </summary>
public abstract class ExplodingCrystalTask : IPuzzleTask
{
    protected PuzzleCell origin = null;
    protected PuzzleCell associated = null;
    protected PuzzleCrystalType mix = PuzzleCrystalType.None;
    protected int power = 0;
    protected int bonus = 0;
    protected bool canSpreadMana = false;

    protected List<IPuzzleRemovable> markList = null;

    private PuzzlePiece originPiece = null;
    private PuzzlePiece associatedPiece = null;

    protected ExplodingCrystalTask(PuzzleCell origin, PuzzleCell associated, PuzzleCrystalType mix, int power, int bonus)
    {
        this.origin = origin;
        this.associated = associated;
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
    }

    protected void AddToMarkList(PuzzleCell cell, List<IPuzzleRemovable> list)
    {
        if (cell.markable)
        {
            cell.SetMark();
            list.Add(cell);
        }
        else if (cell.hasPiece && cell.piece.markable)
        {
            cell.piece.SetMark();
            list.Add(cell.piece);
        }
    }

    // the first frame: the crystal goes (with the pair's bonus)
    protected void RemoveExploding()
    {
        originPiece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);

        if (associated != null)
        {
            associatedPiece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
            eventManager.remove.onSendScore.Invoke(bonus, Vector3.Lerp(origin.transform.position, associated.transform.position, 0.5f));
        }
    }

    // mixed with a crystal (not a rainbow): the piece becomes that crystal and goes off
    protected void Hit(IPuzzleRemovable removable, PuzzleRemoveEffectType effectType)
    {
        PuzzlePiece piece = removable as PuzzlePiece;

        if (mix != PuzzleCrystalType.None && mix != PuzzleCrystalType.Rainbow && piece != null && piece.mutatable && piece.isAlive)
        {
            piece.MutateCrystal(mix, PuzzleCrystalPower.From(mix));
            piece.SetMark();
        }

        removable.TakeDamage(power, effectType, canSpreadMana);
    }

    // one frame of the stars flying to their marks in turn: a star that lands hits its mark; true while one flies
    protected bool LoopStars<T>(List<T> effectList, System.Func<T, bool> isPlaying, System.Action<T> loop)
    {
        bool flying = false;

        for (int i = 0; i < effectList.Count; i++)
        {
            T effect = effectList[i];

            if (!isPlaying(effect))
            {
                continue;
            }

            loop(effect);

            if (isPlaying(effect))
            {
                flying = true;
            }
            else
            {
                Hit(markList[i], PuzzleRemoveEffectType.Crystal);
            }
        }

        return flying;
    }
}
