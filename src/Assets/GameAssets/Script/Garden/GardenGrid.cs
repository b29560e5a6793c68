/*
 * Holds a 48 by 48 grid of cells stored in row-major order and answers placement questions about
 * it. A decoration's footprint starts at its cell and spans width by height cells, with the two
 * swapped when it is reversed. Allocate, Deallocate, HasEmpty and GetClosestCell all walk that
 * footprint through OutputDecorationRect.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardenGrid
{
	public const int Width = 48;

	public const int Height = 48;

	public const int HalfWidth = 24;

	public const int HalfHeight = 24;

	public const int MaxColumn = 47;

	public const int MaxRow = 47;

	private List<GardenCell> cellList;

	public GardenGrid()
	{
		cellList = new List<GardenCell>();
		// Rows form the outer loop and columns the inner one, so a cell's index is column + row *
		// Width, which GetCell relies on.
		for (int i = 0; i < Height; i++)
		{
			for (int j = 0; j < Width; j++)
			{
				cellList.Add(new GardenCell(this, j, i));
			}
		}
	}

	/// <summary>
	/// Coordinates outside the grid are clamped to the nearest edge cell instead of failing. For
	/// example, (-3, 50) returns cell (0, 47), at index 2256.
	/// </summary>
	public GardenCell GetCell(int column, int row)
	{
		return cellList[Mathf.Clamp(column, 0, MaxColumn) + Mathf.Clamp(row, 0, MaxRow) * Width];
	}

	public GardenCell GetCell(float x, float y)
	{
		GardenGridPosition position = GardenUtil.LocalToGrid(x, y);
		return GetCell(position.column, position.row);
	}

	public void Allocate(IGardenDecoration decoration)
	{
		// Because of GetCell's clamping, footprint cells that lie outside the grid resolve to edge
		// cells.
		OutputDecorationRect(decoration, out int startColumn, out int startRow, out int endColumn, out int endRow);
		for (int i = startRow; i < endRow; i++)
		{
			for (int j = startColumn; j < endColumn; j++)
			{
				GetCell(j, i).Allocate(decoration);
			}
		}
	}

	public void Deallocate(IGardenDecoration decoration)
	{
		// Sets every footprint cell to null, whichever decoration is stored there.
		OutputDecorationRect(decoration, out int startColumn, out int startRow, out int endColumn, out int endRow);
		for (int i = startRow; i < endRow; i++)
		{
			for (int j = startColumn; j < endColumn; j++)
			{
				GetCell(j, i).Allocate(null);
			}
		}
	}

	public bool HasCell(int column, int row)
	{
		return 0 <= column && column <= MaxColumn && 0 <= row && row <= MaxRow;
	}

	public bool HasWalkableCell(int column, int row)
	{
		return HasCell(column, row) && GetCell(column, row).walkable;
	}

	public bool HasEmpty(IGardenDecoration decoration)
	{
		// Unlike Allocate, this fails for a footprint that reaches past the grid edge, because
		// HasCell is checked first.
		OutputDecorationRect(decoration, out int startColumn, out int startRow, out int endColumn, out int endRow);
		for (int i = startRow; i < endRow; i++)
		{
			for (int j = startColumn; j < endColumn; j++)
			{
				if (!HasCell(j, i) || !GetCell(j, i).empty)
				{
					return false;
				}
			}
		}
		return true;
	}

	public GardenCell GetRandomWalkableCell()
	{
		List<GardenCell> walkableCellList = new List<GardenCell>();
		for (int i = 0; i < cellList.Count; i++)
		{
			GardenCell cell = cellList[i];
			if (cell.walkable)
			{
				walkableCellList.Add(cell);
			}
		}
		// When no cell is walkable, the centre cell (24, 24) is returned.
		if (walkableCellList.Count > 0)
		{
			return walkableCellList[Random.Range(0, walkableCellList.Count)];
		}
		return GetCell(HalfWidth, HalfHeight);
	}

	public GardenCell GetNextCell(IGardenDecoration decoration)
	{
		// Tries the right side first. A copy of the same width fits there if its last column stays
		// inside the grid. Example: column 40 with width 4 gives 40 + 4 + 3 = 47 < 48, so the
		// result is cell (44, row). At column 41 the check fails and the row check runs, then the
		// left side.
		if (decoration.cell.column + decoration.width + (decoration.width - 1) < Width)
		{
			return GetCell(decoration.cell.column + decoration.width, decoration.cell.row);
		}
		if (decoration.cell.row + decoration.height + (decoration.height - 1) < Height)
		{
			return GetCell(decoration.cell.column, decoration.cell.row + decoration.height);
		}
		return GetCell(decoration.cell.column - decoration.width, decoration.cell.row);
	}

	public GardenCell GetClosestCell(IGardenSprite source, IGardenDecoration target)
	{
		int column = target.cell.column;
		int row = target.cell.row;
		int minDistance = int.MaxValue;
		OutputDecorationRect(target, out int startColumn, out int startRow, out int endColumn, out int endRow);
		for (int i = startRow; i < endRow; i++)
		{
			for (int j = startColumn; j < endColumn; j++)
			{
				// Uses the Manhattan distance between cells. The strict less-than keeps the first
				// scanned cell when distances tie.
				int distance = Mathf.Abs(j - source.cell.column) + Mathf.Abs(i - source.cell.row);
				if (distance < minDistance)
				{
					column = j;
					row = i;
					minDistance = distance;
				}
			}
		}
		return GetCell(column, row);
	}

	private void OutputDecorationRect(IGardenDecoration decoration, out int startColumn, out int startRow, out int endColumn, out int endRow)
	{
		startColumn = decoration.cell.column;
		startRow = decoration.cell.row;
		// End bounds are exclusive. Example: cell (10, 5) with width 3, height 2 and reversed
		// covers columns 10–11 and rows 5–7.
		endColumn = startColumn + (decoration.isReversed ? decoration.height : decoration.width);
		endRow = startRow + (decoration.isReversed ? decoration.width : decoration.height);
	}
}
