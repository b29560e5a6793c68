/*
 * Decides when a feather piece should be spawned on Feather missions, counting down from
 * targetSugarDropsCount; other missions start at zero and never spawn one. ShouldCreateFeather
 * only asks, so the caller must report each actual spawn with OnCreateFeather.
 */
using UnityEngine;

public class PuzzleFeatherRegulator
{
    private PuzzleGrid grid;
    private IPuzzleLimit limit;
    private int featherCount;

    public PuzzleFeatherRegulator(PuzzleGrid grid, IPuzzleLimit limit, PuzzleJSON json)
    {
        this.grid = grid;
        this.limit = limit;
        featherCount = json.target == (int)PuzzleMissionType.Feather ? json.targetSugarDropsCount : 0;
    }

    public bool ShouldCreateFeather()
    {
        if (featherCount <= 0)
            return false;

        if (!ExistsFeatherInGrid())
            return true;

        // With a feather already on the board, another one spawns with probability equal to
        // limit.progress; for example, 0.25 gives about one chance in four.
        if (Random.value < this.limit.progress)
            return true;

        return false;
    }

    public void OnCreateFeather()
    {
        --featherCount;
    }

    private bool ExistsFeatherInGrid()
    {
        for (int y = 0; y < PuzzleGrid.Height; ++y)
        {
            for (int x = 0; x < PuzzleGrid.Width; ++x)
            {
                PuzzleCell cell = this.grid[x, y];
                if (cell.hasPiece && cell.piece.type == PuzzlePieceType.Feather)
                    return true;
            }
        }

        return false;
    }
}
