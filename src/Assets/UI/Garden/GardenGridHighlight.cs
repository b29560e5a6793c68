/*
 * Draws the footprint of the selected garden decoration. It places one highlight per occupied cell
 * and four arrows around the footprint. Cell highlights are pooled and reused across calls, and
 * Hide hides every pooled highlight. Init must run before Show, since it creates the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GardenGridHighlight : MonoBehaviour {
    [SerializeField] GameObject cellHighlightPrefab;
    [SerializeField] Image arrowUpImage;
    [SerializeField] Image arrowDownImage;
    [SerializeField] Image arrowLeftImage;
    [SerializeField] Image arrowRightImage;

    /// <summary>
    /// Pool of highlights; it only grows, and entries beyond the current footprint stay hidden.
    /// </summary>
    List<GardenCellHighlight> cellHighlightList;

    public void Init () {
        cellHighlightList = new List<GardenCellHighlight>();
        arrowUpImage.enabled = arrowRightImage.enabled = arrowLeftImage.enabled = arrowDownImage.enabled = false;
    }

    public void Show(IGardenDecoration decoration)
    {
        // Hides everything first, so cells left over from a larger previous footprint do not stay
        // visible.
        Hide();
        int index = 0;
        // Reversal swaps the footprint's axes; e.g. a 2 by 3 decoration, once reversed, covers 3
        // columns and 2 rows.
        int width = decoration.isReversed ? decoration.height : decoration.width;
        int height = decoration.isReversed ? decoration.width : decoration.height;
        var grid = decoration.cell.grid;
        // One placeability flag applies to all cells, so they all show the same state.
        bool isPlaceable = grid.HasEmpty(decoration);
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                // Cells are filled row by row, and index runs 0 to width×height−1, so the pool
                // grows at most to that size.
                GardenCellHighlight highlight = GetCellHighlight(index++);
                Vector2 anchoredPosition = GardenUtil.GridToLocal(decoration.cell.column + j, decoration.cell.row + i);
                highlight.Show(anchoredPosition, isPlaceable);
            }
        }
        arrowUpImage.enabled = arrowRightImage.enabled = arrowLeftImage.enabled = arrowDownImage.enabled = true;
        // Worked example: column 4, width 3, row 2, height 2 gives a center of (5, 2.5). The up
        // and down arrows then sit at rows 0.5 and 4.5, each 2 rows from the center.
        Vector2 center = new Vector2(decoration.cell.column + ((width - 1) / 2f), decoration.cell.row + ((height - 1) / 2f));
        arrowUpImage.rectTransform.anchoredPosition = GardenUtil.GridToLocal(center.x, decoration.cell.row - 1.5f);
        arrowDownImage.rectTransform.anchoredPosition = GardenUtil.GridToLocal(center.x, decoration.cell.row + height + 0.5f);
        arrowLeftImage.rectTransform.anchoredPosition = GardenUtil.GridToLocal(decoration.cell.column - 1.5f, center.y);
        arrowRightImage.rectTransform.anchoredPosition = GardenUtil.GridToLocal(decoration.cell.column + width + 0.5f, center.y);
    }

    GardenCellHighlight GetCellHighlight(int n) 
    {
        GardenCellHighlight ret;
        // Because callers ask for indices in order, n never exceeds Count, so each miss adds
        // exactly one highlight.
        if (n < cellHighlightList.Count) 
        {
            ret = cellHighlightList[n];
        }
        else
        {
            ret = Instantiate(cellHighlightPrefab).GetComponent<GardenCellHighlight>();
            ret.Init();
            // Parented without keeping world position, so the anchored positions set later are
            // relative to this highlight layer.
            ret.transform.SetParent(transform, false);
            cellHighlightList.Add(ret);
        }
        return ret;
    }

    public void Hide()
    {
        for(int i=0; i<cellHighlightList.Count; i++)
        {
            cellHighlightList[i].Hide();
        }
        arrowUpImage.enabled = arrowRightImage.enabled = arrowLeftImage.enabled = arrowDownImage.enabled = false;
    }
}
