/*
 * Lays out a report grid and writes the result into worksheet output cells. RefreshLayout,
 * RefreshPartial and ProcessAll each return at once when atos.fyf.amcy is null; otherwise they run
 * a shared chain of build, index, buffer and layout steps in a fixed order. WriteRows then turns
 * that state into output cells. It writes one cell per qualifying column item, or a single cell
 * when gbd is empty. Each cell gets range references from BuildRangeAddress, a caption, a list of
 * row labels joined by ConcatReversed, and a list of computed values. WriteRows reads
 * columnRecords and colSpans but does not fill them itself.
 */
#region Using
using System.Collections;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

#endregion

internal partial class SheetRecordWriter2
{
    #region Function Methods
    /// <summary>
    /// Gets the index of the row field that follows the given number of visible fields.
    /// </summary>
    /// <param name="visibleCount">Number of visible fields to pass</param>
    /// <returns>field index</returns>
    private int FindLastVisibleIndex(int visibleCount)
    {
        // A field counts toward visible when qmv() or qog() returns false.
        int visible = 0;
        int index = 0;
        while (index < atos.gbe().aqsf() - 1)
        {
            // The loop stops before the last field, so that field is never tested. Example: with
            // visibleCount 1 and fields 0 and 2 visible, the count reaches 1 at index 0 and 2 at
            // index 2, so 2 is returned.
            if (!atos.gbe().aqse(index).qmv() || !atos.gbe().aqse(index).qog())
            {
                visible++;
                if (visible > visibleCount)
                    return index;
            }
            index++;
        }
        // Returned when fewer than visibleCount + 1 visible fields were found. With no fields at
        // all this is -1.
        return atos.gbe().aqsf() - 1;
    }

    /// <summary>
    /// Converts the item kind to its flag value.
    /// </summary>
    /// <param name="side">The item kind</param>
    /// <returns>flag value</returns>
    private ushort ToBorderMask(BorderSide side)
    {
        // Sides not listed below, such as Blank or Grand, keep this value of 1. Every listed side
        // gets a distinct single bit from 2 to 4096.
        ushort mask = 1;
        switch (side)
        {
            case BorderSide.Default:
                mask = 2;
                break;
            case BorderSide.Sum:
                mask = 4;
                break;
            case BorderSide.CountA:
                mask = 8;
                break;
            case BorderSide.Average:
                // Average takes 256, not the next bit after CountA. Max through Count take 16 to
                // 128.
                mask = 256;
                break;
            case BorderSide.Max:
                mask = 16;
                break;
            case BorderSide.Min:
                mask = 32;
                break;
            case BorderSide.Product:
                mask = 64;
                break;
            case BorderSide.Count:
                mask = 128;
                break;
            case BorderSide.StdDev:
                mask = 512;
                break;
            case BorderSide.StdDevP:
                mask = 1024;
                break;
            case BorderSide.Var:
                mask = 2048;
                break;
            case BorderSide.VarP:
                mask = 4096;
                break;
        }
        return mask;
    }

    /// <summary>
    /// Rebuilds the layout and writes the output cells.
    /// </summary>
    /// <param name="context">The sheet context</param>
    /// <param name="sheetName">The sheet name</param>
    internal void RefreshLayout(SheetContext2 context, string sheetName)
    {
        // When amcy is null nothing is rebuilt or written, and the existing output cells stay as
        // they are.
        if (atos.fyf.amcy == null)
        {
            return;
        }
        // These steps run in this order, with WriteRows last, so the cells are written from the
        // state the earlier steps leave.
        atox = BuildPositionPairs(-1);
        BuildSheetIndex();
        atqk();
        InitializeBuffers();
        ComputeLayout();
        WriteRows(context, sheetName);
    }

