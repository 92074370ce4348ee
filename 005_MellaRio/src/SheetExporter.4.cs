/*
 * Moves per-cell styles between the exporter's cached grids and the sheet context. BuildCaches
 * allocates workbook.Cells for the block StartRow..ColumnLeft by EndRow..EndColumn. When
 * Margins().aqsv() is positive, it also allocates a two-column CellsCopy grid for rows above that
 * block. Every cached cell gets a side table with all four sides preset to -1. CopyCellValues and
 * CopyCellRecords walk the same two grids with the same offsets, attaching styles to the cells
 * that agqe returns. Initialize runs the whole pipeline in order and clears both grids if any step
 * throws.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter
{
    internal void Initialize()
    {
        // Without a body or its amdo member the method returns before any step runs and leaves
        // both grids as they are.
        if (workbook.Body == null) return;
        if (workbook.Body.amdo == null) return;
        // Any exception from a step is caught here, so HasLinks becomes true only when every step
        // has finished.
        try
        {
            CacheCells();
            atpo = CollectRowRanges();
            BuildLookupTables();
            BuildOutlineRoots();
            InitializeLayout();
            Process();
            CopyCellValues();
            InitBuffers();
            WriteAllRows();
            workbook.HasLinks = true;
        }
        catch (System.Exception)
        {
            // Clearing both grids discards whatever styles the failed steps had already built.
            workbook.CellsCopy = null;
            workbook.Cells = null;
        }
    }
    private void CopyCellValues() {
        if (workbook.Cells != null)
        {
            // Grid indices are offsets from StartRow and EndRow, matching the layout BuildCaches
            // allocates; with StartRow 10 and EndRow 2, sheet cell (12, 3) uses Cells[2, 1].
            for (int i = workbook.StartRow; i <= workbook.ColumnLeft; i++)
            {
                for (int j = workbook.EndRow; j <= workbook.EndColumn; j++)
                {
                    CellValue8 current = workbook.Context.tke.lnm().agqe(i, j, false);
                    current.Locate(workbook.Cells[i - workbook.StartRow, j - workbook.EndRow]);
                }
            }
        }
        // Margin rows end one row above StartRow: StartRow 10 with aqsv() 3 gives rows 6, 7 and 8,
        // always in columns EndRow and EndRow+1.
        for (int j = 0; j < workbook.Margins().aqsv(); j++)
        {
            for(int m = 0; m < 2; m++)
            {
                // CellsCopy is null when no margin grid was allocated or after a failed
                // Initialize; the method then stops copying.
                if (workbook.CellsCopy == null) return;
                CellValue8 current = workbook.Context.tke.lnm().agqe(workbook.StartRow - 1 - workbook.Margins().aqsv() + j, workbook.EndRow + m, false);
                current.Locate(workbook.CellsCopy[j, m]);
            }
        }
    }
    /// <summary>
    /// Unlike CopyCellValues, attaches a new style to each cell, filled from the cached style and
    /// then given the record properties of the cell's current style, so the cached grid objects
    /// themselves are not attached.
    /// </summary>
    private void CopyCellRecords() {
        if (workbook.Cells != null)
        {
            for (int i = workbook.StartRow; i <= workbook.ColumnLeft; i++)
            {
                for (int j = workbook.EndRow; j <= workbook.EndColumn; j++)
                {
                    CellValue8 current = workbook.Context.tke.lnm().agqe(i, j, false);
                    CellStyle5 cell = new CellStyle5(workbook.Context.tke.lnj());
                    cell.apbm(workbook.Cells[i - workbook.StartRow, j - workbook.EndRow]);
                    CellWriter4.CopyRecordProperties(cell, current.__nc75cb66ae28d8ebc6eded002());
                    current.Locate(cell);
                }
            }
        }
        for (int j = 0; j < workbook.Margins().aqsv(); j++)
        {
            for (int m = 0; m < 2; m++)
            {
                if (workbook.CellsCopy == null) return;
                CellValue8 current = workbook.Context.tke.lnm().agqe(workbook.StartRow - 1 - workbook.Margins().aqsv() + j, workbook.EndRow + m, false);
                CellStyle5 cell = new CellStyle5(workbook.Context.tke.lnj());
                cell.apbm(workbook.CellsCopy[j, m]);
                CellWriter4.CopyRecordProperties(cell, current.__nc75cb66ae28d8ebc6eded002());
                current.Locate(cell);
            }
        }
    }
    private void BuildCaches() {
        SheetContext3 sst = workbook.Context.tke.lnk().afnx();
        // BaseRow equals the first margin row the copy methods use; StartRow 10 and aqsv() 3 give
        // 6.
        HasRows = workbook.Margins().aqsv() > 0;
        if (HasRows)
        {
            BaseRow = workbook.StartRow - workbook.Margins().aqsv() - 1;
            workbook.CellsCopy = new CellStyle5[workbook.Margins().aqsv(), 2];
            MergeFlagTables = new System.Collections.Hashtable[workbook.Margins().aqsv(), 2];
            for (int j = 0; j < workbook.Margins().aqsv(); j++)
            {
                for (int m = 0; m < 2; m++)
                {
                    workbook.CellsCopy[j, m] = new CellStyle5(sst);
                    MergeFlagTables[j, m] = new System.Collections.Hashtable();
                    MergeFlagTables[j, m].Add(BorderSide2.Top, -1);
                    MergeFlagTables[j, m].Add(BorderSide2.Bottom, -1);
                    MergeFlagTables[j, m].Add(BorderSide2.Left, -1);
                    MergeFlagTables[j, m].Add(BorderSide2.Right, -1);
                }
            }
        }
        // Despite the names, columnCount is the inclusive row span StartRow..ColumnLeft and
        // columnCount2 the inclusive column span EndRow..EndColumn.
        columnCount = workbook.ColumnLeft - workbook.StartRow + 1;
        columnCount2 = workbook.EndColumn - workbook.EndRow + 1;
        workbook.Cells = new CellStyle5[columnCount, columnCount2];
        CellFlagTables = new System.Collections.Hashtable[columnCount, columnCount2];
        CellStyle5 dataFormatEntry = null;
        CellStyle5 item = null;
        for (int i = 0; i < columnCount; i++)
        {
            for (int j = 0; j < columnCount2; j++)
            {
                dataFormatEntry = new CellStyle5(sst);
                // Only rows from CaretRow onward look up stored styles; l is the row offset from
                // CaretRow, joined with j through the RecordTableEnumerator.b separator to form
                // the KeyIndex key.
                if (i >= workbook.CaretRow - workbook.StartRow)
                {
                    int l = i - (workbook.CaretRow - workbook.StartRow);
                    if (KeyIndex.ContainsKey(l + RecordTableEnumerator.b("", 14) + j))
                    {
                        int index = (int)KeyIndex[l + RecordTableEnumerator.b("", 14) + j];
                        if (index >= 0 && index < sst.tea().Count)
                        {
                            item = sst.tea().aayo(index);
                        }
                        if (item.apcu() == null || item.apcu() == "")
                        {
                            dataFormatEntry.apcb(item.apcr());
                        }
                        else
                        {
                            dataFormatEntry.apbs(item.apcv());
                        }
                    }
                }
                // Cells without a matching key keep the blank style built from sst.
                workbook.Cells[i, j] = dataFormatEntry;
                CellFlagTables[i, j] = new System.Collections.Hashtable();
                // Every side starts at -1, the same preset the margin tables use.
                CellFlagTables[i, j].Add(BorderSide2.Top, -1);
                CellFlagTables[i, j].Add(BorderSide2.Bottom, -1);
                CellFlagTables[i, j].Add(BorderSide2.Left, -1);
                CellFlagTables[i, j].Add(BorderSide2.Right, -1);
            }
        }
    }
}
