/*
 * Builds and owns the 8 by 9 board of PuzzleCell objects. Init creates a cell for every position
 * and fetches the wall list and piece manager from the same GameObject. It then loads a level from
 * PuzzleJSON in three passes (cell features, per-cell movement destinations, starting pieces), and
 * only after that does the background read which cells exist. Once loaded, the grid answers
 * board-wide queries such as swap legality and crystal presence, and forwards the per-frame Loop
 * to the piece manager. It also reacts to piece-removal events by damaging glass, spreading mana
 * and hitting obstacles beside the removed piece.
 */
using System;
using UnityEngine;

public class PuzzleGrid : MonoBehaviour
{
    public const int Width = 8;

    public const int Height = 9;

    public const float HalfWidth = 4f;

    public const float HalfHeight = 4.5f;

    [SerializeField]
    private PuzzleGridBackground gridBackground;

    [SerializeField]
    private Transform gridLayerTransform;

    [SerializeField]
    private GameObject cellPrefab;

    /// <summary>
    /// Stored row-first as [row, column]; code inside this class indexes it that way, while outside
    /// callers use the indexer, which takes (column, row).
    /// </summary>
    private PuzzleCell[,] cellList;

    public PuzzlePieceManager pieceManager { get; private set; }

    public PuzzleWallList wallList { get; private set; }

    /// <summary>
    /// Takes the column first and swaps the order for the row-first array, so grid[3, 2] is
    /// cellList[2, 3]. No bounds check is made, so columns outside 0..7 or rows outside 0..8 throw.
    /// </summary>
    public PuzzleCell this[int column, int row]
    {
        get { return this.cellList[row, column]; }
    }

    /// <summary>
    /// Order matters here. The piece manager must be initialised before Import creates pieces
    /// through it, and the wall list must be fetched before Import queries walls. The background
    /// must come after Import because it reads each cell's exists flag, which only Show sets.
    /// </summary>
    public void Init(PuzzleEventManager eventManager, PuzzleSoundManager soundManager, PuzzleJSON json, PuzzleFeatherRegulator featherRegulator)
    {
        this.cellList = new PuzzleCell[Height, Width];

        for (int row = 0; row < Height; ++row)
        {
            for (int column = 0; column < Width; ++column)
            {
                // Every one of the 72 positions gets a cell object, including positions the level
                // never uses; those keep exists false and stay hidden.
                PuzzleCell cell = UnityEngine.Object.Instantiate<GameObject>(this.cellPrefab).GetComponent<PuzzleCell>();
                cell.Init(eventManager, this, soundManager, column, row);
                // Passing false keeps the cell's local values, including the anchored position its
                // Init has just set.
                cell.transform.SetParent(this.gridLayerTransform, false);
                this.cellList[row, column] = cell;
            }
        }

        this.wallList = this.GetComponent<PuzzleWallList>();

        this.pieceManager = this.GetComponent<PuzzlePieceManager>();
        this.pieceManager.Init(eventManager, this, soundManager, json, featherRegulator);

        this.Import(json);
        this.gridBackground.Init(this);
        eventManager.piece.onRemove.AddListener(this.OnRemovePiece);
    }

    public void Loop()
    {
        this.pieceManager.Loop();
    }

