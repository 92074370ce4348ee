/*
 * Builds a grid of cell ranges over the inclusive rectangle from Left..Right and Top..Bottom, plus
 * an optional two-row shadow grid to the left of it, then hands a range built from each entry to
 * the matching sheet cell. BuildTileGrid must run first, because it sizes both grids from the
 * bounds and seeds their border tables. LoadVisibleTiles then finds each entry by offset from Left
 * and Top.
 */
using System.Collections;

internal partial class SheetRenderer
{
    private CellData cellData;
    private int      shadowColumnStart;
    private bool     hasBorder;
    private int      columnCount;
    private int      rowCount;

    private Hashtable[,] cellFormats;
    private Hashtable[,] borderEdgeFlags;

    private void LoadVisibleTiles()
    {
        if (cellData.Grid != null)
        {
            // Both loops include Right and Bottom, and the grid indices subtract Left and Top, so
            // sheet cell (Left, Top) reads Grid[0,0].
            for (int a = cellData.Left; a <= cellData.Right; a++)
            {
                for (int b = cellData.Top; b <= cellData.Bottom; b++)
                {
                    Cell cell = cellData.Host.tab.lgb().afoy(a, b, false);
                    CellRange range = new CellRange(cellData.Host.tab.lfy());

                    range.anwa(cellData.Grid[a - cellData.Left, b - cellData.Top]);
                    CellPainter.hao(range, cell.tqf());
                    cell.tpx(range);
                }
            }
        }

        // The shadow pass runs only when ShadowGrid exists and apmf() is positive, which matches
        // the hasBorder case in BuildTileGrid.
        if (cellData.ShadowGrid == null)
            return;
        if (cellData.Tertiary().apmf() <= 0)
            return;

        for (int e = 0; e < cellData.Tertiary().apmf(); e++)
        {
            for (int g = 0; g < 2; g++)
            {
                // Shadow column e maps to sheet column Left-1-apmf()+e. With Left 5 and apmf() 2,
                // e 0 and 1 give columns 2 and 3, on rows Top and Top+1.
                Cell shadowCell = cellData.Host.tab.lgb().afoy((cellData.Left - 1) - cellData.Tertiary().apmf() + e, cellData.Top + g, false);
                CellRange shadowRange = new CellRange(cellData.Host.tab.lfy());

                shadowRange.anwa(cellData.ShadowGrid[e, g]);
                CellPainter.hao(shadowRange, shadowCell.tqf());
                shadowCell.tpx(shadowRange);
            }
        }
    }

    private void BuildTileGrid()
    {
        Session session = cellData.Host.tab.lfz().aeno();

        // A positive apmf() is what allocates the shadow grid and its edge tables.
        hasBorder = cellData.Tertiary().apmf() > 0;

        if (hasBorder)
        {
            shadowColumnStart = cellData.Left - cellData.Tertiary().apmf() - 1;
            cellData.ShadowGrid = new CellRange[cellData.Tertiary().apmf(), 2];
            borderEdgeFlags = new Hashtable[cellData.Tertiary().apmf(), 2];

            for (int b = 0; b < cellData.Tertiary().apmf(); b++)
            {
                for (int c = 0; c < 2; c++)
                {
                    cellData.ShadowGrid[b, c] = new CellRange(session);
                    borderEdgeFlags[b, c] = new Hashtable();
                    borderEdgeFlags[b, c].Add(AttributeIndex.BorderTop, -1);
                    borderEdgeFlags[b, c].Add(AttributeIndex.BorderBottom, -1);
                    borderEdgeFlags[b, c].Add(AttributeIndex.BorderLeft, -1);
                    borderEdgeFlags[b, c].Add(AttributeIndex.BorderRight, -1);
                }
            }
        }

        // The bounds are inclusive, so Left 3 and Right 7 give five columns.
        columnCount = (cellData.Right - cellData.Left) + 1;
        rowCount = (cellData.Bottom - cellData.Top) + 1;

        cellData.Grid = new CellRange[columnCount, rowCount];
        cellFormats = new Hashtable[columnCount, rowCount];

        for (int d = 0; d < columnCount; d++)
        {
            for (int e = 0; e < rowCount; e++)
            {
                cellData.Grid[d, e] = new CellRange(session);
                cellFormats[d, e] = new Hashtable();
                // Every table starts with all four border attributes set to -1.
                cellFormats[d, e].Add(AttributeIndex.BorderTop, -1);
                cellFormats[d, e].Add(AttributeIndex.BorderBottom, -1);
                cellFormats[d, e].Add(AttributeIndex.BorderLeft, -1);
                cellFormats[d, e].Add(AttributeIndex.BorderRight, -1);
            }
        }
    }
}
