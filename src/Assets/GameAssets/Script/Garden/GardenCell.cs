/*
 * Represents one cell of the garden grid. It keeps its column, its row and a local position
 * computed once, and records the decoration that occupies it. The empty and walkable checks read
 * that decoration.
 */
using UnityEngine;

public class GardenCell
{
	public const int Width = 64;

	public const int Height = 32;

	public const int HalfWidth = 32;

	public const int HalfHeight = 16;

	private IGardenDecoration decoration;

	public GardenGrid grid
	{
		get;
		private set;
	}

	public int column
	{
		get;
		private set;
	}

	public int row
	{
		get;
		private set;
	}

	public Vector2 localPosition
	{
		get;
		private set;
	}

	public bool empty
	{
		get
		{
			return !decoration;
		}
	}

	public bool walkable
	{
		get
		{
			// A cell is walkable when it is free, or when the decoration occupying it reports
			// itself walkable.
			return !decoration || decoration.walkable;
		}
	}

	public GardenCell(GardenGrid grid, int column, int row)
	{
		decoration = null;
		this.grid = grid;
		this.column = column;
		this.row = row;
		localPosition = GardenUtil.GridToLocal(column, row);
	}

	public void Allocate(IGardenDecoration decoration)
	{
		this.decoration = decoration;
	}
}
