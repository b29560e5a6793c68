/*
 * Picks a sprite for each tile of a frame drawn around the board. Init walks a 10 by 11 area, one
 * tile beyond the 8 by 9 grid on every side. For each position, SetImage looks up a pre-made child
 * tile and assigns the sprite chosen by GetSpriteIndex. GetSpriteIndex encodes which of the eight
 * surrounding cells exist as a bit mask and maps that mask through CodeToSpriteIndex. All of this
 * must run after the grid has shown its cells, since it reads each cell's exists flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleGridBackground : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    private PuzzleGrid grid;

    /// <summary>
    /// Neighbour offsets in bit order: bit 0 is (-1,-1), bit 1 (0,-1), bit 2 (1,-1), bit 3 (-1,0),
    /// bit 4 (1,0), bit 5 (-1,1), bit 6 (0,1) and bit 7 (1,1). Bits 1, 3, 4 and 6 are the side
    /// neighbours; the rest are diagonals.
    /// </summary>
    private Int2[] offset = new Int2[]
    {
        new Int2(-1, -1), new Int2(0, -1), new Int2(1, -1), new Int2(-1, 0), new Int2(1, 0), new Int2(-1, 1), new Int2(0, 1), new Int2(1, 1)
    };

    public void Init(PuzzleGrid grid)
    {
        this.grid = grid;
        for (int row = -1; row <= PuzzleGrid.Height; ++row)
        {
            for (int column = -1; column <= PuzzleGrid.Width; ++column)
            {
                this.SetImage(column, row);
            }
        }
    }

    private void SetImage(int column, int row)
    {
        // Children are expected in row-major order, Width + 2 = 10 per row, 110 in all. For
        // example, column -1, row -1 is child 0, and column 8, row 9 is child 9 + 100 = 109.
        Transform tile = this.transform.GetChild((column + 1) + ((row + 1) * (PuzzleGrid.Width + 2)));
        tile.GetComponent<Image>().sprite = this.sprites[this.GetSpriteIndex(column, row)];
    }

    private int GetSpriteIndex(int column, int row)
    {
        // A position holding an existing cell always uses sprite 47, the highest index returned,
        // so sprites needs at least 48 entries.
        if (this.ExistsCell(column, row) == 1)
            return 47;

        int value = 0;
        for (int i = 0; i < this.offset.Length; ++i)
        {
            value |= this.ExistsCell(column + this.offset[i].x, row + this.offset[i].y) << i;
        }
        return CodeToSpriteIndex(value);
    }

    /// <summary>
    /// Returns 1 or 0 so the result can be shifted straight into the mask. Positions off the board
    /// count as absent, which lets the border ring be evaluated without range errors.
    /// </summary>
    private int ExistsCell(int column, int row)
    {
        if (column < 0 || PuzzleGrid.Width <= column || row < 0 || PuzzleGrid.Height <= row)
            return 0;

        return this.grid[column, row].exists ? 1 : 0;
    }

    /// <summary>
    /// The four side-neighbour bits decide first. A diagonal bit is read only when neither side
    /// neighbour next to it is set, since a set side already covers that corner. With only bit 1
    /// set, bits 0 and 2 are ignored and just bits 5 and 7 are tested. Example: code 34 (bits 1 and
    /// 5) selects case 1 &lt;&lt; 1, then code &amp; 160 = 32 gives sprite 3.
    /// </summary>
    private int CodeToSpriteIndex(int code)
    {
        switch (code & (1 << 1 | 1 << 3 | 1 << 4 | 1 << 6))
        {
            case 1 << 1:
                switch (code & (1 << 5 | 1 << 7))
                {
                    case 1 << 5:
                        return 3;
                    case 1 << 7:
                        return 4;
                    case 1 << 5 | 1 << 7:
                        return 25;
                    default:
                        return 1;
                }
            case 1 << 3:
                switch (code & (1 << 2 | 1 << 7))
                {
                    case 1 << 2:
                        return 19;
                    case 1 << 7:
                        return 11;
                    case 1 << 2 | 1 << 7:
                        return 32;
                    default:
                        return 8;
                }
            case 1 << 4:
                switch (code & (1 << 0 | 1 << 5))
                {
                    case 1 << 0:
                        return 20;
                    case 1 << 5:
                        return 12;
                    case 1 << 0 | 1 << 5:
                        return 34;
                    default:
                        return 10;
                }
            case 1 << 6:
                switch (code & (1 << 0 | 1 << 2))
                {
                    case 1 << 0:
                        return 27;
                    case 1 << 2:
                        return 28;
                    case 1 << 0 | 1 << 2:
                        return 41;
                    default:
                        return 17;
                }
            case 1 << 1 | 1 << 3:
                return ((code & 1 << 7) == (1 << 7)) ? 24 : 0;
            case 1 << 1 | 1 << 4:
                return ((code & 1 << 5) == (1 << 5)) ? 26 : 2;
            // Opposite sides together cover all four diagonals, so no further bit is read.
            case 1 << 1 | 1 << 6:
                return 44;
            case 1 << 3 | 1 << 4:
                return 15;
            case 1 << 3 | 1 << 6:
                return ((code & 1 << 2) == (1 << 2)) ? 40 : 16;
            case 1 << 4 | 1 << 6:
                return ((code & 1 << 0) == (1 << 0)) ? 42 : 18;
            case 1 << 1 | 1 << 3 | 1 << 4:
                return 7;
            case 1 << 1 | 1 << 3 | 1 << 6:
                return 43;
            case 1 << 1 | 1 << 4 | 1 << 6:
                return 45;
            case 1 << 3 | 1 << 4 | 1 << 6:
                return 23;
            case 1 << 1 | 1 << 3 | 1 << 4 | 1 << 6:
                return 46;
            // No side neighbour is set, so all 16 combinations of the four diagonal bits are told
            // apart; with none set the result is 9.
            default:
                switch (code & (1 << 0 | 1 << 2 | 1 << 5 | 1 << 7))
                {
                    case 1 << 0:
                        return 5;
                    case 1 << 2:
                        return 6;
                    case 1 << 5:
                        return 13;
                    case 1 << 7:
                        return 14;
                    case 1 << 0 | 1 << 2:
                        return 39;
                    case 1 << 0 | 1 << 5:
                        return 36;
                    case 1 << 0 | 1 << 7:
                        return 21;
                    case 1 << 2 | 1 << 5:
                        return 22;
                    case 1 << 2 | 1 << 7:
                        return 35;
                    case 1 << 5 | 1 << 7:
                        return 31;
                    case 1 << 0 | 1 << 2 | 1 << 5:
                        return 38;
                    case 1 << 0 | 1 << 2 | 1 << 7:
                        return 37;
                    case 1 << 0 | 1 << 5 | 1 << 7:
                        return 30;
                    case 1 << 2 | 1 << 5 | 1 << 7:
                        return 29;
                    case 1 << 0 | 1 << 2 | 1 << 5 | 1 << 7:
                        return 33;
                    default:
                        return 9;
                }
        }
    }
}
