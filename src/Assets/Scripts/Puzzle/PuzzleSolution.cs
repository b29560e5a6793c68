/*
 * Collects one candidate match: a set of pieces sharing a color, plus how far it runs
 * horizontally, vertically and as a 2x2 square. The solver seeds one from a cell and grows it with
 * TryMatch along a line or square. TryMerge folds overlapping candidates together and flags L
 * shapes. Rainbow pieces act as wildcards whose color is fixed by the first real color matched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PuzzleSolution
{
    public enum Type { Horizontal, Vertical, Square }
    private HashSet<PuzzlePiece> pieceSet;
    public PuzzleColorType color { get; private set; }
    public int horizontalCount { get; private set; }
    public int verticalCount { get; private set; }
    public int squareCount { get; private set; }
    public bool isLShaped { get; private set; }
    public bool isMatching {
        get {
            // A match is three in a row or column, or all four cells of a 2x2 square.
            return horizontalCount >= 3 || verticalCount >= 3 || squareCount >= 4;
        }
    }
    public PuzzleSolution(PuzzleCell cell)
    {
        pieceSet = new HashSet<PuzzlePiece>();
        color = PuzzleColorType.None;
        // Counts start at 1 for the seed cell; a seed without a matchable piece leaves color None,
        // so every TryMatch on it fails.
        horizontalCount = 1;
        verticalCount = 1;
        squareCount = 1;
        isLShaped = false;
        if (cell.hasPiece && cell.piece.matchable)
        {
            pieceSet.Add(cell.piece);
            color = cell.piece.color;
        }
    }
    /// <summary>
    /// Pair form used for special-piece hints: color stays None, so it can't be grown with
    /// TryMatch.
    /// </summary>
    public PuzzleSolution(PuzzlePiece piece1, PuzzlePiece piece2)
    {
        pieceSet = new HashSet<PuzzlePiece>
        {
            piece1,
            piece2
        };
        color = PuzzleColorType.None;
        horizontalCount = 1;
        verticalCount = 1;
        squareCount = 1;
        isLShaped = false;
    }
    public bool TryMatch(PuzzleCell cell, Type type, bool allowRainbow)
    {
        if (color == PuzzleColorType.None)
        {
            return false;
        }
        if (!cell.hasPiece)
        {
            return false;
        }
        PuzzlePiece piece = cell.piece;
        if (!piece.matchable)
        {
            return false;
        }
        if (piece.color == PuzzleColorType.None)
        {
            return false;
        }
        if (!allowRainbow && piece.color != color)
        {
            return false;
        }
        // With wildcards allowed, a rainbow on either side matches anything; otherwise the colors
        // must be equal.
        if (allowRainbow && color != PuzzleColorType.Rainbow && piece.color != PuzzleColorType.Rainbow && piece.color != color)
        {
            return false;
        }
        // A rainbow seed takes the color of the first non-rainbow piece it accepts, so later
        // pieces must match that color.
        if (color == PuzzleColorType.Rainbow)
        {
            color = piece.color;
        }
        pieceSet.Add(piece);
        switch (type)
        {
            case Type.Horizontal:
                horizontalCount += 1;
                break;
            case Type.Vertical:
                verticalCount += 1;
                break;
            case Type.Square:
                squareCount += 1;
                break;
        }
        return true;
    }
    public bool TryMerge(PuzzleSolution target)
    {
        // Returns false only when the two share no piece; overlapping candidates of different
        // colors return true without being combined.
        if (!pieceSet.Overlaps(target.pieceSet))
        {
            return false;
        }
        if (color != PuzzleColorType.Rainbow && color != target.color)
        {
            return true;
        }
        if (color == PuzzleColorType.Rainbow)
        {
            color = target.color;
        }
        pieceSet.UnionWith(target.pieceSet);
        horizontalCount = Mathf.Max(horizontalCount, target.horizontalCount);
        verticalCount = Mathf.Max(verticalCount, target.verticalCount);
        squareCount = Mathf.Max(squareCount, target.squareCount);
        isLShaped = isLShaped || target.isLShaped;
        // L-shape example: a 3-long row and a 3-long column meeting at a corner have ends 4 cells
        // apart (3 + 3 - 2). In a T or cross, every pair stays within 2, so it is not flagged.
        if (!isLShaped && horizontalCount >= 3 && verticalCount >= 3)
        {
            PuzzlePiece[] pieces = pieceSet.ToArray();
            int lShapeDistance = horizontalCount + verticalCount - 2;
            for (int i = 0; i < pieces.Length; i++)
            {
                for (int j = i + 1; j < pieces.Length; j++)
                {
                    PuzzlePiece piece1 = pieces[i];
                    PuzzlePiece piece2 = pieces[j];
                    int distance = Mathf.Abs(piece1.column - piece2.column) + Mathf.Abs(piece1.row - piece2.row);
                    if (distance >= lShapeDistance)
                    {
                        isLShaped = true;
                        return true;
                    }
                }
            }
        }
        return true;
    }
    public PuzzlePiece[] ToArray()
    {
        return pieceSet.ToArray();
    }
}
