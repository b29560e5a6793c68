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
    public PuzzleSolution Solve(PuzzleCell cell)
    {
        int column = cell.column;
        int row = cell.row;
        PuzzleSolution puzzleSolution = new PuzzleSolution(grid[column, row]);
        PuzzleSolution puzzleSolution2 = new PuzzleSolution(grid[column, row]);
        PuzzleSolution puzzleSolution3 = new PuzzleSolution(grid[column, row]);
        PuzzleSolution puzzleSolution4 = new PuzzleSolution(grid[column, row]);
        PuzzleSolution puzzleSolution5 = new PuzzleSolution(grid[column, row]);
        for (int i = column - 1; i >= 0; i--)
        {
            if (!puzzleSolution2.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        for (int i = column + 1; i < 8; i++)
        {
            if (!puzzleSolution2.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        for (int i = column + 1; i < 8; i++)
        {
            if (!puzzleSolution3.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        for (int i = column - 1; i >= 0; i--)
        {
            if (!puzzleSolution3.TryMatch(grid[i, row], PuzzleSolution.Type.Horizontal, true))
            {
                break;
            }
        }
        for (int i = row - 1; i >= 0; i--)
        {
            if (!puzzleSolution4.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        for (int i = row + 1; i < 9; i++)
        {
            if (!puzzleSolution4.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        for (int i = row + 1; i < 9; i++)
        {
            if (!puzzleSolution5.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        for (int i = row - 1; i >= 0; i--)
        {
            if (!puzzleSolution5.TryMatch(grid[column, i], PuzzleSolution.Type.Vertical, true))
            {
                break;
            }
        }
        if (puzzleSolution2.horizontalCount >= 3)
        {
            puzzleSolution.TryMerge(puzzleSolution2);
        }
        if (puzzleSolution3.horizontalCount >= 3)
        {
            puzzleSolution.TryMerge(puzzleSolution3);
        }
        if (puzzleSolution4.verticalCount >= 3)
        {
            puzzleSolution.TryMerge(puzzleSolution4);
        }
        if (puzzleSolution5.verticalCount >= 3)
        {
            puzzleSolution.TryMerge(puzzleSolution5);
        }
        if (column > 0 && row > 0)
        {
            PuzzleSolution puzzleSolution6 = new PuzzleSolution(grid[column, row]);
            puzzleSolution6.TryMatch(grid[column - 1, row - 1], PuzzleSolution.Type.Square, true);
            puzzleSolution6.TryMatch(grid[column, row - 1], PuzzleSolution.Type.Square, true);
            puzzleSolution6.TryMatch(grid[column - 1, row], PuzzleSolution.Type.Square, true);
            if (puzzleSolution6.squareCount == 4)
            {
                puzzleSolution.TryMerge(puzzleSolution6);
            }
        }
        if (column < 7 && row > 0)
        {
            PuzzleSolution puzzleSolution7 = new PuzzleSolution(grid[column, row]);
            puzzleSolution7.TryMatch(grid[column, row - 1], PuzzleSolution.Type.Square, true);
            puzzleSolution7.TryMatch(grid[column + 1, row - 1], PuzzleSolution.Type.Square, true);
            puzzleSolution7.TryMatch(grid[column + 1, row], PuzzleSolution.Type.Square, true);
            if (puzzleSolution7.squareCount == 4)
            {
                puzzleSolution.TryMerge(puzzleSolution7);
            }
        }
        if (column > 0 && row < 8)
        {
            PuzzleSolution puzzleSolution8 = new PuzzleSolution(grid[column, row]);
            puzzleSolution8.TryMatch(grid[column - 1, row], PuzzleSolution.Type.Square, true);
            puzzleSolution8.TryMatch(grid[column - 1, row + 1], PuzzleSolution.Type.Square, true);
            puzzleSolution8.TryMatch(grid[column, row + 1], PuzzleSolution.Type.Square, true);
            if (puzzleSolution8.squareCount == 4)
            {
                puzzleSolution.TryMerge(puzzleSolution8);
            }
        }
        if (column < 7 && row < 8)
        {
            PuzzleSolution puzzleSolution9 = new PuzzleSolution(grid[column, row]);
            puzzleSolution9.TryMatch(grid[column + 1, row], PuzzleSolution.Type.Square, true);
            puzzleSolution9.TryMatch(grid[column, row + 1], PuzzleSolution.Type.Square, true);
            puzzleSolution9.TryMatch(grid[column + 1, row + 1], PuzzleSolution.Type.Square, true);
            if (puzzleSolution9.squareCount == 4)
            {
                puzzleSolution.TryMerge(puzzleSolution9);
            }
        }
        return puzzleSolution;
    }
    public PuzzleSolution[] SolveAll()
    {
        List<PuzzleSolution> list = new List<PuzzleSolution>();
        for (int i = 0; i < 9; i++)
        {
            PuzzleSolution puzzleSolution = new PuzzleSolution(grid[0, i]);
            for (int j = 1; j < 8; j++)
            {
                if (!puzzleSolution.TryMatch(grid[j, i], PuzzleSolution.Type.Horizontal, false))
                {
                    if (puzzleSolution.horizontalCount >= 3)
                    {
                        AddToSolutionList(list, puzzleSolution);
                    }
                    puzzleSolution = new PuzzleSolution(grid[j, i]);
                }
            }
            if (puzzleSolution.horizontalCount >= 3)
            {
                AddToSolutionList(list, puzzleSolution);
            }
        }
        for (int k = 0; k < 8; k++)
        {
            PuzzleSolution puzzleSolution2 = new PuzzleSolution(grid[k, 0]);
            for (int l = 1; l < 9; l++)
            {
                if (!puzzleSolution2.TryMatch(grid[k, l], PuzzleSolution.Type.Vertical, false))
                {
                    if (puzzleSolution2.verticalCount >= 3)
                    {
                        AddToSolutionList(list, puzzleSolution2);
                    }
                    puzzleSolution2 = new PuzzleSolution(grid[k, l]);
                }
            }
            if (puzzleSolution2.verticalCount >= 3)
            {
                AddToSolutionList(list, puzzleSolution2);
            }
        }
        for (int m = 0; m < 8; m++)
        {
            for (int n = 0; n < 7; n++)
            {
                PuzzleSolution puzzleSolution3 = new PuzzleSolution(grid[n, m]);
                puzzleSolution3.TryMatch(grid[n + 1, m], PuzzleSolution.Type.Square, false);
                puzzleSolution3.TryMatch(grid[n, m + 1], PuzzleSolution.Type.Square, false);
                puzzleSolution3.TryMatch(grid[n + 1, m + 1], PuzzleSolution.Type.Square, false);
                if (puzzleSolution3.squareCount == 4)
                {
                    AddToSolutionList(list, puzzleSolution3);
                }
            }
        }
        for (int num = 0; num < 9; num++)
        {
            for (int num2 = 0; num2 < 8; num2++)
            {
                PuzzleCell puzzleCell = grid[num2, num];
                if (puzzleCell.hasPiece)
                {
                    if (puzzleCell.piece.color == PuzzleColorType.Rainbow)
                    {
                        PuzzleSolution puzzleSolution4 = Solve(puzzleCell);
                        if (puzzleSolution4.horizontalCount >= 3 || puzzleSolution4.verticalCount >= 3 || puzzleSolution4.squareCount >= 4)
                        {
                            AddToSolutionList(list, puzzleSolution4);
                        }
                    }
                }
            }
        }
        return list.ToArray();
    }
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
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                PuzzleCell puzzleCell = grid[j, i];
                List<PuzzleCell> list2 = new List<PuzzleCell>();
                if (j + 1 < 8)
                {
                    list2.Add(grid[j + 1, i]);
                }
                if (i + 1 < 9)
                {
                    list2.Add(grid[j, i + 1]);
                }
                if (list2.Count == 0)
                {
                    continue;
                }
                bool found = false;
                if (!puzzleCell.hasIvy && puzzleCell.hasPiece)
                {
                    for (int k = 0; k < list2.Count; k++)
                    {
                        PuzzleCell puzzleCell2 = list2[k];
                        if (!puzzleCell2.hasIvy && puzzleCell2.hasPiece && !grid.wallList.HasWallBetween(puzzleCell, puzzleCell2))
                        {
                            if (puzzleCell.piece.type == PuzzlePieceType.Crystal && puzzleCell2.piece.type == PuzzlePieceType.Crystal ||
                                puzzleCell.piece.type == PuzzlePieceType.Normal && puzzleCell2.piece.crystalType == PuzzleCrystalType.Magical ||
                                puzzleCell.piece.crystalType == PuzzleCrystalType.Magical && puzzleCell2.piece.type == PuzzlePieceType.Normal)
                            {
                                list.Add(new PuzzleHint
                                {
                                    source = puzzleCell.piece,
                                    target = puzzleCell2.piece,
                                    solution = new PuzzleSolution(puzzleCell.piece, puzzleCell2.piece)
                                });
                                found = true;
                                break;
                            }
                        }
                    }
                }
                if (found)
                {
                    continue;
                }
                for (int l = 0; l < list2.Count; l++)
                {
                    PuzzleCell puzzleCell3 = list2[l];
                    if (!grid.CanSwap(puzzleCell, puzzleCell3))
                    {
                        continue;
                    }
                    PuzzlePiece piece = puzzleCell.piece;
                    PuzzlePiece piece2 = list2[l].piece;
                    puzzleCell.piece = piece2;
                    puzzleCell3.piece = piece;
                    PuzzleSolution puzzleSolution = Solve(puzzleCell);
                    PuzzleSolution puzzleSolution2 = Solve(puzzleCell3);
                    puzzleCell.piece = piece;
                    puzzleCell3.piece = piece2;
                    if (puzzleSolution.isMatching)
                    {
                        list.Add(new PuzzleHint
                        {
                            source = piece,
                            target = piece2,
                            solution = puzzleSolution
                        });
                    }
                    if (puzzleSolution2.isMatching)
                    {
                        list.Add(new PuzzleHint
                        {
                            source = piece,
                            target = piece2,
                            solution = puzzleSolution2
                        });
                    }
                }
            }
        }
        if (list.Count == 0)
        {
            return null;
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
