using UnityEngine;

public static class GardenUtil
{
	public const int SectionCellWidth = 12;

	public const int SectionCellHeight = 12;

	public const int SectionGridWidth = 4;

	public const int SectionGridHeight = 4;

	private const float OffsetY = 768f;

	public static GardenGridPosition LocalToGrid(float x, float y)
	{
		float num = x / 64f;
		float num2 = y / 32f;
		return new GardenGridPosition(Mathf.FloorToInt(num - num2) + 24, Mathf.FloorToInt(0f - num - num2) + 24);
	}

	public static Vector2 GridToLocal(float column, float row)
	{
		return new Vector2((column - row) * 32f, (0f - column - row - 1f) * 16f + 768f);
	}
}
