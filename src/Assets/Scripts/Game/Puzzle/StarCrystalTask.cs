using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Star crystal (the friend): sends count stars from the origin, first to what is hard to reach
/// (ivy, glass, obstacles), then to any piece; each star hits its target, or with a mix turns it
/// into that crystal and sets it off.
/// </summary>
public class StarCrystalTask : IPuzzleTask
{
    private PuzzleCell origin = null;
    private PuzzleCell associated = null;
    private int count = 0;
    private PuzzleCrystalType mix = PuzzleCrystalType.None;
    private int power = 0;
    private int bonus = 0;
    private bool canSpreadMana = false;

    private PuzzlePiece originPiece = null;
    private PuzzlePiece associatedPiece = null;

    private List<IPuzzleRemovable> markList = null;
    private List<StarEffect> effectList = null;
    private ExplodingCrystalEffect explodingEffect = null;

    public StarCrystalTask(PuzzleCell origin, PuzzleCell associated, int count, PuzzleCrystalType mix, int power, int bonus)
    {
        this.origin = origin;
        this.associated = associated;
        this.count = count;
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
        effectList = new List<StarEffect>();
    }

    public override void Play()
    {
        base.Play();

        List<PuzzleCell> hardList = new List<PuzzleCell>();
        List<PuzzleCell> otherList = new List<PuzzleCell>();

        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 8; c++)
            {
                PuzzleCell cell = grid[c, r];

                if (cell == origin || cell == associated)
                {
                    continue;
                }

                if (!cell.markable && !(cell.hasPiece && cell.piece.markable))
                {
                    continue;
                }

                if (cell.markable || cell.hasGlass || cell.piece.type == PuzzlePieceType.Obstacle)
                {
                    hardList.Add(cell);
                }
                else
                {
                    otherList.Add(cell);
                }
            }
        }

        hardList.Shuffle();
        otherList.Shuffle();
        hardList.AddRange(otherList);

        for (int i = 0; i < hardList.Count && markList.Count < count; i++)
        {
            AddToMarkList(hardList[i]);
        }

        explodingEffect = effectManager.explodingCrystalEffectPool.Acquire();
        explodingEffect.Play(origin);
        soundManager.bomb_friend.Play();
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

        // with a mix the star brings that crystal: the piece becomes it and goes off
        if (mix != PuzzleCrystalType.None && piece != null && piece.mutatable && piece.isAlive)
        {
            piece.MutateCrystal(mix, PuzzleCrystalPower.From(mix));
            piece.SetMark();
        }

        removable.TakeDamage(power, PuzzleRemoveEffectType.Crystal, canSpreadMana);
    }

    public override void Loop()
    {
        base.Loop();

        switch (currentFrame)
        {
            case 1:
                originPiece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);

                if (associated != null)
                {
                    associatedPiece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    eventManager.remove.onSendScore.Invoke(bonus, Vector3.Lerp(origin.transform.position, associated.transform.position, 0.5f));
                }
                break;
            case 10:
                // one star after another
                for (int i = 0; i < markList.Count; i++)
                {
                    StarEffect effect = effectManager.starEffectPool.Acquire();
                    effect.Play(origin, grid[markList[i].column, markList[i].row], (i + 1) * 4);
                    effectList.Add(effect);
                }
                break;
        }

        if (currentFrame <= 10)
        {
            return;
        }

        bool flying = false;

        for (int i = 0; i < effectList.Count; i++)
        {
            StarEffect effect = effectList[i];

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

        if (!flying && currentFrame >= 40)
        {
            for (int i = effectList.Count - 1; i >= 0; i--)
            {
                effectManager.starEffectPool.Release(effectList[i]);
                effectList.RemoveAt(i);
            }
            effectManager.explodingCrystalEffectPool.Release(explodingEffect);
            isPlaying = false;
        }
    }
}
