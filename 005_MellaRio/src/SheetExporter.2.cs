/*
 * Turns one worksheet cell position into at most one annotation that describes the cell's role in
 * a laid-out grid, and passes it to WriteRow. WriteCells first checks whether the cell lies in the
 * main area or in a margin corner above it. If atqv or atqw is still unset, it builds the shared
 * lookup state. It then tries region tests in a fixed order, and the first match creates an
 * annotation on atpj.FieldList, styles it, fills a CellFormat2 with offsets and per-level
 * CellFormat items, writes it and returns. A cell that matches no region produces nothing.
 */
using System;

internal partial class SheetExporter
{
    internal void WriteCells(int row, int column, CellStyle5 style)
    {
        // inArea gates all output. inCorner is set only by the margin test and sends the cell down
        // the corner branch. When Headers and Footers both report zero, that branch is the only
        // one that can write anything.
        bool inArea = false;
        bool inCorner = false;

        // The main area covers rows StartRow through ColumnLeft and columns EndRow through
        // EndColumn, with both ends inclusive.
        if (row >= atpj.StartRow && row <= atpj.ColumnLeft && column >= atpj.EndRow && column <= atpj.EndColumn)
        {
            inArea = true;
        }

        if (atpj.Margins().aqsv() > 0)
        {
            // The corner sits just above StartRow and has one row per margin level, and the row
            // directly above StartRow is left out. For example, with StartRow 10 and a margin
            // count of 2, the corner covers rows 7 and 8 in columns EndRow and EndRow+1.
            int firstRow = atpj.StartRow - atpj.Margins().aqsv() - 1;
            int lastRow = atpj.StartRow - 2;
            int firstColumn = atpj.EndRow;
            int lastColumn = atpj.EndRow + 1;
            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
            {
                inCorner = true;
                inArea = true;
            }
        }

        if (!inArea)
        {
            return;
        }

        // Every branch below reads atqv or atqw, so this setup must finish before any region test
        // runs. The four builders run in this order whenever either list is null.
        if (atqv == null || atqw == null)
        {
            atpo = BuildIndexMap(-1);
            BuildLookupTables();
            BuildOutlineRoots();
            InitBuffers();
        }

        if (inCorner)
        {
            // The corner is two columns wide. Its first column gets a label annotation that
            // carries a level index and that level's value. Its second column instead gets a
            // single CellFormat item that holds the same level's value.
            if (column == atpj.EndRow)
            {
                Annotation cornerAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(cornerAnnotation);
                cornerAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 cornerFormat = new CellFormat2();
                cornerAnnotation.afqa = cornerFormat;
                // aons is the margin level of this row, computed as row minus (StartRow - 1 -
                // count). With StartRow 10 and count 2, rows 7 and 8 give levels 0 and 1, and aont
                // then reads that level's entry from Margins.
                cornerFormat.aons = (byte)(row - (atpj.StartRow - 1 - atpj.Margins().aqsv()));
                cornerFormat.aooe((byte)4);
                cornerFormat.aood(false);
                cornerFormat.aoof(true);
                cornerFormat.aont = (byte)atpj.Margins().aqsu((int)cornerFormat.aons).qnj();
                cornerFormat.aoog((byte)5);
                WriteRow(cornerAnnotation);
            }
            else
            {
                Annotation marginAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(marginAnnotation);
                marginAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 marginFormat = new CellFormat2();
                marginAnnotation.afqa = marginFormat;
                marginFormat.aood(false);
                marginFormat.aoof(true);
                CellFormat marginItem = new CellFormat();
                marginFormat.aonw.Add(marginItem);
                marginItem.UnpackFlags((ushort)1);
                // This uses the same level arithmetic as the first corner column, so both cells of
                // one corner row refer to the same margin entry.
                marginItem.SetValue((ushort)atpj.Margins().aqsu(row - (atpj.StartRow - 1 - atpj.Margins().aqsv())).qnj());
                WriteRow(marginAnnotation);
            }
            return;
        }

        if (atpj.Headers().aqsv() > 0)
        {
            // The block of label rows stops one row above CaretRow when footers exist, because
            // that row is then used by the footer labels. Without footers, it reaches the row just
            // above CaretRow. For example, CaretRow 8 gives 6 in the first case and 7 in the
            // second.
            int lastLabelRow = atpj.CaretRow - 2;
            if (atpj.Footers().aqsv() == 0)
            {
                lastLabelRow = atpj.CaretRow - 1;
            }

            // This covers the block left of BottomOffset and above the row-label rows.
            if (row >= atpj.StartRow && row <= lastLabelRow && column >= atpj.EndRow && column <= atpj.BottomOffset - 1)
            {
                Annotation areaAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(areaAnnotation);
                areaAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 areaFormat = new CellFormat2();
                areaAnnotation.afqa = areaFormat;
                areaFormat.aood(false);
                areaFormat.aoof(true);
                areaFormat.aoog((byte)4);
                areaFormat.aook(true);
                // Both row fields get the offset from StartRow and both column fields get the
                // offset from EndRow. For StartRow 5, EndRow 2 and cell (6, 3), all four values
                // are 1.
                areaFormat.aonx = areaFormat.aony = (byte)(row - atpj.StartRow);
                areaFormat.aonz = areaFormat.aooa = (byte)(column - atpj.EndRow);
                WriteRow(areaAnnotation);
                return;
            }

            // These are the label cells on row StartRow, one per header level. aons is the level
            // index, and aont is that level's value from Headers.
            if (row == atpj.StartRow && column >= atpj.BottomOffset && column <= atpj.BottomOffset + atpj.Headers().aqsv() - 1)
            {
                Annotation headerAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(headerAnnotation);
                headerAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 headerFormat = new CellFormat2();
                headerAnnotation.afqa = headerFormat;
                headerFormat.aood(false);
                headerFormat.aoof(true);
                headerFormat.aoog((byte)5);
                headerFormat.aons = (byte)(column - atpj.BottomOffset);
                headerFormat.aooe((byte)2);
                headerFormat.aont = (byte)atpj.Headers().aqsu((int)headerFormat.aons).qnj();
                WriteRow(headerAnnotation);
                return;
            }

            // These are the cells on row StartRow to the right of the header levels, up to
            // EndColumn.
            if (row == atpj.StartRow && column >= atpj.BottomOffset + atpj.Headers().aqsv() && column <= atpj.EndColumn)
            {
                Annotation trailingAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(trailingAnnotation);
                trailingAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 trailingFormat = new CellFormat2();
                trailingAnnotation.afqa = trailingFormat;
                trailingFormat.aood(false);
                trailingFormat.aoof(true);
                trailingFormat.aoog((byte)6);
                trailingFormat.aook(true);
                trailingFormat.aonx = trailingFormat.aony = 0;
                // The column fields count from the first cell after the header levels. For
                // example, with BottomOffset 4 and 2 header levels, column 7 gives 1.
                trailingFormat.aonz = trailingFormat.aooa = (byte)(column - atpj.BottomOffset - atpj.Headers().aqsv());
                WriteRow(trailingAnnotation);
                return;
            }

            // This handles the rows between StartRow and CaretRow, with both bounds excluded, in
            // columns from BottomOffset on. A column with no record in atqw skips this block and
            // falls through to the later tests.
            if (row > atpj.StartRow && row < atpj.CaretRow && column >= atpj.BottomOffset)
            {
                int columnIndex = column - atpj.BottomOffset;
                if (columnIndex < atqw.Count)
                {
                    Annotation columnAnnotation = new Annotation(atpj.FieldList);
                    atpj.FieldList.afqd(columnAnnotation);
                    columnAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                    CellFormat2 columnFormat = new CellFormat2();
                    columnAnnotation.afqa = columnFormat;
                    columnFormat.aood(false);
                    columnFormat.aoof(true);
                    columnFormat.aooc(false);
                    Record2 columnRecord = (Record2)atqw[columnIndex];

                    // A Total column skips the per-level items. Its column fields get 255, and its
                    // row fields get the distance from the record's RecordId.
                    if (columnRecord.Kind == CellFlag.Total)
                    {
                        columnFormat.aooe(true);
                        columnFormat.aook(true);
                        columnFormat.aonz = columnFormat.aooa = 255;
                        // For example, with StartRow 3, row 6 and RecordId 1, the row fields
                        // become 6 - 3 - 1 - 1 = 1.
                        columnFormat.aonx = columnFormat.aony = (byte)(row - atpj.StartRow - 1 - columnRecord.RecordId);
                        WriteRow(columnAnnotation);
                        return;
                    }

                    // The depth of this row inside the header rows is row - StartRow - 1. When
                    // that depth is smaller than the record's RecordId, the cell takes its items
                    // from an earlier record. For example, with StartRow 3, row 5 and RecordId 2,
                    // the depth is 1 and this path runs.
                    if (row - atpj.StartRow - 1 < columnRecord.RecordId)
                    {
                        int depth = row - atpj.StartRow - 1;
                        // FindPreviousIndex looks up the record that supplies levels 0 to depth
                        // for this cell. Its Payload must hold at least depth + 1 entries, because
                        // one entry is read for each level.
                        int previousIndex = FindPreviousIndex(columnIndex, depth, LayoutMode.Columns);
                        columnRecord = (Record2)atqw[previousIndex];
                        for (int level = 0; level <= depth; level++)
                        {
                            CellFormat item = new CellFormat();
                            columnFormat.aonw.Add(item);
                            item.SetValue((ushort)atpj.Headers().aqsu(level).qnj());
                            item.SetFormat((byte)level);
                            item.SetHorizontalAlign((byte)2);
                            item.SetStyled(true);
                            item.UnpackFlags((ushort)1);
                            item.Extras.Add(columnRecord.Payload[level]);
                        }
                        columnFormat.aook(true);
                        // The column fields hold how far back that record lies from this column,
                        // and the row fields get 255.
                        columnFormat.aonz = columnFormat.aooa = (byte)(columnIndex - previousIndex);
                        columnFormat.aonx = columnFormat.aony = 255;
                    }
                    else
                    {
                        bool flagged = false;
                        // Levels stop at this row's depth or at the record's last level (Offset -
                        // 1), whichever is smaller. A row deeper than the record adds no further
                        // items.
                        int lastLevel = Math.Min(row - atpj.StartRow - 1, columnRecord.Offset - 1);
                        for (int level = 0; level <= lastLevel; level++)
                        {
                            CellFormat item = new CellFormat();
                            columnFormat.aonw.Add(item);
                            item.SetValue((ushort)atpj.Headers().aqsu(level).qnj());
                            item.SetFormat((byte)level);
                            item.SetHorizontalAlign((byte)2);
                            item.SetStyled(true);
                            // Only the record's final level can carry the mask from ToBitMask.
                            // Earlier levels, and final levels whose kind is None, Blank or Total,
                            // get flags 1.
                            if (level != columnRecord.Offset - 1)
                            {
                                item.UnpackFlags((ushort)1);
                            }
                            else if (columnRecord.Kind == CellFlag.None || columnRecord.Kind == CellFlag.Blank || columnRecord.Kind == CellFlag.Total)
                            {
                                item.UnpackFlags((ushort)1);
                            }
                            else
                            {
                                flagged = true;
                                item.UnpackFlags(ToBitMask(columnRecord.Kind));
                            }
                            item.Extras.Add(columnRecord.Payload[level]);
                        }
                        // The span fields are set only when a kind-specific mask was used.
                        // Otherwise the annotation is written with just its items.
                        if (flagged)
                        {
                            columnFormat.aook(true);
                            columnFormat.aonz = columnFormat.aooa = 255;
                            columnFormat.aonx = columnFormat.aony = (byte)(row - atpj.StartRow - 1 - columnRecord.RecordId);
                        }
                    }
                    WriteRow(columnAnnotation);
                    return;
                }
            }
        }

        // With only footers present and atpq not Rows, the row just above CaretRow, from
        // BottomOffset on, gets a blank-style label. Unlike the other label annotations, this one
        // never calls aoof(true).
        if (atpj.Headers().aqsv() == 0 && atpj.Footers().aqsv() > 0 && atpq != LayoutMode.Rows && row == atpj.CaretRow - 1 && column >= atpj.BottomOffset)
        {
            Annotation blankAnnotation = new Annotation(atpj.FieldList);
            atpj.FieldList.afqd(blankAnnotation);
            blankAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
            CellFormat2 blankFormat = new CellFormat2();
            blankAnnotation.afqa = blankFormat;
            blankFormat.aood(false);
            blankFormat.aooe((byte)8);
            blankFormat.aons = (byte)(column - atpj.BottomOffset);
            WriteRow(blankAnnotation);
            return;
        }

        if (atpj.Footers().aqsv() > 0)
        {
            // On the row above CaretRow, cells left of BottomOffset are the footer labels. aons
            // counts from EndRow and selects that footer level for aont.
            if (row == atpj.CaretRow - 1 && column < atpj.BottomOffset)
            {
                Annotation footerAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(footerAnnotation);
                footerAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 footerFormat = new CellFormat2();
                footerAnnotation.afqa = footerFormat;
                footerFormat.aood(false);
                footerFormat.aoof(true);
                footerFormat.aoog((byte)5);
                footerFormat.aons = (byte)(column - atpj.EndRow);
                footerFormat.aooe((byte)1);
                footerFormat.aont = (byte)atpj.Footers().aqsu((int)footerFormat.aons).qnj();
                WriteRow(footerAnnotation);
                return;
            }

            if (row >= atpj.CaretRow && column < atpj.BottomOffset)
            {
                int rowIndex = row - atpj.CaretRow;
                // A row past the last record in atqv writes nothing. The data branch further down
                // still writes an annotation for such rows.
                if (rowIndex >= atqv.Count)
                {
                    return;
                }

                Annotation rowAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(rowAnnotation);
                rowAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 rowFormat = new CellFormat2();
                rowAnnotation.afqa = rowFormat;
                rowFormat.aood(false);
                rowFormat.aoof(true);
                Record2 rowRecord = (Record2)atqv[rowIndex];
                // span is the number of leading label columns, which CountSpan derives from the
                // record's RecordId. Cells with column - EndRow below span take their items from
                // an earlier record.
                int span = CountSpan(rowRecord.RecordId);

                if (rowRecord.Kind == CellFlag.Total)
                {
                    rowFormat.aoog(true);
                    rowFormat.aook(true);
                    // For example, with EndRow 1, span 2 and column 5, a Total row gets column
                    // fields of 2 and row fields of 255.
                    rowFormat.aonz = rowFormat.aooa = (byte)(column - atpj.EndRow - span);
                    rowFormat.aonx = rowFormat.aony = 255;
                    WriteRow(rowAnnotation);
                    return;
                }

                if (column - atpj.EndRow < span)
                {
                    // columnOffset is the label column inside the span. CountFilledColumns
                    // converts it into the level count used to find the earlier record that
                    // supplies this cell's levels.
                    int columnOffset = column - atpj.EndRow;
                    int filledColumns = CountFilledColumns(columnOffset);
                    int previousIndex = FindPreviousIndex(rowIndex, filledColumns, LayoutMode.Rows);
                    rowRecord = (Record2)atqv[previousIndex];
                    for (int level = 0; level < rowRecord.Offset; level++)
                    {
                        CellFormat item = new CellFormat();
                        rowFormat.aonw.Add(item);
                        item.SetValue((ushort)atpj.Footers().aqsu(level).qnj());
                        item.SetFormat((byte)level);
                        item.SetHorizontalAlign((byte)1);
                        item.SetStyled(true);
                        item.UnpackFlags((ushort)1);
                        item.Extras.Add(rowRecord.Payload[level]);
                    }
                    rowFormat.aook(true);
                    rowFormat.aonz = rowFormat.aooa = 255;
                    // Here the roles are swapped compared with the header case. The row fields
                    // hold the distance back to the earlier record, and the column fields get 255.
                    rowFormat.aonx = rowFormat.aony = (byte)(rowIndex - previousIndex);
                }
                else
                {
                    // Levels stop at this column's offset from EndRow or at the record's last
                    // level, whichever is smaller.
                    int lastLevel = Math.Min(rowRecord.Offset - 1, column - atpj.EndRow);
                    bool flagged = false;
                    for (int level = 0; level <= lastLevel; level++)
                    {
                        CellFormat item = new CellFormat();
                        rowFormat.aonw.Add(item);
                        item.SetValue((ushort)atpj.Footers().aqsu(level).qnj());
                        item.SetFormat((byte)level);
                        item.SetHorizontalAlign((byte)1);
                        item.SetStyled(true);
                        if (level != rowRecord.Offset - 1)
                        {
                            item.UnpackFlags((ushort)1);
                        }
                        else if (rowRecord.Kind == CellFlag.None || rowRecord.Kind == CellFlag.Blank || rowRecord.Kind == CellFlag.Total)
                        {
                            item.UnpackFlags((ushort)1);
                        }
                        else
                        {
                            flagged = true;
                            item.UnpackFlags(ToBitMask(rowRecord.Kind));
                        }
                        item.Extras.Add(rowRecord.Payload[level]);
                    }
                    // Besides a kind-specific mask, the span fields are also set when the last
                    // level written is not the final footer level and that level's entry reports
                    // qnk.
                    if (flagged || (lastLevel < atpj.Footers().aqsv() - 1 && atpj.Footers().aqsu(lastLevel).qnk()))
                    {
                        rowFormat.aook(true);
                        rowFormat.aonz = rowFormat.aooa = (byte)(column - atpj.EndRow - span);
                        rowFormat.aonx = rowFormat.aony = 255;
                    }
                }
                WriteRow(rowAnnotation);
                return;
            }
        }

        // With only headers present and atpq not Columns, the single cell on CaretRow just left of
        // BottomOffset gets a blank-style label whose aons is 0.
        if (atpj.Footers().aqsv() == 0 && atpj.Headers().aqsv() > 0 && atpq != LayoutMode.Columns && row == atpj.CaretRow && column == atpj.BottomOffset - 1)
        {
            Annotation labelAnnotation = new Annotation(atpj.FieldList);
            atpj.FieldList.afqd(labelAnnotation);
            labelAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
            CellFormat2 labelFormat = new CellFormat2();
            labelAnnotation.afqa = labelFormat;
            labelFormat.aood(false);
            labelFormat.aoof(true);
            labelFormat.aooe((byte)8);
            labelFormat.aons = 0;
            WriteRow(labelAnnotation);
            return;
        }

        // This is the data body: rows from CaretRow on and columns from BottomOffset on. Each data
        // cell collects the row record's items followed by the column record's items.
        if (atpj.Footers().aqsv() > 0 || atpj.Headers().aqsv() > 0)
        {
            if (row >= atpj.CaretRow && column >= atpj.BottomOffset)
            {
                int rowIndex = row - atpj.CaretRow;
                int columnIndex = column - atpj.BottomOffset;
                Annotation dataAnnotation = new Annotation(atpj.FieldList);
                atpj.FieldList.afqd(dataAnnotation);
                dataAnnotation.afpz = atpj.Context.tke.lnj().tdz().ager(style);
                CellFormat2 dataFormat = new CellFormat2();
                dataAnnotation.afqa = dataFormat;
                // These two flags are set the opposite way from every label annotation above. This
                // is what tells a data cell apart from a label cell.
                dataFormat.aood(true);
                dataFormat.aoof(false);

                // Row items use horizontal align 1, like the footer labels. A Total row record
                // adds no items and only sets aoog.
                if (rowIndex < atqv.Count && atpj.Footers().aqsv() > 0)
                {
                    Record2 rowRecord = (Record2)atqv[rowIndex];
                    if (rowRecord.Kind == CellFlag.Total)
                    {
                        dataFormat.aoog(true);
                    }
                    else
                    {
                        for (int level = 0; level < rowRecord.Offset; level++)
                        {
                            CellFormat item = new CellFormat();
                            dataFormat.aonw.Add(item);
                            item.SetValue((ushort)atpj.Footers().aqsu(level).qnj());
                            item.SetFormat((byte)level);
                            item.SetHorizontalAlign((byte)1);
                            if (level != rowRecord.Offset - 1)
                            {
                                item.UnpackFlags((ushort)1);
                            }
                            else if (rowRecord.Kind == CellFlag.None || rowRecord.Kind == CellFlag.Blank || rowRecord.Kind == CellFlag.Total)
                            {
                                // aoob marks a row whose final level took plain flags and no mask.
                                dataFormat.aoob = true;
                                item.UnpackFlags((ushort)1);
                            }
                            else
                            {
                                item.UnpackFlags(ToBitMask(rowRecord.Kind));
                            }
                            item.Extras.Add(rowRecord.Payload[level]);
                        }
                    }
                }

                // Column items use align 2, like the header labels, and are appended after any row
                // items in the same aonw list. A Total column record sets aooe instead of adding
                // items.
                if (columnIndex < atqw.Count && atpj.Headers().aqsv() > 0)
                {
                    Record2 columnRecord = (Record2)atqw[columnIndex];
                    if (columnRecord.Kind == CellFlag.Total)
                    {
                        dataFormat.aooe(true);
                    }
                    else
                    {
                        for (int level = 0; level < columnRecord.Offset; level++)
                        {
                            CellFormat item = new CellFormat();
                            dataFormat.aonw.Add(item);
                            item.SetValue((ushort)atpj.Headers().aqsu(level).qnj());
                            item.SetFormat((byte)level);
                            item.SetHorizontalAlign((byte)2);
                            if (level != columnRecord.Offset - 1)
                            {
                                item.UnpackFlags((ushort)1);
                            }
                            else if (columnRecord.Kind == CellFlag.None || columnRecord.Kind == CellFlag.Blank || columnRecord.Kind == CellFlag.Total)
                            {
                                item.UnpackFlags((ushort)1);
                            }
                            else
                            {
                                item.UnpackFlags(ToBitMask(columnRecord.Kind));
                            }
                            item.Extras.Add(columnRecord.Payload[level]);
                        }
                    }
                }

                // The annotation is written even when neither record list covers this cell. In
                // that case only the data flags are set.
                WriteRow(dataAnnotation);
            }
        }
    }
}
