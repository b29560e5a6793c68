/*
 * Places wall and warp-bar objects on the board and records which cell edges are blocked, so
 * HasWallBetween can answer adjacency checks. Init must run before HasWallBetween. It builds walls
 * from the level data and puts warp bars beside feather-collector cells on the side given by each
 * cell's gravity. Only ordinary walls are recorded, so warp bars are drawn but never block.
 */
using UnityEngine;

public class PuzzleWallList : MonoBehaviour
{
    [SerializeField] private GameObject wallPrefab;
    [SerializeField] private GameObject warpbarPrefab;
    private Transform parent;
    /// <summary>
    /// Indexed [row, edge]: vertical edge x lies on the left side of column x, and horizontal edge
    /// y on the top side of row y. The extra edge index covers the far border.
    /// </summary>
    private bool[,] verticalWallList;
    private bool[,] horizontalWallList;
    public void Init(Transform parent, PuzzleGrid grid, PuzzleJSON json)
    {
        this.parent = parent;
        verticalWallList = new bool[9, 9];
        horizontalWallList = new bool[10, 8];
        for (int i = 0; i < json.wall_vertical.Length; i++)
        {
            PuzzleJSON.Position position = json.wall_vertical[i];
            // Level data counts y the other way: vertical walls flip within row indexes 0 to 8,
            // horizontal walls within edge indexes 0 to 9.
            CreateVerticalWall(position.x, 8 - position.y, false);
        }
        for (int i = 0; i < json.wall_horizontal.Length; i++)
        {
            PuzzleJSON.Position position = json.wall_horizontal[i];
            CreateHorizontalWall(position.x, 9 - position.y, false);
        }
        for (int i = 0; i < PuzzleGrid.Height; i++)
        {
            for (int j = 0; j < PuzzleGrid.Width; j++)
            {
                PuzzleCell cell = grid[j, i];
                if (!cell.featherCollector)
                {
                    continue;
                }
                // The warp bar goes on the edge the gravity points to: Top is the cell's own top
                // edge, Right the edge at column + 1, and the default the bottom edge at row + 1.
                switch (cell.gravity)
                {
                    case PuzzleGravityType.Top:
                        CreateHorizontalWall(cell.column, cell.row, true);
                        break;
                    case PuzzleGravityType.Right:
                        CreateVerticalWall(cell.column + 1, cell.row, true);
                        break;
                    case PuzzleGravityType.Left:
                        CreateVerticalWall(cell.column, cell.row, true);
                        break;
                    default:
                        CreateHorizontalWall(cell.column, cell.row + 1, true);
                        break;
                }
            }
        }
    }
    private void CreateVerticalWall(int x, int y, bool teleportable)
    {
        if (teleportable == false)
        {
            verticalWallList[y, x] = true;
        }
        GameObject wall = Object.Instantiate(teleportable ? warpbarPrefab : wallPrefab);
        wall.transform.SetParent(parent, false);
        // x sits on the edge line, while y is moved half a cell down to the row's centre; warp
        // bars get one less z than walls.
        wall.transform.localPosition = new Vector3((x - PuzzleGrid.HalfWidth) * PuzzleCell.Size, -((y - PuzzleGrid.HalfHeight) * PuzzleCell.Size + PuzzleCell.HalfSize), PuzzleLayer.WallOrder - (teleportable ? 1 : 0));
    }
    private void CreateHorizontalWall(int x, int y, bool teleportable)
    {
        if (teleportable == false)
        {
            horizontalWallList[y, x] = true;
        }
        GameObject wall = Object.Instantiate(teleportable ? warpbarPrefab : wallPrefab);
        wall.transform.SetParent(parent, false);
        wall.transform.localPosition = new Vector3((x - PuzzleGrid.HalfWidth) * PuzzleCell.Size + PuzzleCell.HalfSize, -((y - PuzzleGrid.HalfHeight) * PuzzleCell.Size), PuzzleLayer.WallOrder - (teleportable ? 1 : 0));
        // The same prefab is turned 90 degrees so it lies along a row edge.
        wall.transform.Rotate(0f, 0f, 90f);
    }
    public bool HasWallBetween(PuzzleCell cell1, PuzzleCell cell2)
    {
        // For neighbours, the edge between them carries the larger column or row: cells in columns
        // 2 and 3 check vertical edge 3.
        if (cell1.column < cell2.column)
        {
            return verticalWallList[cell2.row, cell2.column];
        }
        if (cell1.column > cell2.column)
        {
            return verticalWallList[cell1.row, cell1.column];
        }
        if (cell1.row < cell2.row)
        {
            return horizontalWallList[cell2.row, cell2.column];
        }
        if (cell1.row > cell2.row)
        {
            return horizontalWallList[cell1.row, cell1.column];
        }
        return false;
    }
}