    /// <summary>
    /// Writes the output cells with their addresses, labels and values.
    /// </summary>
    /// <param name="context">The sheet context</param>
    /// <param name="sheetName">The sheet name</param>
    internal void WriteRows(SheetContext2 context, string sheetName)
    {
        // The special cases apply only when gbd or gbe is empty. With gbd non-empty and gbe empty,
        // control falls through to the column loop below, unless gbg is also empty.
        if (atos.gbd().aqsf() == 0 || atos.gbe().aqsf() == 0)
        {
            if (atos.gbg().aqsf() == 0)
            {
                // One field list is empty and gbg has no entries, so every output cell is removed.
                context.roo().Clear();
                return;
            }
            if (atos.gbd().aqsf() == 0)
            {
                if (atos.gbe().aqsf() == 0)
                {
                    // only data fields
                    if (context.roo().Count > 1)
                        context.roo().akrm(1, context.roo().Count - 1);

                    // The cell's own reference covers all of gbo. The next two references use the
                    // column just left of it, FirstColumn - 1.
                    CellRange4 dataRange = atos.gbo();
                    string dataAddress = BuildRangeAddress(true, sheetName, dataRange.FirstColumn, dataRange.FirstRow, dataRange.aedg, dataRange.aedi);
                    WorksheetCell dataCell;
                    // The first existing cell is reused and readdressed. A cell is added only when
                    // the list is empty.
                    if (context.roo().Count >= 1)
                    {
                        dataCell = context.roo().akrk(0);
                        dataCell.auiu(dataAddress);
                    }
                    else
                    {
                        context.roo().akrm(dataAddress, true);
                        dataCell = context.roo().akrk(0);
                    }
                    // Example: with gbo at column 5, rows 3 to 8, auhy gets column 4, rows 3 to 8
                    // as a range. auio gets only column 4, row 3, because isRange false drops the
                    // second corner.
                    dataCell.auhy(BuildRangeAddress(true, sheetName, dataRange.FirstColumn - 1, dataRange.FirstRow, dataRange.FirstColumn - 1, dataRange.aedi));
                    dataCell.auio(BuildRangeAddress(false, sheetName, dataRange.FirstColumn - 1, dataRange.FirstRow, dataRange.FirstColumn - 1, dataRange.aedi));
                    return;
                }

                // only row fields
                if (context.roo().Count > 1)
                    context.roo().akrm(1, context.roo().Count - 1);

                CellRange4 labelRange = atos.gbo();
                CellRange4 headerRange = atos.gbn();
                string labelAddress = BuildRangeAddress(true, sheetName, labelRange.FirstColumn, labelRange.FirstRow, labelRange.aedg, labelRange.aedi);
                WorksheetCell rowCell;
                if (context.roo().Count >= 1)
                {
                    rowCell = context.roo().akrk(0);
                    rowCell.auiu(labelAddress);
                }
                else
                {
                    context.roo().akrm(labelAddress, true);
                    rowCell = context.roo().akrk(0);
                }
                // auhy pairs gbo's columns with gbn's rows. auio, as in the data-only case, is the
                // single cell left of gbo's first row.
                rowCell.auhy(BuildRangeAddress(true, sheetName, labelRange.FirstColumn, headerRange.FirstRow, labelRange.aedg, headerRange.aedi));
                rowCell.auio(BuildRangeAddress(false, sheetName, labelRange.FirstColumn - 1, labelRange.FirstRow, labelRange.FirstColumn - 1, labelRange.aedi));

                // parts outlives each item. An item whose starting level jsz is not the last gbe
                // field leaves its pieces pending, and the next item that closes a label picks
                // them up.
                ArrayList parts = new ArrayList();
                ArrayList rowLabels = new ArrayList();
                ArrayList rowValues = new ArrayList();
                for (int itemIndex = 0; itemIndex < atos.fyj.Count; itemIndex++)
                {
                    CellInfo item = new CellInfo((int[])atos.fyj[itemIndex]);
                    // Items for which jtg() or jth() holds, and Grand items, add no label.
                    if (item.jtg() || item.jth() || item.jta == BorderSide.Grand)
                        continue;

                    for (int level = item.jsz; level < item.jtc; level++)
                    {
                        int valueIndex = item.jtd[level];
                        CellKey2 value = atos.gbe().aqse(level).qmc().qlf(valueIndex);
                        if (value.oex() == null)
                            continue;

                        // The test uses the item's starting level jsz, not level, so only items
                        // that start at the last gbe field close a label. Example: parts A,
                        // separator, B become B, separator, A after ConcatReversed.
                        if (item.jsz + 1 != atos.gbe().aqsf())
                        {
                            parts.Add(value.oex().ToString());
                            parts.Add(RecordTableEnumerator.b("", 14));
                        }
                        else
                        {
                            parts.Add(value.oex().ToString());
                            rowLabels.Add(ConcatReversed(parts));
                            parts = new ArrayList();
                        }
                    }
                }
                // Labels appear in the order of the closing items in fyj.
                rowCell.ArrayFormulaRef().__n5feceb66ffc86f38d952786c(rowLabels);

                // A value is added for each record at full row depth (jtc equals the gbe count)
                // that is neither Blank nor Grand, in columnRecords order.
                for (int recordIndex = 0; recordIndex < columnRecords.Count; recordIndex++)
                {
                    CellInfo record = (CellInfo)columnRecords[recordIndex];
                    if (record.jta == BorderSide.Blank || record.jtc != atos.gbe().aqsf() || record.jta == BorderSide.Grand)
                        continue;

                    BlockNode node = atqk(record, (CellInfo)null);
                    // CollectMatches runs before the null test on node, so it is also called for
                    // records that are then skipped.
                    ArrayList matches = CollectMatches(record.jtb, record, atoz == LayoutMode.Row, atos.gbe());
                    if (node == null)
                        continue;

                    // Column index 0 and a null span are passed, since gbd is empty on this path.
                    object recordValue = ReadObjectValue(null, null, matches, true, node, 0, null);
                    recordValue = atqk(recordValue);
                    rowValues.Add(recordValue);
                }
                rowCell.auiv().__n5feceb66ffc86f38d952786c(rowValues);
                return;
            }
        }

        // column fields
        CellRange4 headerArea = atos.gbn();
        CellRange4 labelArea = atos.gbo();
        CellRange4 valueArea = atos.gbm();
        ArrayList columnItems = atos.fyk;
        // cellPosition counts the cells actually written, separately from columnIndex, so skipped
        // items leave no gaps in the cell list. Addresses still use columnIndex as their row
        // offset.
        int cellPosition = 0;
        for (int columnIndex = 0; columnIndex < columnItems.Count; columnIndex++)
        {
            ArrayList columnValues = new ArrayList();
            int[] itemData = (int[])columnItems[columnIndex];
            CellInfo columnItem = new CellInfo(itemData);
            // Only items whose third entry is positive and whose second entry is zero get a cell.
            if (itemData[2] <= 0 || itemData[1] != 0)
                continue;

            string itemAddress = BuildRangeAddress(true, sheetName, labelArea.FirstColumn, labelArea.FirstRow + columnIndex, labelArea.aedg, labelArea.FirstRow + columnIndex);
            WorksheetCell itemCell;
            // Existing cells are reused and readdressed in turn. Otherwise a cell is added, and it
            // is read back at cellPosition because every earlier position is already filled.
            if (cellPosition < context.roo().Count)
            {
                itemCell = context.roo().akrk(cellPosition);
                itemCell.auiu(itemAddress);
            }
            else
            {
                context.roo().akrm(itemAddress, true);
                itemCell = context.roo().akrk(cellPosition);
            }

            // auhy covers the whole gbn header when there are no gbe fields, or when the only gbd
            // field has qlz -2. Otherwise it starts one column to the right.
            if (atos.gbe().aqsf() == 0 || (atos.gbd().aqsf() == 1 && atos.gbd().aqse(0).qlz == -2))
                itemCell.auhy(BuildRangeAddress(true, sheetName, headerArea.FirstColumn, headerArea.FirstRow, headerArea.aedg, headerArea.aedi));
            else
                itemCell.auhy(BuildRangeAddress(true, sheetName, headerArea.FirstColumn + 1, headerArea.FirstRow, headerArea.aedg, headerArea.aedi));

            // auio is the gbm row at offset columnIndex, across all of gbm's columns.
            itemCell.auio(BuildRangeAddress(true, sheetName, valueArea.FirstColumn, valueArea.FirstRow + columnIndex, valueArea.aedg, valueArea.FirstRow + columnIndex));

            // The caption joins each gbd level's key value, with a separator between values but
            // none after the last. A level with no value falls back to the name of gbg entry
            // oek.qlz when that index is in range, and no separator follows that name.
            StringBuilder caption = new StringBuilder();
            for (int position = 0; position < columnItem.jtc; position++)
            {
                int keyIndex = columnItem.jtd[position];
                CellKey2 columnValue = atos.gbd().aqse(position).qmc().qlf(keyIndex);
                if (columnValue.oex() != null)
                {
                    caption.Append(columnValue.oex().ToString());
                    if (columnItem.jtc > 0 && position != columnItem.jtc - 1)
                        caption.Append(RecordTableEnumerator.b("", 14));
                }
                else if (columnValue.oek != null && columnValue.oek.qlz < atos.gbg().aqsf())
                {
                    caption.Append(atos.gbg().aqse(columnValue.oek.qlz).qna());
                }
            }
            itemCell.textValue = caption.ToString();

            // Row labels are rebuilt for every column item exactly as in the row-only case, so
            // each column cell gets the same list.
            ArrayList labelParts = new ArrayList();
            ArrayList columnLabels = new ArrayList();
            for (int rowItemIndex = 0; rowItemIndex < atos.fyj.Count; rowItemIndex++)
            {
                CellInfo rowItem = new CellInfo((int[])atos.fyj[rowItemIndex]);
                if (rowItem.jtg() || rowItem.jth() || rowItem.jta == BorderSide.Grand)
                    continue;

                for (int level = rowItem.jsz; level < rowItem.jtc; level++)
                {
                    int labelIndex = rowItem.jtd[level];
                    CellKey2 labelValue = atos.gbe().aqse(level).qmc().qlf(labelIndex);
                    if (labelValue.oex() == null)
                        continue;

                    if (rowItem.jsz + 1 != atos.gbe().aqsf())
                    {
                        labelParts.Add(labelValue.oex().ToString());
                        labelParts.Add(RecordTableEnumerator.b("", 14));
                    }
                    else
                    {
                        labelParts.Add(labelValue.oex().ToString());
                        columnLabels.Add(ConcatReversed(labelParts));
                        labelParts = new ArrayList();
                    }
                }
            }
            itemCell.ArrayFormulaRef().__n5feceb66ffc86f38d952786c(columnLabels);

            for (int recordIndex = 0; recordIndex < columnRecords.Count; recordIndex++)
            {
                CellInfo record = (CellInfo)columnRecords[recordIndex];
                if (record.jta == BorderSide.Blank || record.jtc != atos.gbe().aqsf() || record.jta == BorderSide.Grand)
                    continue;

                // colSpans is indexed by columnIndex, so it needs an entry for each position of
                // fyk, skipped items included.
                CellInfo span = (CellInfo)colSpans[columnIndex];
                BlockNode spanNode = atqk(record, span);
                ArrayList spanMatches = CollectMatches(record.jtb, span, atoz == LayoutMode.Column, atos.gbd());
                if (spanNode == null)
                    continue;

                // Unlike the row-only case, this column's index and span are passed, so each value
                // is read for this column item.
                object spanValue = ReadObjectValue(null, null, spanMatches, true, spanNode, columnIndex, span);
                spanValue = atqk(spanValue);
                columnValues.Add(spanValue);
            }
            itemCell.auiv().__n5feceb66ffc86f38d952786c(columnValues);
            cellPosition++;
        }
    }

