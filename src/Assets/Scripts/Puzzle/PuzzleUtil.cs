/*
 * Converts between puzzle grid coordinates, board-local positions and a UI rectangle's local
 * space.
 */
using UnityEngine;

public static class PuzzleUtil
{
    public static Vector2 GridToLocal(int column, int row)
    {
        // Cells are centred, so column c sits (c - HalfWidth + 0.5) cells from the board centre;
        // rows grow downward, hence the minus.
        return new Vector2((column - PuzzleGrid.HalfWidth + 0.5f) * PuzzleCell.Size, -(row - PuzzleGrid.HalfHeight + 0.5f) * PuzzleCell.Size);
    }
    public static Vector2 WorldToRect(Vector3 worldPosition, RectTransform rectTransform)
    {
        Vector2 result;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition), Camera.main, out result);
        return result;
    }
}
