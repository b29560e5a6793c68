using UnityEngine;

public static class PuzzleUtil
{
    public static Vector2 GridToLocal(int column, int row)
    {
        return new Vector2((column - 4f + 0.5f) * 90f, -(row - 4.5f + 0.5f) * 90f);
    }
    public static Vector2 WorldToRect(Vector3 worldPosition, RectTransform rectTransform)
    {
        Vector2 result;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition), Camera.main, out result);
        return result;
    }
}
