/*
 * Finds matches on the board in three ways. Solve grows candidates around one cell in each
 * direction, allowing rainbow wildcards, and merges the runs and squares that qualify. SolveAll
 * scans every row, column and 2x2 block with exact colors, adds rainbow-centred matches from
 * Solve, and merges overlapping results. Hint tries each adjacent pair as a special-piece
 * combination or as a swap, and picks one working move at random. Hint swaps pieces on the live
 * grid and swaps them back before moving on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleSolver
{
    private PuzzleGrid grid;
    public PuzzleSolver(PuzzleGrid grid)
    {
        this.grid = grid;
    }
    /// <summary>
    /// The result is seeded at the cell and only absorbs runs of three or more and complete
    /// squares, so a cell with no match returns a solution whose counts are all 1.
    /// </summary>
    public PuzzleSolution Solve(PuzzleCell cell)
    {
        int column = cell.column;
        int row = cell.row;
        PuzzleSolution solution = new PuzzleSolution(grid[column, row]);
        // Each axis is walked twice in opposite orders because a rainbow seed locks onto the first
        // color it meets. With red to the left and blue to the right, left-first becomes a red run
        // and right-first a blue one.
        PuzzleSolution leftFirstSolution = new PuzzleSolution(grid[column, row]);
        PuzzleSolution rightFirstSolution = new PuzzleSolution(grid[column, row]);
        PuzzleSolution upFirstSolution = new PuzzleSolution(grid[column, row]);
        PuzzleSolution downFirstSolution = new PuzzleSolution(grid[column, row]);
        // Each walk stops at the first cell that fails to match, so only the unbroken run touching
        // the cell is counted.
        for (int i = column - 1; i >= 0; i--)
        {
            if (!leftFirstSolution.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        // The second walk continues the same solution, adding the other side to the count built so
        // far.
        for (int i = column + 1; i < PuzzleGrid.Width; i++)
        {
            if (!leftFirstSolution.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        for (int i = column + 1; i < PuzzleGrid.Width; i++)
        {
            if (!rightFirstSolution.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        for (int i = column - 1; i >= 0; i--)
        {
            if (!rightFirstSolution.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        for (int i = row - 1; i >= 0; i--)
        {
            if (!upFirstSolution.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        for (int i = row + 1; i < PuzzleGrid.Height; i++)
        {
            if (!upFirstSolution.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        for (int i = row + 1; i < PuzzleGrid.Height; i++)
        {
            if (!downFirstSolution.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        for (int i = row - 1; i >= 0; i--)
        {
            if (!downFirstSolution.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        // Only runs of three or more are merged. The first merged run's color settles the result's
        // color. A later run of another color shares the seed, so TryMerge returns true but adds
        // nothing.
        if (leftFirstSolution.horizontalCount >= 3)
        {
            solution.TryMerge(leftFirstSolution);
        }
        if (rightFirstSolution.horizontalCount >= 3)
        {
            solution.TryMerge(rightFirstSolution);
        }
        if (upFirstSolution.verticalCount >= 3)
        {
            solution.TryMerge(upFirstSolution);
        }
        if (downFirstSolution.verticalCount >= 3)
        {
            solution.TryMerge(downFirstSolution);
        }
        // Four 2x2 squares are tried, one with the cell at each corner; each guard skips a square
        // whose probed column would pass 0 or 7, or whose row would pass 0 or 8.
        if (column > 0 && row > 0)
        {
            PuzzleSolution upperLeftSquare = new PuzzleSolution(grid[column, row]);
            upperLeftSquare.TryMatch(grid[column - 1, row - 1], PuzzleSolution.Type.Square, true);
            upperLeftSquare.TryMatch(grid[column, row - 1], PuzzleSolution.Type.Square, true);
            upperLeftSquare.TryMatch(grid[column - 1, row], PuzzleSolution.Type.Square, true);
            // squareCount reaches 4 only when all three neighbours were accepted; each failed
            // TryMatch leaves it lower.
            if (upperLeftSquare.squareCount == 4)
            {
                solution.TryMerge(upperLeftSquare);
            }
        }
        if (column < 7 && row > 0)
        {
            PuzzleSolution upperRightSquare = new PuzzleSolution(grid[column, row]);
            upperRightSquare.TryMatch(grid[column, row - 1], PuzzleSolution.Type.Square, true);
            upperRightSquare.TryMatch(grid[column + 1, row - 1], PuzzleSolution.Type.Square, true);
            upperRightSquare.TryMatch(grid[column + 1, row], PuzzleSolution.Type.Square, true);
            if (upperRightSquare.squareCount == 4)
            {
                solution.TryMerge(upperRightSquare);
            }
        }
        if (column > 0 && row < 8)
        {
            PuzzleSolution lowerLeftSquare = new PuzzleSolution(grid[column, row]);
            lowerLeftSquare.TryMatch(grid[column - 1, row], PuzzleSolution.Type.Square, true);
            lowerLeftSquare.TryMatch(grid[column - 1, row + 1], PuzzleSolution.Type.Square, true);
            lowerLeftSquare.TryMatch(grid[column, row + 1], PuzzleSolution.Type.Square, true);
            if (lowerLeftSquare.squareCount == 4)
            {
                solution.TryMerge(lowerLeftSquare);
            }
        }
        if (column < 7 && row < 8)
        {
            PuzzleSolution lowerRightSquare = new PuzzleSolution(grid[column, row]);
            lowerRightSquare.TryMatch(grid[column + 1, row], PuzzleSolution.Type.Square, true);
            lowerRightSquare.TryMatch(grid[column, row + 1], PuzzleSolution.Type.Square, true);
            lowerRightSquare.TryMatch(grid[column + 1, row + 1], PuzzleSolution.Type.Square, true);
            if (lowerRightSquare.squareCount == 4)
            {
                solution.TryMerge(lowerRightSquare);
            }
        }
        return solution;
    }
    public PuzzleSolution[] SolveAll()
    {
        List<PuzzleSolution> list = new List<PuzzleSolution>();
        for (int i = 0; i < PuzzleGrid.Height; i++)
        {
            PuzzleSolution horizontalSolution = new PuzzleSolution(grid[0, i]);
            // A row is scanned as runs. When a cell breaks the run, the run is kept if it reached
            // three, and a new run starts at the breaking cell. Example: R R R B B gives one run
            // of three reds, then a blue run of two that is dropped.
            for (int j = 1; j < PuzzleGrid.Width; j++)
            {
                if (!horizontalSolution.TryMatch(grid[j, i], PuzzleSolution.Type.Horizontal, false))
                {
                    if (horizontalSolution.horizontalCount >= 3)
                    {
                        AddToSolutionList(list, horizontalSolution);
                    }
                    horizontalSolution = new PuzzleSolution(grid[j, i]);
                }
            }
            // The last run of each row is flushed here, since no breaking cell follows it.
            if (horizontalSolution.horizontalCount >= 3)
            {
                AddToSolutionList(list, horizontalSolution);
            }
        }
        for (int column = 0; column < PuzzleGrid.Width; column++)
        {
            PuzzleSolution verticalSolution = new PuzzleSolution(grid[column, 0]);
            for (int row = 1; row < PuzzleGrid.Height; row++)
            {
                if (!verticalSolution.TryMatch(grid[column, row], PuzzleSolution.Type.Vertical, false))
                {
                    if (verticalSolution.verticalCount >= 3)
                    {
                        AddToSolutionList(list, verticalSolution);
                    }
                    verticalSolution = new PuzzleSolution(grid[column, row]);
                }
            }
            if (verticalSolution.verticalCount >= 3)
            {
                AddToSolutionList(list, verticalSolution);
            }
        }
        // The loops cover the top-left corners of 2x2 blocks for rows 0 to 7 and columns 0 to 6,
        // so row + 1 and column + 1 reach at most 8 and 7.
        for (int row = 0; row < 8; row++)
        {
            for (int column = 0; column < 7; column++)
            {
                PuzzleSolution squareSolution = new PuzzleSolution(grid[column, row]);
                squareSolution.TryMatch(grid[column + 1, row], PuzzleSolution.Type.Square, false);
                squareSolution.TryMatch(grid[column, row + 1], PuzzleSolution.Type.Square, false);
                squareSolution.TryMatch(grid[column + 1, row + 1], PuzzleSolution.Type.Square, false);
                if (squareSolution.squareCount == 4)
                {
                    AddToSolutionList(list, squareSolution);
                }
            }
        }
        for (int row = 0; row < PuzzleGrid.Height; row++)
        {
            for (int column = 0; column < PuzzleGrid.Width; column++)
            {
                PuzzleCell cell = grid[column, row];
                if (cell.hasPiece)
                {
                    // In the exact-color scans above a rainbow piece matches only other rainbows.
                    // So each one is solved here with wildcards allowed and kept if it forms a
                    // line or a square.
                    if (cell.piece.color == PuzzleColorType.Rainbow)
                    {
                        PuzzleSolution rainbowSolution = Solve(cell);
                        if (rainbowSolution.horizontalCount >= 3 || rainbowSolution.verticalCount >= 3 || rainbowSolution.squareCount >= 4)
                        {
                            AddToSolutionList(list, rainbowSolution);
                        }
                    }
                }
            }
        }
        return list.ToArray();
    }
    /// <summary>
    /// Every list entry sharing a piece with the new solution is removed, its pieces folded in when
    /// TryMerge unions them, and then the new solution is added. Walking backward keeps RemoveAt
    /// from skipping entries.
    /// </summary>
    private void AddToSolutionList(List<PuzzleSolution> list, PuzzleSolution solution)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (solution.TryMerge(list[i]))
            {
                list.RemoveAt(i);
            }
        }
        list.Add(solution);
    }
    public PuzzleHint Hint()
    {
        List<PuzzleHint> list = new List<PuzzleHint>();
        for (int i = 0; i < PuzzleGrid.Height; i++)
        {
            for (int j = 0; j < PuzzleGrid.Width; j++)
            {
                PuzzleCell cell = grid[j, i];
                // Only the right and lower neighbours are taken, so each adjacent pair is checked
                // once; the bottom-right cell has none and is skipped.
                List<PuzzleCell> neighborList = new List<PuzzleCell>();
                if (j + 1 < PuzzleGrid.Width)
                {
                    neighborList.Add(grid[j + 1, i]);
                }
                if (i + 1 < PuzzleGrid.Height)
                {
                    neighborList.Add(grid[j, i + 1]);
                }
                if (neighborList.Count == 0)
                {
                    continue;
                }
                bool found = false;
                // Special combinations are hints without needing a match: two crystals, or a
                // normal piece with a magical crystal in either order. Neither cell may have ivy,
                // and no wall may lie between them.
                if (!cell.hasIvy && cell.hasPiece)
                {
                    for (int k = 0; k < neighborList.Count; k++)
                    {
                        PuzzleCell neighbor = neighborList[k];
                        if (!neighbor.hasIvy && neighbor.hasPiece && !grid.wallList.HasWallBetween(cell, neighbor))
                        {
                            if (cell.piece.type == PuzzlePieceType.Crystal && neighbor.piece.type == PuzzlePieceType.Crystal ||
                                cell.piece.type == PuzzlePieceType.Normal && neighbor.piece.crystalType == PuzzleCrystalType.Magical ||
                                cell.piece.crystalType == PuzzleCrystalType.Magical && neighbor.piece.type == PuzzlePieceType.Normal)
                            {
                                list.Add(new PuzzleHint
                                {
                                    source = cell.piece,
                                    target = neighbor.piece,
                                    solution = new PuzzleSolution(cell.piece, neighbor.piece)
                                });
                                found = true;
                                break;
                            }
                        }
                    }
                }
                // A cell with a special combination skips the swap test for all its neighbours.
                if (found)
                {
                    continue;
                }
                for (int l = 0; l < neighborList.Count; l++)
                {
                    PuzzleCell neighbor = neighborList[l];
                    if (!grid.CanSwap(cell, neighbor))
                    {
                        continue;
                    }
                    // The pieces are swapped on the real grid so Solve sees the board after the
                    // move. They are restored right after both solves, before anything else reads
                    // the grid.
                    PuzzlePiece piece = cell.piece;
                    PuzzlePiece neighborPiece = neighborList[l].piece;
                    cell.piece = neighborPiece;
                    neighbor.piece = piece;
                    PuzzleSolution solution = Solve(cell);
                    PuzzleSolution neighborSolution = Solve(neighbor);
                    cell.piece = piece;
                    neighbor.piece = neighborPiece;
                    // Each side of the swap that forms a match gives its own hint, so one move can
                    // appear twice with different solutions.
                    if (solution.isMatching)
                    {
                        list.Add(new PuzzleHint
                        {
                            source = piece,
                            target = neighborPiece,
                            solution = solution
                        });
                    }
                    if (neighborSolution.isMatching)
                    {
                        list.Add(new PuzzleHint
                        {
                            source = piece,
                            target = neighborPiece,
                            solution = neighborSolution
                        });
                    }
                }
            }
        }
        if (list.Count == 0)
        {
            return null;
        }
        // Random.Range with int arguments excludes the upper bound, so the index is always within
        // the list.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
