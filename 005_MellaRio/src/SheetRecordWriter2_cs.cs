internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Maps one cell to at most one DrawingRecord. It tests the cell against regions derived from
    /// atos fields and checks them in a fixed order, so the first matching branch wins. Each branch
    /// creates the record, registers it with atos.gab.afpn, attaches a new ExtendedFormat, passes
    /// it to WriteRow and returns. Cells that match no branch produce nothing.
    /// </summary>
    internal void BuildNode(int row, int column, CellStyle4 style)
    {
        bool inTable = false;
        bool inPageArea = false;
        // The bounds are inclusive on all four sides. A cell outside this rectangle can still
        // qualify through the extra area checked next.
        if (row >= atos.fyl && row <= atos.fym && column >= atos.fyn && column <= atos.fyo)
        {
            inTable = true;
        }
        if (atos.gbf().aqsf() > 0)
        {
            // The extra area has atos.gbf().aqsf() rows, ends two rows above atos.fyl so that one
            // row is left between, and spans the two columns starting at atos.fyn. With fyl = 10
            // and aqsf() = 3 it covers rows 6 to 8; row 9 is not included.
            int firstPageRow = atos.fyl - atos.gbf().aqsf() - 1;
            int lastPageRow = atos.fyl - 2;
            int firstPageColumn = atos.fyn;
            int lastPageColumn = atos.fyn + 1;
            if (row >= firstPageRow && row <= lastPageRow && column >= firstPageColumn && column <= lastPageColumn)
            {
                inPageArea = true;
                // inTable is set as well, so these cells pass the filter below even though they
                // lie above atos.fyl.
                inTable = true;
            }
        }
        if (!inTable)
        {
            return;
        }
        // The setup runs only while either list is still null, which means it runs on the first
        // cell that passes the filter. Every later branch indexes cellRecords or hiddenRecords, so
        // this step has to come first.
        if (cellRecords == null || hiddenRecords == null)
        {
            atox = BuildPositionPairs(-1);
            BuildSheetIndex();
            PrepareTables();
            InitializeBuffers();
        }

        if (inPageArea)
        {
            // pageIndex is zero-based within the extra area: with fyl = 10 and aqsf() = 3, row 6
            // gives 6 - (10 - 1 - 3) = 0 and row 8 gives 2.
            int pageIndex = row - (atos.fyl - 1 - atos.gbf().aqsf());
            DrawingRecord pageRecord = new DrawingRecord(atos.gab);
            atos.gab.afpn(pageRecord);
            // Every branch resolves afpj the same way, from the style passed in.
            pageRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
            ExtendedFormat pageFormat = new ExtendedFormat();
            pageRecord.afpk = pageFormat;
            // The first column of the extra area records the entry index in aonc, ORs in flag 4,
            // sets category 5 and takes aond from that gbf entry's qmu(). Casting to byte
            // truncates any value above 255.
            if (column == atos.fyn)
            {
                pageFormat.aonc = (byte)pageIndex;
                pageFormat.OrFlags(4);
                pageFormat.SetHidden(false);
                pageFormat.SetLocked(true);
                pageFormat.aond = (byte)atos.gbf().aqse(pageFormat.aonc).qmu();
                pageFormat.SetCategory(5);
            }
            else
            {
                pageFormat.SetHidden(false);
                pageFormat.SetLocked(true);
                // The second column carries no index fields. Instead it holds one CellArray with a
                // count of 1 followed by the qmu() of the same gbf entry.
                CellArray pageItem = new CellArray();
                pageFormat.aong.Add(pageItem);
                pageItem.juc((ushort)1);
                pageItem.juf((ushort)atos.gbf().aqse(pageIndex).qmu());
            }
            WriteRow(pageRecord);
            return;
        }

        // The header branches below apply only when atos.gbd().aqsf() has entries. A cell that
        // matches none of them falls through to the checks that follow.
        if (atos.gbd().aqsf() > 0)
        {
            // When atos.gbe() has entries, row atos.fyq - 1 is left out of the corner so that the
            // row-field branch further down can claim its cells left of atos.fyr.
            int lastHeaderRow = atos.fyq - 2;
            if (atos.gbe().aqsf() == 0)
            {
                lastHeaderRow = atos.fyq - 1;
            }
            if (row >= atos.fyl && row <= lastHeaderRow && column >= atos.fyn && column <= atos.fyr - 1)
            {
                DrawingRecord cornerRecord = new DrawingRecord(atos.gab);
                atos.gab.afpn(cornerRecord);
                cornerRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
                ExtendedFormat cornerFormat = new ExtendedFormat();
                cornerRecord.afpk = cornerFormat;
                cornerFormat.SetHidden(false);
                cornerFormat.SetLocked(true);
                cornerFormat.SetCategory(4);
                cornerFormat.SetPivot(true);
                // The corner cell stores its offsets from the top-left corner: the row offset in
                // aoni/Rotation and the column offset in aonk/HorizontalAlign. For example, row
                // fyl + 1 and column fyn + 2 give 1 and 2.
                cornerFormat.Rotation = cornerFormat.aoni = (byte)(row - atos.fyl);
                cornerFormat.HorizontalAlign = cornerFormat.aonk = (byte)(column - atos.fyn);
                WriteRow(cornerRecord);
                return;
            }
            // There is one cell per gbd entry on row atos.fyl, starting at atos.fyr. The column
            // offset is used both as aonc and as the index passed to aqse.
            if (row == atos.fyl && column >= atos.fyr && column <= atos.fyr + atos.gbd().aqsf() - 1)
            {
                DrawingRecord fieldRecord = new DrawingRecord(atos.gab);
                atos.gab.afpn(fieldRecord);
                fieldRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
                ExtendedFormat fieldFormat = new ExtendedFormat();
                fieldRecord.afpk = fieldFormat;
                fieldFormat.SetHidden(false);
                fieldFormat.SetLocked(true);
                fieldFormat.SetCategory(5);
                fieldFormat.aonc = (byte)(column - atos.fyr);
                fieldFormat.OrFlags(2);
                fieldFormat.aond = (byte)atos.gbd().aqse(fieldFormat.aonc).qmu();
                WriteRow(fieldRecord);
                return;
            }
            if (row == atos.fyl && column >= atos.fyr + atos.gbd().aqsf() && column <= atos.fyo)
            {
                DrawingRecord fillRecord = new DrawingRecord(atos.gab);
                atos.gab.afpn(fillRecord);
                fillRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
                ExtendedFormat fillFormat = new ExtendedFormat();
                fillRecord.afpk = fillFormat;
                fillFormat.SetHidden(false);
                fillFormat.SetLocked(true);
                fillFormat.SetCategory(6);
                fillFormat.SetPivot(true);
                fillFormat.Rotation = fillFormat.aoni = 0;
                // The cells on row atos.fyl after the gbd entries are numbered from zero. With fyr
                // = 5, two entries and column 8, aonk is 8 - 5 - 2 = 1.
                fillFormat.HorizontalAlign = fillFormat.aonk = (byte)(column - atos.fyr - atos.gbd().aqsf());
                WriteRow(fillRecord);
                return;
            }
            // These are rows strictly between atos.fyl and atos.fyq. depth, computed as row - fyl
            // - 1, is 0 on the first of these rows.
            if (row > atos.fyl && row < atos.fyq && column >= atos.fyr)
            {
                int columnIndex = column - atos.fyr;
                // If columnIndex is past the end of the list, no branch below can match because
                // row is still less than atos.fyq. The cell then reaches the early return further
                // down and nothing is written.
                if (columnIndex < hiddenRecords.Count)
                {
                    DrawingRecord columnRecord = new DrawingRecord(atos.gab);
                    atos.gab.afpn(columnRecord);
                    columnRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
                    ExtendedFormat columnFormat = new ExtendedFormat();
                    columnRecord.afpk = columnFormat;
                    columnFormat.SetHidden(false);
                    columnFormat.SetLocked(true);
                    columnFormat.SetSpecial(false);
                    CellInfo columnInfo = (CellInfo)hiddenRecords[columnIndex];
                    // For a Grand entry, aonk is fixed at 255 and aoni holds the depth measured
                    // past jsz.
                    if (columnInfo.jta == BorderSide.Grand)
                    {
                        columnFormat.SetWrapped(true);
                        columnFormat.SetPivot(true);
                        columnFormat.HorizontalAlign = columnFormat.aonk = 255;
                        columnFormat.Rotation = columnFormat.aoni = (byte)(row - atos.fyl - 1 - columnInfo.jsz);
                    }
                    else if (row - atos.fyl - 1 < columnInfo.jsz)
                    {
                        // The cell sits above the entry's own level, so the entry found by
                        // FindSegmentIndex supplies the items. One item is written for each level
                        // from 0 to depth.
                        int depth = row - atos.fyl - 1;
                        int ownerIndex = FindSegmentIndex(columnIndex, depth, LayoutMode.Column);
                        columnInfo = (CellInfo)hiddenRecords[ownerIndex];
                        for (int i = 0; i <= depth; i++)
                        {
                            CellArray item = new CellArray();
                            columnFormat.aong.Add(item);
                            item.juf((ushort)atos.gbd().aqse(i).qmu());
                            item.juf((byte)i);
                            item.juc((byte)2);
                            item.juc(true);
                            item.juc((ushort)1);
                            item.jtn.Add(columnInfo.jtd[i]);
                        }
                        columnFormat.SetPivot(true);
                        // aonk holds the distance from the owning entry, so columnIndex 4 with
                        // ownerIndex 2 gives 2, and aoni is set to 255.
                        columnFormat.HorizontalAlign = columnFormat.aonk = (byte)(columnIndex - ownerIndex);
                        columnFormat.Rotation = columnFormat.aoni = 255;
                    }
                    else
                    {
                        bool hasSubtotal = false;
                        // Items stop at the current depth or at the entry's last level, whichever
                        // comes first. With jtc = 3 and depth = 1, only levels 0 and 1 are
                        // written, so the subtotal case below cannot be reached.
                        int lastIndex = System.Math.Min(row - atos.fyl - 1, columnInfo.jtc - 1);
                        for (int i = 0; i <= lastIndex; i++)
                        {
                            CellArray item = new CellArray();
                            columnFormat.aong.Add(item);
                            item.juf((ushort)atos.gbd().aqse(i).qmu());
                            item.juf((byte)i);
                            item.juc((byte)2);
                            item.juc(true);
                            // Only the entry's last level, and only when jta is not Data, Blank or
                            // Grand, gets the mask from ToBorderMask instead of the count of 1.
                            if (i != columnInfo.jtc - 1 || columnInfo.jta == BorderSide.Data || columnInfo.jta == BorderSide.Blank || columnInfo.jta == BorderSide.Grand)
                            {
                                item.juc((ushort)1);
                            }
                            else
                            {
                                hasSubtotal = true;
                                item.juc(ToBorderMask(columnInfo.jta));
                            }
                            item.jtn.Add(columnInfo.jtd[i]);
                        }
                        // Once a subtotal item has been written, aonk is set to 255 and aoni to
                        // the depth past jsz, as in the Grand case.
                        if (hasSubtotal)
                        {
                            columnFormat.SetPivot(true);
                            columnFormat.HorizontalAlign = columnFormat.aonk = 255;
                            columnFormat.Rotation = columnFormat.aoni = (byte)(row - atos.fyl - 1 - columnInfo.jsz);
                        }
                    }
                    WriteRow(columnRecord);
                    return;
                }
            }
        }

        // This case needs no gbd entries, some gbe entries and atoz other than Row. It marks the
        // cells from atos.fyr onward on row atos.fyq - 1 with flag 8, and aonc holds the column
        // offset.
        if (atos.gbd().aqsf() == 0 && atos.gbe().aqsf() > 0 && atoz != LayoutMode.Row && row == atos.fyq - 1 && column >= atos.fyr)
        {
            DrawingRecord dataHeaderRecord = new DrawingRecord(atos.gab);
            atos.gab.afpn(dataHeaderRecord);
            dataHeaderRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
            ExtendedFormat dataHeaderFormat = new ExtendedFormat();
            dataHeaderRecord.afpk = dataHeaderFormat;
            dataHeaderFormat.SetHidden(false);
            dataHeaderFormat.OrFlags(8);
            dataHeaderFormat.aonc = (byte)(column - atos.fyr);
            WriteRow(dataHeaderRecord);
            return;
        }

        if (atos.gbe().aqsf() > 0)
        {
            if (row == atos.fyq - 1 && column < atos.fyr)
            {
                DrawingRecord rowFieldRecord = new DrawingRecord(atos.gab);
                atos.gab.afpn(rowFieldRecord);
                rowFieldRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
                ExtendedFormat rowFieldFormat = new ExtendedFormat();
                rowFieldRecord.afpk = rowFieldFormat;
                rowFieldFormat.SetHidden(false);
                rowFieldFormat.SetLocked(true);
                rowFieldFormat.SetCategory(5);
                // This is the gbe counterpart of the gbd field row: the offset from atos.fyn
                // serves as aonc and as the aqse index, and flag 1 is ORed in.
                rowFieldFormat.aonc = (byte)(column - atos.fyn);
                rowFieldFormat.OrFlags(1);
                rowFieldFormat.aond = (byte)atos.gbe().aqse(rowFieldFormat.aonc).qmu();
                WriteRow(rowFieldRecord);
                return;
            }
            if (row >= atos.fyq && column < atos.fyr)
            {
                int rowIndex = row - atos.fyq;
                // Unlike the column side, a row past the end of cellRecords returns immediately
                // without writing anything.
                if (rowIndex >= cellRecords.Count)
                {
                    return;
                }
                DrawingRecord rowRecord = new DrawingRecord(atos.gab);
                atos.gab.afpn(rowRecord);
                rowRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
                ExtendedFormat rowFormat = new ExtendedFormat();
                rowRecord.afpk = rowFormat;
                rowFormat.SetHidden(false);
                rowFormat.SetLocked(true);
                CellInfo rowInfo = (CellInfo)cellRecords[rowIndex];
                // leadingCount marks the column offset from atos.fyn below which the cell lies
                // before the entry's own position.
                int leadingCount = CountCellsUpTo(rowInfo.jsz);
                if (rowInfo.jta == BorderSide.Grand)
                {
                    rowFormat.SetMerged(true);
                    rowFormat.SetPivot(true);
                    rowFormat.HorizontalAlign = rowFormat.aonk = (byte)(column - atos.fyn - leadingCount);
                    rowFormat.Rotation = rowFormat.aoni = 255;
                }
                else if (column - atos.fyn < leadingCount)
                {
                    // The owning entry supplies all of its jtc levels, not only those up to this
                    // column. aoni then holds the row distance from the owner.
                    int visibleIndex = FindLastVisibleIndex(column - atos.fyn);
                    int ownerIndex = FindSegmentIndex(rowIndex, visibleIndex, LayoutMode.Row);
                    rowInfo = (CellInfo)cellRecords[ownerIndex];
                    for (int i = 0; i < rowInfo.jtc; i++)
                    {
                        CellArray item = new CellArray();
                        rowFormat.aong.Add(item);
                        item.juf((ushort)atos.gbe().aqse(i).qmu());
                        item.juf((byte)i);
                        item.juc((byte)1);
                        item.juc(true);
                        item.juc((ushort)1);
                        item.jtn.Add(rowInfo.jtd[i]);
                    }
                    rowFormat.SetPivot(true);
                    rowFormat.HorizontalAlign = rowFormat.aonk = 255;
                    rowFormat.Rotation = rowFormat.aoni = (byte)(rowIndex - ownerIndex);
                }
                else
                {
                    // Items stop at this column's offset or at the entry's last level, whichever
                    // comes first. Row-side items use 1 where the column side uses 2.
                    int lastIndex = System.Math.Min(rowInfo.jtc - 1, column - atos.fyn);
                    bool hasSubtotal = false;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        CellArray item = new CellArray();
                        rowFormat.aong.Add(item);
                        item.juf((ushort)atos.gbe().aqse(i).qmu());
                        item.juf((byte)i);
                        item.juc((byte)1);
                        item.juc(true);
                        if (i != rowInfo.jtc - 1 || rowInfo.jta == BorderSide.Data || rowInfo.jta == BorderSide.Blank || rowInfo.jta == BorderSide.Grand)
                        {
                            item.juc((ushort)1);
                        }
                        else
                        {
                            hasSubtotal = true;
                            item.juc(ToBorderMask(rowInfo.jta));
                        }
                        item.jtn.Add(rowInfo.jtd[i]);
                    }
                    // aonk and aoni are also set when the last written level is not the final gbe
                    // entry and that entry's qmv() is true.
                    if (hasSubtotal || (lastIndex < atos.gbe().aqsf() - 1 && atos.gbe().aqse(lastIndex).qmv()))
                    {
                        rowFormat.SetPivot(true);
                        rowFormat.HorizontalAlign = rowFormat.aonk = (byte)(column - atos.fyn - leadingCount);
                        rowFormat.Rotation = rowFormat.aoni = 255;
                    }
                }
                WriteRow(rowRecord);
                return;
            }
        }

        // This case mirrors the branch for the data header on the column side. It needs no gbe
        // entries, some gbd entries and atoz other than Column, and it targets only the single
        // cell at atos.fyq, atos.fyr - 1.
        if (atos.gbe().aqsf() == 0 && atos.gbd().aqsf() > 0 && atoz != LayoutMode.Column && row == atos.fyq && column == atos.fyr - 1)
        {
            DrawingRecord dataFieldRecord = new DrawingRecord(atos.gab);
            atos.gab.afpn(dataFieldRecord);
            dataFieldRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
            ExtendedFormat dataFieldFormat = new ExtendedFormat();
            dataFieldRecord.afpk = dataFieldFormat;
            dataFieldFormat.SetHidden(false);
            dataFieldFormat.SetLocked(true);
            dataFieldFormat.OrFlags(8);
            dataFieldFormat.aonc = 0;
            WriteRow(dataFieldRecord);
            return;
        }

        if (atos.gbe().aqsf() <= 0 && atos.gbd().aqsf() <= 0)
        {
            return;
        }
        // Cells above atos.fyq or left of atos.fyr that no branch claimed are skipped here.
        if (row < atos.fyq || column < atos.fyr)
        {
            return;
        }

        int dataRow = row - atos.fyq;
        int dataColumn = column - atos.fyr;
        DrawingRecord dataRecord = new DrawingRecord(atos.gab);
        atos.gab.afpn(dataRecord);
        dataRecord.afpj = atos.fyc.tjp.lmu().tdk().ageb(style);
        ExtendedFormat dataFormat = new ExtendedFormat();
        dataRecord.afpk = dataFormat;
        // Every other record in this method calls SetHidden(false) and SetLocked(true); the data
        // cell sets the opposite values.
        dataFormat.SetHidden(true);
        dataFormat.SetLocked(false);
        // Row items go into aong first and column items after them, so a data cell can hold both
        // sets. A record is still written when neither index is in range; it simply has no items.
        if (dataRow < cellRecords.Count && atos.gbe().aqsf() > 0)
        {
            CellInfo rowItems = (CellInfo)cellRecords[dataRow];
            if (rowItems.jta == BorderSide.Grand)
            {
                // A Grand row sets only the merged flag and adds no items.
                dataFormat.SetMerged(true);
            }
            else
            {
                for (int i = 0; i < rowItems.jtc; i++)
                {
                    CellArray item = new CellArray();
                    dataFormat.aong.Add(item);
                    item.juf((ushort)atos.gbe().aqse(i).qmu());
                    item.juf((byte)i);
                    item.juc((byte)1);
                    if (i != rowItems.jtc - 1)
                    {
                        item.juc((ushort)1);
                    }
                    else if (rowItems.jta == BorderSide.Data || rowItems.jta == BorderSide.Blank || rowItems.jta == BorderSide.Grand)
                    {
                        // aonl is set only from the row side, when the last level's jta is Data,
                        // Blank or Grand. A column entry in the same state just writes the count
                        // of 1.
                        dataFormat.aonl = true;
                        item.juc((ushort)1);
                    }
                    else
                    {
                        item.juc(ToBorderMask(rowItems.jta));
                    }
                    item.jtn.Add(rowItems.jtd[i]);
                }
            }
        }
        if (dataColumn < hiddenRecords.Count && atos.gbd().aqsf() > 0)
        {
            CellInfo columnItems = (CellInfo)hiddenRecords[dataColumn];
            if (columnItems.jta == BorderSide.Grand)
            {
                // A Grand column sets only the wrapped flag and adds no items.
                dataFormat.SetWrapped(true);
            }
            else
            {
                for (int i = 0; i < columnItems.jtc; i++)
                {
                    CellArray item = new CellArray();
                    dataFormat.aong.Add(item);
                    item.juf((ushort)atos.gbd().aqse(i).qmu());
                    item.juf((byte)i);
                    // Column items write 2 where the row items above write 1, which keeps the two
                    // sets apart within the shared aong list.
                    item.juc((byte)2);
                    if (i != columnItems.jtc - 1 || columnItems.jta == BorderSide.Data || columnItems.jta == BorderSide.Blank || columnItems.jta == BorderSide.Grand)
                    {
                        item.juc((ushort)1);
                    }
                    else
                    {
                        item.juc(ToBorderMask(columnItems.jta));
                    }
                    item.jtn.Add(columnItems.jtd[i]);
                }
            }
        }
        WriteRow(dataRecord);
    }
}
