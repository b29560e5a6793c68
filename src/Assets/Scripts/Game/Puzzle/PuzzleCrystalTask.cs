/*
 * Runs crystal blasts as timed tasks. Each constructor stores the origin cell, an optional
 * associated cell, a power, a score bonus and whether either cell has mana. Play marks every
 * target cell or piece at once, collects them in markList and starts the effects and sound. Loop
 * then works by frame. At frame 1 it removes both pieces of a combined pair and sends the bonus
 * score. It then damages the marked targets and, at the last frame, releases the pooled effects
 * and sets isPlaying to false. The around blast damages all targets on one frame, while the line
 * blasts hit them outward in a wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class AroundCrystalTask : IPuzzleTask
{
    private PuzzleCell origin = null;
    private PuzzleCell associated = null;
    private bool isLarge = false;
    private int power = 0;
    private int bonus = 0;
    /// <summary>
    /// Read in the constructor, before the pieces are removed at frame 1. It is true if either cell
    /// had mana, and the same value is passed to every Remove and TakeDamage call.
    /// </summary>
    private bool canSpreadMana = false;

    /// <summary>
    /// Holds a cell or a piece, whichever AddToMarkList found markable. Both are damaged through
    /// the IPuzzleRemovable interface.
    /// </summary>
    private List<IPuzzleRemovable> markList = null;
    private AroundEffect effect = null;

    public AroundCrystalTask(PuzzleCell origin, PuzzleCell associated, bool isLarge, int power, int bonus)
    {
        this.origin = origin;
        this.associated = associated;
        this.isLarge = isLarge;
        this.power = power;
        this.bonus = bonus;
        // associated is null for a single crystal. When it is set, its mana is ORed in, so mana
        // from either crystal spreads through the whole blast.
        canSpreadMana = origin.hasMana;

        if (associated != null)
        {
            canSpreadMana |= associated.hasMana;
        }

        markList = new List<IPuzzleRemovable>();
    }

    public override void Play()
    {
        base.Play();

        if (isLarge)
        {
            // The large pattern is every cell within Manhattan distance 3 of the origin, except
            // the origin itself: 1, 3, 5, 6, 5, 3 and 1 cells per row, 24 in all. The small
            // pattern below is the 8 surrounding cells.
            int[] dxs = { 0, -1, 0, 1, -2, -1, 0, 1, 2, -3, -2, -1, 1, 2, 3, -2, -1, 0, 1, 2, -1, 0, 1, 0 };
            int[] dys = { -3, -2, -2, -2, -1, -1, -1, -1, -1, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 3 };

            for (int i = 0; i < dxs.Length; i++)
            {
                AddToMarkList(origin.column + dxs[i], origin.row + dys[i]);
            }
        }
        else
        {
            int[] dxs = { -1, 0, 1, -1, 1, -1, 0, 1 };
            int[] dys = { -1, -1, -1, 0, 0, 1, 1, 1 };

            for (int i = 0; i < dxs.Length; i++)
            {
                AddToMarkList(origin.column + dxs[i], origin.row + dys[i]);
            }
        }

        effect = effectManager.aroundEffectPool.Acquire();
        effect.Play(origin);
        soundManager.bomb_around.Play();
    }

    private void AddToMarkList(int column, int row)
    {
        // Offsets near the board edge fall outside the grid and are skipped. For example, an
        // origin in column 0 drops every negative dx.
        if (column < 0 || PuzzleGrid.Width <= column || row < 0 || PuzzleGrid.Height <= row)
        {
            return;
        }

        PuzzleCell cell = grid[column, row];
        // A markable cell is preferred over its piece. Marking happens here in Play, well before
        // damage at frame 15, so targets are flagged for the whole animation.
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

        switch (currentFrame)
        {
            case 1:
                // Only a combined pair removes its two source pieces and awards the bonus. The
                // score is sent from the midpoint between the two cells, found with Lerp at 0.5.
                if (associated != null)
                {
                    origin.piece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    associated.piece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    eventManager.remove.onSendScore.Invoke(bonus, Vector3.Lerp(origin.transform.position, associated.transform.position, 0.5f));
                }
                break;
            case 15:
                // Every target takes the same power on one frame, with no delay for distance.
                for (int i = 0; i < markList.Count; i++)
                {
                    markList[i].TakeDamage(power, PuzzleRemoveEffectType.Crystal, canSpreadMana);
                }
                break;
            case 45:
                effectManager.aroundEffectPool.Release(effect);
                isPlaying = false;
                break;
        }
    }
}

public class CrossCrystalTask : IPuzzleTask
{
    private PuzzleCell origin = null;
    private PuzzleCell associated = null;
    private bool horizontal = false;
    private bool vertical = false;
    private bool diagonal = false;
    private int power = 0;
    private int bonus = 0;
    private bool canSpreadMana = false;

    private List<IPuzzleRemovable> markList = null;
    private List<CrossLineEffect> effectList = null;

    public CrossCrystalTask(PuzzleCell origin, PuzzleCell associated, bool horizontal, bool vertical, bool diagonal, int power, int bonus)
    {
        this.origin = origin;
        this.associated = associated;
        this.horizontal = horizontal;
        this.vertical = vertical;
        this.diagonal = diagonal;
        this.power = power;
        this.bonus = bonus;
        // As in the around blast, mana from either crystal in a pair enables spreading for every
        // hit.
        canSpreadMana = origin.hasMana;

        if (associated != null)
        {
            canSpreadMana |= associated.hasMana;
        }

        markList = new List<IPuzzleRemovable>();
        effectList = new List<CrossLineEffect>();
    }

    public override void Play()
    {
        base.Play();

        if (horizontal)
        {
            // A full row through the origin, including the origin cell itself. Two effects at 90
            // and 270 degrees run the line in both directions.
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                AddToMarkList(c, origin.row);
            }

            AddToEffectList(origin, 90f);
            AddToEffectList(origin, 270f);
        }

        if (vertical)
        {
            for (int r = 0; r < PuzzleGrid.Height; r++)
            {
                AddToMarkList(origin.column, r);
            }

            AddToEffectList(origin, 0f);
            AddToEffectList(origin, 180f);
        }

        if (diagonal)
        {
            // Each step i reaches the four diagonal cells at distance i. The loop runs to the
            // larger grid side so a corner origin still reaches the far corner, and AddToMarkList
            // discards the steps that leave the grid.
            for (int i = 0; i < Mathf.Max(PuzzleGrid.Width, PuzzleGrid.Height); i++)
            {
                AddToMarkList(origin.column - i, origin.row - i);
                AddToMarkList(origin.column + i, origin.row - i);
                AddToMarkList(origin.column - i, origin.row + i);
                AddToMarkList(origin.column + i, origin.row + i);
            }

            AddToEffectList(origin, 45f);
            AddToEffectList(origin, 135f);
            AddToEffectList(origin, 225f);
            AddToEffectList(origin, 315f);
        }
        soundManager.bomb_line.Play();
    }

    private void AddToMarkList(int column, int row)
    {
        if (column < 0 || PuzzleGrid.Width <= column || row < 0 || PuzzleGrid.Height <= row)
        {
            return;
        }

        PuzzleCell cell = grid[column, row];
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

    private void AddToEffectList(PuzzleCell cell, float rotation)
    {
        CrossLineEffect effect = effectManager.crossLineEffectPool.Acquire();
        // The false flag is the one difference from the large version's effect call.
        effect.Play(cell, rotation, false);
        effectList.Add(effect);
    }

    public override void Loop()
    {
        base.Loop();

        // Damage spreads in a wave, one ring every 3 frames. A target's ring is its Chebyshev
        // distance from the origin, so a cell 2 columns and 1 row away is hit at frame 6, when 6 /
        // 3 == max(2, 1).
        if (currentFrame % 3 == 0)
        {
            // The loop runs backwards so that RemoveAt does not shift items that are still to be
            // checked. Removing a target after it is hit keeps it from being damaged again.
            for (int i = markList.Count - 1; i >= 0; i--)
            {
                IPuzzleRemovable removable = markList[i];

                if (currentFrame / 3 == Mathf.Max(Mathf.Abs(origin.column - removable.column), Mathf.Abs(origin.row - removable.row)))
                {
                    removable.TakeDamage(power, PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    markList.RemoveAt(i);
                }
            }
        }

        switch (currentFrame)
        {
            case 1:
                if (associated != null)
                {
                    origin.piece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    associated.piece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    eventManager.remove.onSendScore.Invoke(bonus, Vector3.Lerp(origin.transform.position, associated.transform.position, 0.5f));
                }
                break;
            case 40:
                // All line effects are returned to the pool together, and only then is the task
                // marked finished.
                for (int i = effectList.Count - 1; i >= 0; i--)
                {
                    effectManager.crossLineEffectPool.Release(effectList[i]);
                    effectList.RemoveAt(i);
                }
                isPlaying = false;
                break;
        }
    }
}

public class LargeCrossCrystalTask : IPuzzleTask
{
    private PuzzleCell origin = null;
    private PuzzleCell associated = null;
    private bool horizontal = false;
    private bool vertical = false;
    private int power = 0;
    private int bonus = 0;
    private bool canSpreadMana = false;

    private List<IPuzzleRemovable> markList = null;
    private List<CrossLineEffect> effectList = null;

    public LargeCrossCrystalTask(PuzzleCell origin, PuzzleCell associated, bool horizontal, bool vertical, int power, int bonus)
    {
        this.origin = origin;
        this.associated = associated;
        this.horizontal = horizontal;
        this.vertical = vertical;
        this.power = power;
        this.bonus = bonus;
        canSpreadMana = origin.hasMana;

        if (associated != null)
        {
            canSpreadMana |= associated.hasMana;
        }

        markList = new List<IPuzzleRemovable>();
        effectList = new List<CrossLineEffect>();
    }

    public override void Play()
    {
        base.Play();

        if (horizontal)
        {
            for (int c = 0; c < PuzzleGrid.Width; c++)
            {
                // Covers three rows centred on the origin's row. Rows above the top or below the
                // bottom are skipped by the bounds check.
                AddToMarkList(c, origin.row - 1);
                AddToMarkList(c, origin.row);
                AddToMarkList(c, origin.row + 1);
            }

            AddToEffectList(origin, 90f);
            AddToEffectList(origin, 270f);
        }

        if (vertical)
        {
            for (int r = 0; r < PuzzleGrid.Height; r++)
            {
                // Likewise covers three columns centred on the origin's column.
                AddToMarkList(origin.column - 1, r);
                AddToMarkList(origin.column, r);
                AddToMarkList(origin.column + 1, r);
            }

            AddToEffectList(origin, 0f);
            AddToEffectList(origin, 180f);
        }
        soundManager.bomb_line.Play();
    }

    private void AddToMarkList(int column, int row)
    {
        if (column < 0 || PuzzleGrid.Width <= column || row < 0 || PuzzleGrid.Height <= row)
        {
            return;
        }

        PuzzleCell cell = grid[column, row];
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

    private void AddToEffectList(PuzzleCell cell, float rotation)
    {
        CrossLineEffect effect = effectManager.crossLineEffectPool.Acquire();
        // Passes true for the same effect, where CrossCrystalTask passes false.
        effect.Play(cell, rotation, true);
        effectList.Add(effect);
    }

    public override void Loop()
    {
        base.Loop();

        if (currentFrame % 3 == 0)
        {
            for (int i = markList.Count - 1; i >= 0; i--)
            {
                IPuzzleRemovable removable = markList[i];

                // Uses the same timing as CrossCrystalTask. Cells in the outer bands are one row
                // or column off the origin, so a cell at column distance 0 in an adjacent row is
                // hit at frame 3.
                if (currentFrame / 3 == Mathf.Max(Mathf.Abs(origin.column - removable.column), Mathf.Abs(origin.row - removable.row)))
                {
                    markList[i].TakeDamage(power, PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    markList.RemoveAt(i);
                }
            }
        }

        switch (currentFrame)
        {
            case 1:
                if (associated != null)
                {
                    origin.piece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    associated.piece.Remove(PuzzleRemoveEffectType.Crystal, canSpreadMana);
                    eventManager.remove.onSendScore.Invoke(bonus, Vector3.Lerp(origin.transform.position, associated.transform.position, 0.5f));
                }
                break;
            case 40:
                for (int i = effectList.Count - 1; i >= 0; i--)
                {
                    effectManager.crossLineEffectPool.Release(effectList[i]);
                    effectList.RemoveAt(i);
                }
                isPlaying = false;
                break;
        }
    }
}
