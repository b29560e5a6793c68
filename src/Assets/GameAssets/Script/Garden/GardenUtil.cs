/*
 * Converts between local positions and grid cells on the diamond layout, and defines the 4 by 4
 * sections of 12 by 12 cells each.
 */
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
		float gridX = x / GardenCell.Width;
		float gridY = y / GardenCell.Height;
		return new GardenGridPosition(Mathf.FloorToInt(gridX - gridY) + GardenGrid.HalfWidth, Mathf.FloorToInt(-gridX - gridY) + GardenGrid.HalfHeight);
	}

	public static Vector2 GridToLocal(float column, float row)
	{
		// Example: cell (24, 24) maps to (0, -16), and LocalToGrid(0, -16) returns (24, 24).
		return new Vector2((column - row) * GardenCell.HalfWidth, (-column - row - 1f) * GardenCell.HalfHeight + OffsetY);
	}
}
