/*
 * Rearranges the board when the solver finds no hint. Normal pieces and empty cells outside ivy
 * are collected, the cell list is shuffled, and each piece is sent to the cell at its own index.
 * This repeats up to ten times, until the solver finds a hint, and the task ends in its first Loop
 * either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShuffleTask : IPuzzleTask
{
    private int retryCount;

    public ShuffleTask()
    {
        this.retryCount = 10;
    }

    public override void Loop ()
    {
        base.Loop ();
        
        List<PuzzleCell> cellList = new List<PuzzleCell>();
        List<PuzzlePiece> pieceList = new List<PuzzlePiece>();

        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = this.grid[column, row];
            
                if (!cell.exists || cell.hasIvy)
                {
                    continue;
                }

                // Non-Normal pieces keep their cells, and their cells are not offered as targets.
                if (cell.hasPiece && cell.piece.type == PuzzlePieceType.Normal)
                {
                    cellList.Add(cell);
                    pieceList.Add(cell.piece);
                }
                else if (!cell.hasPiece)
                {
                    cellList.Add(cell);
                }
            }
        }

        while (this.retryCount > 0)
        {
            // Pieces never outnumber cells, because every collected piece also added its own cell,
            // so cellList[i] is always in range.
            cellList.Shuffle();

            for (int i = 0; i < pieceList.Count; i++)
            {
                PuzzlePiece piece = pieceList[i];
                // Each piece is first set idle on the cell it currently holds in the grid, then
                // sent toward its new cell.
                piece.view.Idle(this.grid[piece.column, piece.row], 0.0f);
                piece.view.Move(cellList[i], false, false);
            }

            this.retryCount--;

            PuzzleHint hint = this.solver.Hint();

            if (hint != null)
            {
                break;
            }
        }

        this.isPlaying = false;
    }
}
