/*
 * Writes formatting and node values into the sheet's cell grid atos.fzy, driven by marker strings
 * in the row label list atpm and the column label list atpo. A "#宏循环#" label carries '+'-separated
 * one-based numbers and a "#标签#" label carries one number. "#循环#" and "#横向循环#" stand alone. Each
 * number, minus one, picks a BlockNode, and CountCellsUpTo turns it into a grid column.
 * WriteSheetRows and WriteCellRanges send a CellStyle4 and a CellFormat5 to CellWriter3.hbh, while
 * WriteReferencedCells copies each node's qmk() and qoa() into cells through apaq. All three map
 * grid rows onto label indexes through the same rowOffset.
 */
using System;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Styles every column from firstColumn to lastColumn on each row whose following row carries a
    /// "#标签#" or "#循环#" marker, or a "#宏循环#" marker naming a small enough number. Rows labelled
    /// "#主表#" or "#从表#" are skipped themselves.
    /// </summary>
    private void WriteSheetRows(CellStyle4 style)
    {
        // With a count of one or less nothing is written, and lastIndex below would otherwise be
        // negative.
        if (atos.gbe().aqsf() <= 1)
        {
            return;
        }

        // firstColumn sits one column before the column offset that WriteReferencedCells computes
        // from the same fields.
        int firstColumn = atos.fyr - 1 - atos.fyn;
        int lastColumn = columnCount - 1;
        int rowOffset = atos.fyq - atos.fyl;
        // The macro test accepts numbers up to lastIndex + 1, which is the count minus one. With a
        // count of 4, any listed number of 3 or less qualifies.
        int lastIndex = atos.gbe().aqsf() - 2;

        for (int row = rowOffset; row < rowCount; row++)
        {
            bool foundIt = false;
            // Row labels are indexed from zero at rowOffset. For example, fyq 5 and fyl 2 give
            // rowOffset 3, so grid row 3 reads atpm[0].
            string label = (string)atpm[row - rowOffset];

            if (label != null && (label.StartsWith("#主表#") || label.StartsWith("#从表#")))
            {
                continue;
            }

            // The look-ahead reads the next row's label, so the final row never qualifies.
            if (row < rowCount - 1)
            {
                label = (string)atpm[row + 1 - rowOffset];
                if (label != null)
                {
                    if (label.StartsWith("#标签#"))
                    {
                        foundIt = true;
                    }
                    else if (label.StartsWith("#循环#"))
                    {
                        foundIt = true;
                    }
                    else if (label.StartsWith("#宏循环#"))
                    {
                        string resultSetup = label.Substring("#宏循环#".Length);
                        // For "#宏循环#2+5" the split yields "2" and "5". A null parse result leaves
                        // foundIt false.
                        int[] resultColumns = ParseIntegers(resultSetup.Split('+'));
                        if (resultColumns != null)
                        {
                            for (int k = 0; k < resultColumns.Length; k++)
                            {
                                if (resultColumns[k] <= lastIndex + 1)
                                {
                                    foundIt = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (!foundIt)
            {
                continue;
            }

            // The same format instance is passed for every column of the row.
            CellFormat5 format = new CellFormat5();
            format.tku = true;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                CellWriter3.hbh(atos.fzy[row, column], style, format, atpp, cellTables[row, column]);
            }
        }
    }

    /// <summary>
    /// Styles the single cell that each marker points at. CountEmptyCells gives the count that both
    /// selects the style through CellAccessor.atbt and decides whether the cell is skipped.
    /// </summary>
    private void WriteCellRanges()
    {
        SheetContext3 sheet = atos.fyc.tjp.lmv().afnh();
        int rowOffset = atos.fyq - atos.fyl;
        int lastRow = rowCount - 1;
        CellStyle4 style = null;
        int column = 0;
        int emptyCount = 0;
        // When hasEmptyRow is true, targets whose empty count is zero are skipped, and "#循环#" rows
        // are skipped entirely.
        bool hasEmptyRow = HasEmptyRow(atos.gbe());

        for (int row = rowOffset; row <= lastRow; row++)
        {
            string label = (string)atpm[row - rowOffset];
            if (label == null)
            {
                continue;
            }

            if (label.StartsWith("#宏循环#"))
            {
                string resultSetup = label.Substring("#宏循环#".Length);
                int[] resultColumns = ParseIntegers(resultSetup.Split('+'));
                for (int k = 0; k < resultColumns.Length; k++)
                {
                    column = CountCellsUpTo(resultColumns[k] - 1);
                    emptyCount = CountEmptyCells(resultColumns[k] - 1);
                    if (hasEmptyRow && emptyCount == 0)
                    {
                        continue;
                    }
                    style = CellAccessor.atbt(sheet, emptyCount);
                    // Cells from numbered markers pass 25 to hbh, while the "#循环#" branch passes
                    // 29.
                    CellWriter3.hbh(atos.fzy[row, column], style, new CellFormat5(), 25, cellTables[row, column]);
                }
            }
            else if (label.StartsWith("#标签#"))
            {
                int convertedInt = int.Parse(label.Substring("#标签#".Length));
                column = CountCellsUpTo(convertedInt - 1);
                emptyCount = CountEmptyCells(convertedInt - 1);
                if (hasEmptyRow && emptyCount == 0)
                {
                    continue;
                }
                style = CellAccessor.atbt(sheet, emptyCount);
                CellWriter3.hbh(atos.fzy[row, column], style, new CellFormat5(), 25, cellTables[row, column]);
            }
            else if (label == "#循环#")
            {
                // Unlike WriteSheetRows, this branch needs the label to equal "#循环#" exactly. It
                // always targets column 0 with the style for a count of zero.
                column = 0;
                if (hasEmptyRow)
                {
                    continue;
                }
                style = CellAccessor.atbt(sheet, 0);
                CellWriter3.hbh(atos.fzy[row, column], style, new CellFormat5(), 29, cellTables[row, column]);
            }
        }
    }

    /// <summary>
    /// Copies node values into the grid in three passes. The first uses row markers in atpm with
    /// atos.gbe() nodes. The second uses column markers in atpo with atos.gbd() nodes. The third
    /// fills every cell in the span from atos.gbg() nodes.
    /// </summary>
    private void WriteReferencedCells()
    {
        atos.fyc.tjp.lmv().afnh();
        int rowOffset = atos.fyq - atos.fyl;
        int lastRow = rowCount - 1;
        int column = 0;

        for (int row = rowOffset; row <= lastRow; row++)
        {
            string label = (string)atpm[row - rowOffset];
            if (label == null)
            {
                continue;
            }

            if (label.StartsWith("#宏循环#"))
            {
                string resultSetup = label.Substring("#宏循环#".Length);
                int[] resultColumns = ParseIntegers(resultSetup.Split('+'));
                for (int k = 0; k < resultColumns.Length; k++)
                {
                    BlockNode node = atos.gbe().aqse(resultColumns[k] - 1);
                    // Nodes for which qmt() returns true are left untouched.
                    if (node.qmt())
                    {
                        continue;
                    }
                    column = CountCellsUpTo(resultColumns[k] - 1);
                    atos.fzy[row, column].apaq(node.qmk());
                    atos.fzy[row, column].apaq(node.qoa());
                }
            }
            else if (label.StartsWith("#标签#"))
            {
                int convertedInt = int.Parse(label.Substring("#标签#".Length));
                BlockNode node = atos.gbe().aqse(convertedInt - 1);
                if (node.qmt())
                {
                    continue;
                }
                column = CountCellsUpTo(convertedInt - 1);
                atos.fzy[row, column].apaq(node.qmk());
                atos.fzy[row, column].apaq(node.qoa());
            }
            else if (label == "#循环#")
            {
                // This guard keeps aqse(0) from being called when the list is empty.
                if (atos.gbe().aqsf() <= 0)
                {
                    continue;
                }
                BlockNode node = atos.gbe().aqse(0);
                column = 0;
                atos.fzy[row, column].apaq(node.qmk());
                atos.fzy[row, column].apaq(node.qoa());
            }
        }

        // Column labels are indexed from zero at columnOffset, just as row labels are at
        // rowOffset.
        int columnOffset = atos.fyr - atos.fyn;
        int lastColumn = columnCount - 1;
        int targetRow = 0;

        for (int col = columnOffset; col <= lastColumn; col++)
        {
            string label = (string)atpo[col - columnOffset];
            if (label == null)
            {
                continue;
            }

            if (label.StartsWith("#宏循环#"))
            {
                string resultSetup = label.Substring("#宏循环#".Length);
                int[] resultRows = ParseIntegers(resultSetup.Split('+'));
                for (int k = 0; k < resultRows.Length; k++)
                {
                    BlockNode node = atos.gbd().aqse(resultRows[k] - 1);
                    if (node.qmt())
                    {
                        continue;
                    }
                    // In the column pass the marker number itself becomes the grid row, while the
                    // node is fetched at that number minus one.
                    targetRow = resultRows[k];
                    atos.fzy[targetRow, col].apaq(node.qmk());
                    atos.fzy[targetRow, col].apaq(node.qoa());
                }
            }
            else if (label.StartsWith("#标签#"))
            {
                int convertedInt = int.Parse(label.Substring("#标签#".Length));
                BlockNode node = atos.gbd().aqse(convertedInt - 1);
                if (node.qmt())
                {
                    continue;
                }
                targetRow = convertedInt;
                atos.fzy[targetRow, col].apaq(node.qmk());
                atos.fzy[targetRow, col].apaq(node.qoa());
            }
            else if (label == "#横向循环#")
            {
                if (atos.gbd().aqsf() <= 0)
                {
                    continue;
                }
                BlockNode node = atos.gbd().aqse(0);
                // "#横向循环#" always writes grid row 1 with node 0.
                targetRow = 1;
                atos.fzy[targetRow, col].apaq(node.qmk());
                atos.fzy[targetRow, col].apaq(node.qoa());
            }
        }

        // Returning here also keeps the modulo below from dividing by zero.
        if (atos.gbg().aqsf() <= 0)
        {
            return;
        }

        int nodeCount = atos.gbg().aqsf();
        for (int col = columnOffset; col <= lastColumn; col++)
        {
            // Nodes are reused in a cycle across columns. With three nodes, column offsets 0, 1, 2
            // and 3 take nodes 0, 1, 2 and 0.
            BlockNode node = atos.gbg().aqse((col - columnOffset) % nodeCount);
            for (int row = rowOffset; row <= lastRow; row++)
            {
                // Each value is applied on its own test, so a node may set only its qmk() value,
                // only its nonzero qoa() value, both or neither.
                if (node.qmk() != "")
                {
                    atos.fzy[row, col].apaq(node.qmk());
                }
                if (node.qoa() != 0)
                {
                    atos.fzy[row, col].apaq(node.qoa());
                }
            }
        }
    }
}