    /// <summary>
    /// Joins the strings of the list in reverse order.
    /// </summary>
    /// <param name="parts">list of strings</param>
    /// <returns>joined text</returns>
    private string ConcatReversed(ArrayList parts)
    {
        StringBuilder builder = new StringBuilder();
        // Walks from the last element to the first, and each element is cast to string. An empty
        // list gives an empty string.
        for (int index = parts.Count - 1; index >= 0; index--)
        {
            string part = (string)parts[index];
            builder.Append(part);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Builds a reference of the form =Sheet!A1 or =Sheet!A1:B2.
    /// </summary>
    private string BuildRangeAddress(bool isRange, string sheetName, int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        StringBuilder builder = new StringBuilder();
        // The text is '=', the sheet name, '!', and avfc of the first corner, then ':' and avfc of
        // the last corner when isRange is true. With isRange false, lastColumn and lastRow are
        // ignored.
        builder.Append('=');
        builder.Append(sheetName);
        builder.Append('!');
        builder.Append(AddressParser.avfc(firstColumn, firstRow));
        if (isRange)
        {
            builder.Append(':');
            builder.Append(AddressParser.avfc(lastColumn, lastRow));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Indexes the positions of the formatted cells.
    /// </summary>
    private void IndexCellPositions()
    {
        // style is declared outside the loops, so a cell whose Slot() is outside tdl's range is
        // tested with the previous cell's style.
        Cell5 cell = null;
        CellStyle4 style = null;
        // The index is rebuilt from scratch on each call.
        cellIndex.Clear();
        int rowOffset = 0;
        int columnOffset = 0;
        SheetContext3 context = atos.fyc.tjp.lmv().afnh();
        for (int row = atos.fyq; row <= atos.fym; row++)
        {
            for (int column = atos.fyn; column <= atos.fyo; column++)
            {
                cell = atot.agpn(row, column);
                if (cell.Slot() >= 0 && cell.Slot() < context.tdl().Count)
                    style = context.tdl().aaxz(cell.Slot());

                // A cell is skipped when apcb() is 0 and apce() is empty, or when apce() is null.
                if (style.apcb() == 0 && style.apce() == "")
                    continue;
                if (style.apce() == null)
                    continue;

                rowOffset = row - atos.fyq;
                columnOffset = column - atos.fyn;
                // The key is the row offset from fyq and the column offset from fyn, joined by a
                // separator. Example: row fyq+2 and column fyn+3 give 2, separator, 3. The first
                // cell to claim a key keeps it, storing its Slot().
                if (cellIndex.ContainsKey(string.Concat(rowOffset, RecordTableEnumerator.b("", 13), columnOffset)))
                    continue;

                cellIndex.Add(string.Concat(rowOffset, RecordTableEnumerator.b("", 13), columnOffset), cell.Slot());
            }
        }
    }

    /// <summary>
    /// Runs the whole layout and writes all cells.
    /// </summary>
    internal void ProcessAll()
    {
        if (atos.fyf.amcy == null)
        {
            return;
        }
        // IndexCellPositions runs before ResetRegions, so it reads the styles the cells have
        // before ResetRegions resolves new ones onto them.
        IndexCellPositions();
        atsa();
        ResetRegions();
        // From here to ComputeLayout the steps match RefreshLayout. Writing then goes through
        // WriteSheetCells and WriteAllRows instead of WriteRows.
        atox = BuildPositionPairs(-1);
        BuildSheetIndex();
        atqk();
        InitializeBuffers();
        ComputeLayout();
        WriteSheetCells();
        Reset();
        RunStateMachine2();
        ApplyCellValues();
        WriteAllRows();
        // gac is set only after every step has run; the early return leaves it unchanged.
        atos.gac = true;
    }

    /// <summary>
    /// Rebuilds the layout without writing the cells.
    /// </summary>
    internal void RefreshPartial()
    {
        if (atos.fyf.amcy == null)
        {
            return;
        }
        // Unlike RefreshLayout, atox comes from BuildRecordTable rather than
        // BuildPositionPairs(-1), and nothing is written after ComputeLayout.
        atox = BuildRecordTable();
        BuildSheetIndex();
        atqk();
        InitializeBuffers();
        ComputeLayout();
    }

    /// <summary>
    /// Resets the styles of the cells in the report area and the header rows.
    /// </summary>
    private void ResetRegions()
    {
        // Clears fzy and fzz, then gives each existing cell in rows fyl to fym, columns fyn to
        // fyo, its own new CellStyle4 built from lmu(). Null results from agpo are skipped.
        atos.fzy = null;
        atos.fzz = null;
        for (int row = atos.fyl; row <= atos.fym; row++)
        {
            for (int column = atos.fyn; column <= atos.fyo; column++)
            {
                Cell5 cell = atos.fyc.tjp.lmx().agpo(row, column, false);
                if (cell != null)
                    cell.Resolve(new CellStyle4(atos.fyc.tjp.lmu()));
            }
        }

        // The header block is touched only when gbf has entries.
        if (atos.gbf().aqsf() <= 0)
            return;

        // The block ends two rows above fyl and spans one row per gbf entry, across columns fyn
        // and fyn+1. Example: fyl 10 and three gbf entries give rows 6 to 8.
        int firstRow = atos.fyl - atos.gbf().aqsf() - 1;
        int lastRow = atos.fyl - 2;
        int firstColumn = atos.fyn;
        int lastColumn = atos.fyn + 1;
        for (int headerRow = firstRow; headerRow <= lastRow; headerRow++)
        {
            for (int headerColumn = firstColumn; headerColumn <= lastColumn; headerColumn++)
            {
                Cell5 headerCell = atos.fyc.tjp.lmx().agpo(headerRow, headerColumn, false);
                if (headerCell != null)
                    headerCell.Resolve(new CellStyle4(atos.fyc.tjp.lmu()));
            }
        }
    }
    #endregion
}