    /// <summary>
    /// Scans all 72 cells and stops at the first piece whose crystalType is not None; empty cells
    /// are skipped.
    /// </summary>
    public bool ContainsCrystal()
    {
        for (int y = 0; y < Height; ++y)
        {
            for (int x = 0; x < Width; ++x)
            {
                PuzzleCell cell = this.cellList[y, x];
                if (cell.hasPiece && cell.piece.crystalType != PuzzleCrystalType.None)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks only what blocks a swap: both cells must exist, neither may carry ivy, any piece
    /// present must be swappable, and no wall may separate them. An empty existing cell is
    /// accepted, and adjacency is not checked here.
    /// </summary>
    public bool CanSwap(PuzzleCell source, PuzzleCell target)
    {
        if (!source.exists || !target.exists)
            return false;

        if (source.hasIvy || target.hasIvy)
            return false;

        if (source.hasPiece && !source.piece.swappable)
            return false;

        if (target.hasPiece && !target.piece.swappable)
            return false;

        if (this.wallList.HasWallBetween(source, target))
            return false;

        return true;
    }

    /// <summary>
    /// Finds the cell from the piece's own row and column, so the piece must still hold the
    /// position it was removed from.
    /// </summary>
    private void OnRemovePiece(PuzzlePiece piece)
    {
        PuzzleCell cell = this.cellList[piece.row, piece.column];

        if (cell.hasGlass)
            cell.TakeDamageGlass();

        // Mana moves into the cell only when the removed piece can spread it and the cell does not
        // have it yet.
        if (piece.canSpreadMana && !cell.hasMana)
            cell.SpreadMana();

        // Only Normal and Crystal removals hit their neighbours. Each of the four orthogonal
        // neighbours is bounds-checked, so a piece in column 0 hits no left neighbour and one in
        // row 8 hits no neighbour beyond it.
        if (piece.type == PuzzlePieceType.Normal || piece.type == PuzzlePieceType.Crystal)
        {
            if (cell.column > 0)
                this.CheckAdjacentCell(cell, this.cellList[cell.row, cell.column - 1]);

            if (cell.column < Width - 1)
                this.CheckAdjacentCell(cell, this.cellList[cell.row, cell.column + 1]);

            if (cell.row > 0)
                this.CheckAdjacentCell(cell, this.cellList[cell.row - 1, cell.column]);

            if (cell.row < Height - 1)
                this.CheckAdjacentCell(cell, this.cellList[cell.row + 1, cell.column]);
        }
    }

    /// <summary>
    /// Acts only on an obstacle piece that is still markable. It marks the piece first, then
    /// applies a zero-score hit with no remove effect and no mana spread.
    /// </summary>
    private void CheckAdjacentCell(PuzzleCell source, PuzzleCell target)
    {
        if (target.hasPiece && target.piece.obstacleType != PuzzleObstacleType.None && target.piece.markable)
        {
            target.piece.SetMark();
            target.piece.TakeDamage(0, PuzzleRemoveEffectType.None, false);
        }
    }

    /// <summary>
    /// Level y coordinates run opposite to rows, hence 8 - y (Height - 1 - y): y 0 lands on row 8
    /// and y 8 on row 0. Positions absent from json.slots are never shown and keep exists false.
    /// </summary>
    private void Import(PuzzleJSON json)
    {
        for (int i = 0; i < json.slots.Length; ++i)
        {
            PuzzleJSON.Slot slot = json.slots[i];
            PuzzleCell cell = this.cellList[8 - slot.position.y, slot.position.x];
            // Glass life comes from jelly_level, and a Branch block gives one ivy life. Any
            // non-empty jam string gives mana. A cell collects feathers only on Feather missions
            // when its slot has tags. The gravity string is converted by ToEnum.
            cell.Show(slot.jelly_level, slot.block_type == "Branch" ? 1 : 0, !string.IsNullOrEmpty(slot.jam), slot.generator, json.target == (int)PuzzleMissionType.Feather && slot.tags.Length > 0, slot.gravity.ToEnum<PuzzleGravityType>());
        }

        // Walls are set up once every cell's exists flag is known and before destinations are
        // computed, because SetDestination checks walls.
        this.wallList.Init(this.gridLayerTransform, this, json);

        for (int i = 0; i < json.slots.Length; ++i)
        {
            PuzzleJSON.Slot slot = json.slots[i];
            PuzzleCell cell = this.cellList[8 - slot.position.y, slot.position.x];

            if (!cell.exists)
                continue;

            // Left and right slide offsets turn with the gravity direction. For Bottom (drop
            // 0,+1), left is -1,+1 and right is +1,+1; for Top (drop 0,-1), left is +1,-1 and
            // right is -1,-1. Unknown gravity values fall back to Bottom.
            PuzzleCell dropDestination, rightDestination, leftDestination;
            switch (cell.gravity)
            {
                case PuzzleGravityType.Right:
                    dropDestination = this.SetDestination(cell, 1, 0);
                    leftDestination = this.SetDestination(cell, 1, 1);
                    rightDestination = this.SetDestination(cell, 1, -1);
                    break;
                case PuzzleGravityType.Left:
                    dropDestination = this.SetDestination(cell, -1, 0);
                    leftDestination = this.SetDestination(cell, -1, -1);
                    rightDestination = this.SetDestination(cell, -1, 1);
                    break;
                case PuzzleGravityType.Top:
                    dropDestination = this.SetDestination(cell, 0, -1);
                    leftDestination = this.SetDestination(cell, 1, -1);
                    rightDestination = this.SetDestination(cell, -1, -1);
                    break;
                case PuzzleGravityType.Bottom:
                default:
                    dropDestination = this.SetDestination(cell, 0, 1);
                    leftDestination = this.SetDestination(cell, -1, 1);
                    rightDestination = this.SetDestination(cell, 1, 1);
                    break;
            }

            PuzzleCell teleportDestination = null;
            // A negative teleport coordinate means no teleport. The target uses the same y flip
            // and is stored whether or not that cell exists.
            if (slot.teleport.x >= 0 && slot.teleport.y >= 0)
            {
                teleportDestination = this.cellList[8 - slot.teleport.y, slot.teleport.x];
            }

            cell.SetDestination(dropDestination, teleportDestination, leftDestination, rightDestination);
        }

        // Pieces are placed in a last pass, after every existing cell has its destinations.
        for (int i = 0; i < json.slots.Length; ++i)
        {
            PuzzleJSON.Slot slot = json.slots[i];
            PuzzleCell cell = this.cellList[8 - slot.position.y, slot.position.x];

            if (!cell.exists)
                continue;

            PuzzlePiece piece;
            // Block, Weed and Counter take precedence over chip, except that a Counter reads chip
            // to choose its counter type; a Sugar chip makes a feather. All these strings must
            // match the level data exactly.
            if (slot.block_type == "Block")
            {
                piece = this.pieceManager.CreateObstacle(PuzzleObstacleType.Stone, slot.block_level, PuzzleCounterType.None);
            }
            else if (slot.block_type == "Weed")
            {
                piece = this.pieceManager.CreateObstacle(PuzzleObstacleType.Spider, 1, PuzzleCounterType.None);
            }
            else if (slot.block_type == "Counter")
            {
                PuzzleCounterType counterType = PuzzleCounterType.None;
                // Any chip not listed, including an empty one, yields Cross8Way.
                switch (slot.chip)
                {
                    case "SuperStar":
                        counterType = PuzzleCounterType.SuperStar;
                        break;
                    case "LargeVLine":
                        counterType = PuzzleCounterType.LargeVLine;
                        break;
                    case "LargeHLine":
                        counterType = PuzzleCounterType.LargeHLine;
                        break;
                    case "LargeCross":
                        counterType = PuzzleCounterType.LargeCross;
                        break;
                    case "LargeAround":
                        counterType = PuzzleCounterType.LargeAround;
                        break;
                    case "SuperMagical":
                        counterType = PuzzleCounterType.SuperMagical;
                        break;
                    case "SuperRainbow":
                        counterType = PuzzleCounterType.SuperRainbow;
                        break;
                    case "Cross8Way":
                    default:
                        counterType = PuzzleCounterType.Cross8Way;
                        break;
                }

                piece = this.pieceManager.CreateObstacle(PuzzleObstacleType.Counter, slot.block_level, counterType);
            }
            else if (slot.chip == "Sugar")
            {
                piece = this.pieceManager.CreateFeather();
            }
            else
            {
                // A slot with no colour and no chip stays empty. If color_id is negative but a
                // chip is given, the piece gets a random colour.
                if (slot.color_id < 0 && slot.chip == string.Empty)
                    continue;

                // A random colour is drawn first and kept for any color_id outside 1..6, for
                // example 0.
                PuzzleColorType colorType = this.pieceManager.GetRandomColor();
                switch (slot.color_id)
                {
                    case 1:
                        colorType = PuzzleColorType.White;
                        break;
                    case 2:
                        colorType = PuzzleColorType.Pink;
                        break;
                    case 3:
                        colorType = PuzzleColorType.Yellow;
                        break;
                    case 4:
                        colorType = PuzzleColorType.Green;
                        break;
                    case 5:
                        colorType = PuzzleColorType.Blue;
                        break;
                    case 6:
                        colorType = PuzzleColorType.Black;
                        break;
                }

                switch (slot.chip)
                {
                    case "VLineBomb":
                        piece = this.pieceManager.CreateCrystal(colorType, PuzzleCrystalType.Vline, PuzzleCrystalPower.Vline);
                        break;
                    case "HLineBomb":
                        piece = this.pieceManager.CreateCrystal(colorType, PuzzleCrystalType.Hline, PuzzleCrystalPower.Hline);
                        break;
                    case "CrossBomb":
                        piece = this.pieceManager.CreateCrystal(colorType, PuzzleCrystalType.Cross, PuzzleCrystalPower.Cross);
                        break;
                    case "SimpleBomb":
                        piece = this.pieceManager.CreateCrystal(colorType, PuzzleCrystalType.Around, PuzzleCrystalPower.Around);
                        break;
                    case "Ladybird":
                        piece = this.pieceManager.CreateCrystal(colorType, PuzzleCrystalType.Star, PuzzleCrystalPower.Star);
                        break;
                    case "UltraColorBomb":
                        // UltraColorBomb is colourless and RaindowBomb is always Rainbow, whatever
                        // color_id says.
                        piece = this.pieceManager.CreateCrystal(PuzzleColorType.None, PuzzleCrystalType.Magical, PuzzleCrystalPower.Magical);
                        break;
                    case "RaindowBomb":
                        piece = this.pieceManager.CreateCrystal(PuzzleColorType.Rainbow, PuzzleCrystalType.Rainbow, PuzzleCrystalPower.Rainbow);
                        break;
                    default:
                        // Any other chip, including an empty one, gives a plain piece of
                        // colorType.
                        piece = this.pieceManager.CreateNormal(colorType);
                        break;
                }
            }

            piece.Add(cell, 0f);
        }
    }

    /// <summary>
    /// Returns the cell at offset (x, y) from cell if a piece could move there, and null otherwise;
    /// out-of-range or non-existent targets give null. A one-step orthogonal move needs only the
    /// absence of a wall; if a wall is there, it falls through to the final else and returns null.
    /// A diagonal move must pass round the corner through one of the two cells that share a side
    /// with both ends. Any other offset, such as (2, 0) or (0, 0), returns null.
    /// </summary>
    private PuzzleCell SetDestination(PuzzleCell cell, int x, int y)
    {
        int column = cell.column + x, row = cell.row + y;

        if (column < 0 || Width <= column || row < 0 || Height <= row)
            return null;

        PuzzleCell target = this.cellList[row, column];

        if (!target.exists)
            return null;

        if (x == 0 && y == -1 || x == -1 && y == 0 || x == 1 && y == 0 || x == 0 && y == 1)
        {
            if (!this.wallList.HasWallBetween(cell, target))
                return target;
        }

        // Example: a cell at column 3, row 2 with offset (1, 1) targets column 4, row 3; left is
        // column 3, row 3, and right is column 4, row 2. These corner cells are always in range
        // because both ends are.
        PuzzleCell left, right;
        if (x == -1 && y == -1)
        {
            left = this.cellList[cell.row, cell.column - 1];
            right = this.cellList[cell.row - 1, cell.column];
        }
        else if (x == 1 && y == -1)
        {
            left = this.cellList[cell.row - 1, cell.column];
            right = this.cellList[cell.row, cell.column + 1];
        }
        else if (x == -1 && y == 1)
        {
            left = this.cellList[cell.row, cell.column - 1];
            right = this.cellList[cell.row + 1, cell.column];
        }
        else if (x == 1 && y == 1)
        {
            left = this.cellList[cell.row + 1, cell.column];
            right = this.cellList[cell.row, cell.column + 1];
        }
        else
        {
            return null;
        }

        // If neither corner cell exists, there is no way round and the move fails.
        if (!left.exists && !right.exists)
            return null;

        // With one corner cell missing, the route through the other corner must be wall-free on
        // both of its sides.
        if (!left.exists)
        {
            if (this.wallList.HasWallBetween(cell, right))
                return null;

            if (this.wallList.HasWallBetween(target, right))
                return null;
        }
        else if (!right.exists)
        {
            if (this.wallList.HasWallBetween(target, left))
                return null;

            if (this.wallList.HasWallBetween(cell, left))
                return null;
        }
        else if (this.wallList.HasWallBetween(cell, left) || this.wallList.HasWallBetween(target, left))
        {
            // Both corner cells exist and the left route is walled, so the move now needs the
            // right route to be clear. A clear left route skips this block and returns the target
            // without checking the right.
            if (this.wallList.HasWallBetween(cell, right))
                return null;

            if (this.wallList.HasWallBetween(target, right))
                return null;
        }

        return target;
    }
}
