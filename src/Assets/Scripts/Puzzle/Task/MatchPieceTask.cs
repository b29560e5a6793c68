/*
 * Turns one solved match into board effects. The constructor copies the solution's pieces. Play
 * runs after the task manager's Init has supplied the grid and managers, and marks each matched
 * cell or, failing that, its piece. The first Loop damages every marked item, may place a crystal
 * on the matched area, and ends the task, so the task lives for a single pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchPieceTask : IPuzzleTask
{
    private PuzzleSolution solution;

    private PuzzlePiece[] pieceList;

    /// <summary>
    /// Holds cells and pieces alike, because Play marks whichever of the two is markable; Loop
    /// damages exactly these items and nothing else.
    /// </summary>
    private List<IPuzzleRemovable> markList;

    /// <summary>
    /// Sticky OR over the marked positions: one cell with mana makes every item in the match spread
    /// mana when it takes damage.
    /// </summary>
    private bool canSpreadMana;

    public MatchPieceTask(PuzzleSolution solution)
    {
        this.solution = solution;
        this.pieceList = solution.ToArray();

        this.markList = new List<IPuzzleRemovable>();
        this.canSpreadMana = false;
    }

    public override void Play ()
    {
        base.Play ();

        for (int i = 0; i < this.pieceList.Length; i++)
        {
            PuzzleCell cell = this.grid[this.pieceList[i].column, this.pieceList[i].row];

            // The cell takes priority over its piece; a position whose cell and piece are both
            // unmarkable stays out of markList and takes no damage.
            if (cell.markable)
            {
                cell.SetMark();
                this.markList.Add(cell);
                this.canSpreadMana |= cell.hasMana;
            }
            else if (cell.hasPiece && cell.piece.markable)
            {
                cell.piece.SetMark();
                this.markList.Add(cell.piece);
                this.canSpreadMana |= cell.hasMana;
            }
        }
    }

    public override void Loop ()
    {
        base.Loop ();

        PuzzleCell originCell = null;
        // Grows with the size of the match: 3 pieces give 5 * 2 = 10, and 5 pieces give 5 * 4 =
        // 20.
        int damage = 5 * (this.pieceList.Length - 1) ;
        
        for (int i = 0; i < this.markList.Count; i++)
        {
            IPuzzleRemovable item = this.markList[i];

            // The crystal goes on the first mutatable item in marking order; if no marked item is
            // mutatable, no crystal is created at all.
            if (!originCell && item.mutatable)
            {
                originCell = this.grid[item.column, item.row];
            }

            item.TakeDamage(damage, PuzzleRemoveEffectType.Normal, this.canSpreadMana);
        }

        if (originCell)
        {
            PuzzlePiece crystal = null;

            // Checks run from the strongest result to the weakest, and the first hit wins. A
            // horizontal 5 with a vertical 3 sums to 8 and yields Rainbow before the
            // five-in-a-line test. A horizontal 3 with a vertical 3 falls through to the L or
            // cross test. A plain three in a row matches no branch and leaves crystal null.
            if (this.solution.horizontalCount + this.solution.verticalCount >= 8)
            {
                crystal = this.grid.pieceManager.CreateCrystal(PuzzleColorType.Rainbow, PuzzleCrystalType.Rainbow, PuzzleCrystalPower.Rainbow);
                this.soundManager.bomb_create.Play();
            }
            else if (this.solution.horizontalCount >= 5 || this.solution.verticalCount >= 5)
            {
                crystal = this.grid.pieceManager.CreateCrystal(PuzzleColorType.None, PuzzleCrystalType.Magical, PuzzleCrystalPower.Magical);
                this.soundManager.bomb_create.Play();
            }
            else if (this.solution.squareCount >= 4)
            {
                crystal = this.grid.pieceManager.CreateCrystal(this.solution.color, PuzzleCrystalType.Star, PuzzleCrystalPower.Star);
                this.soundManager.bomb_create.Play();
            }
            else if (this.solution.horizontalCount >= 3 && this.solution.verticalCount >= 3)
            {
                if (this.solution.isLShaped)
                {
                    crystal = this.grid.pieceManager.CreateCrystal(this.solution.color, PuzzleCrystalType.Around, PuzzleCrystalPower.Around);
                    this.soundManager.bomb_create.Play();
                }
                else
                {
                    crystal = this.grid.pieceManager.CreateCrystal(this.solution.color, PuzzleCrystalType.Cross, PuzzleCrystalPower.Cross);
                    this.soundManager.bomb_create.Play();
                }
            }
            else if (this.solution.horizontalCount >= 4)
            {
                // A horizontal run of four produces a Vline crystal; a vertical run of four,
                // below, produces an Hline crystal.
                crystal = this.grid.pieceManager.CreateCrystal(this.solution.color, PuzzleCrystalType.Vline, PuzzleCrystalPower.Vline);
                this.soundManager.bomb_create.Play();
            }
            else if (this.solution.verticalCount >= 4)
            {
                crystal = this.grid.pieceManager.CreateCrystal(this.solution.color, PuzzleCrystalType.Hline, PuzzleCrystalPower.Hline);
                this.soundManager.bomb_create.Play();
            }            

            if (crystal != null)
            {
                crystal.Add(originCell, 0.0f);
            }
        }

        // The manager drops this task on the first Loop pass that sees isPlaying false.
        this.isPlaying = false;
    }
}
