/*
 * Writes a sheet's rows and cells into a RecordWriter6 as a series of 32-row blocks. Serialize
 * pulls rows and cells from an ICellSource. Row records go to a row buffer and cell records go to
 * a cell buffer, with adjacent compact numbers or blanks grouped into one record by two
 * WriteDBCellRecord overloads. At each block boundary, the remaining overload copies the row
 * buffer and then the cell buffer to the output and appends a PageIndex record of offsets. Rows
 * above 65535 and columns above 255 are not written, and afterwards the public fields summarize
 * the rows and columns that were written.
 */
using System;
using System.IO;
using System.Collections;

internal class RowBlockWriter
{
    #region Fields

    private WorkbookContext m_worksheet;
    private Worksheet2 m_book;
    /// <summary>
    /// The constructor sets this to false, so FlushTo goes to Serialize. The temp file and memory
    /// buffer below are read only when it is true.
    /// </summary>
    private readonly bool m_serializeUsingArray;
    private System.IO.MemoryStream m_tempSheetStorage;
    private string m_sheetTempFileName;

    /// <summary>
    /// After Serialize, this holds the first row index that produced cells. m_dbCellCount is one
    /// past the last such row, lastRowIndex is the smallest first column of any row, and
    /// maxBlockIndex is the largest one-past-last column. All four are 0 when no row produced
    /// cells.
    /// </summary>
    internal int pendingRowOffset;
    internal int m_dbCellCount;
    internal int lastRowIndex;
    internal int maxBlockIndex;
    internal readonly int initialIndex;
    /// <summary>
    /// Holds the offset of each block's PageIndex record, measured from the output position where
    /// Serialize began. There is one entry per 32-row block, empty blocks included.
    /// </summary>
    internal IndexList rowPointers = new IndexList();
    #endregion

    #region .ctor

    internal RowBlockWriter(Worksheet2 book,int index)
    {
        m_book = book;
        m_worksheet = book.Workbook.Sheets.GetList().GetSheet(index);
        m_serializeUsingArray = false;
        initialIndex = -1;
        if (!m_serializeUsingArray)
        {
            CellBlockCollection rows = m_worksheet.GetCellTable().GetRowBlocks();
            if (rows.Count > 0)
            {
                int lastRow = -1;
                int lastIndex = rows.Count - 1;
                CellInfo4 lastRowRecord;

                // Scans backward for the last row block whose RowIndex is at most 65535, because
                // rows beyond that are never written.
                while (lastIndex > -1)
                {
                    lastRowRecord = rows.GetBlock(lastIndex);
                    if (lastRowRecord.RowIndex <= 65535)
                    {
                        lastRow = lastRowRecord.RowIndex;
                        break;
                    }
                    lastIndex--;
                }

                if (lastRow > -1)
                {
                    // Counts the 32-row blocks from the first block's row to that last row. For
                    // example, rows 5 to 70 give 70/32 - 5/32 + 1 = 3 zero entries; Serialize
                    // clears and refills the list.
                    int blockCount = lastRow / 32 - rows.GetBlock(0).RowIndex / 32 + 1;
                    for (int i = 0; i < blockCount; i++)
                    {
                        rowPointers.Add(0);
                    }
                }
            }
        }
    }
    #endregion

    #region Serialization
    /// <summary>
    /// When m_serializeUsingArray is true, this copies stored sheet bytes from the temp file,
    /// deleting it afterwards, or from the memory buffer. Otherwise it serializes the sheet now
    /// through a WorkbookCellSource.
    /// </summary>
    internal void FlushTo(RecordWriter6 records)
    {
        if (m_serializeUsingArray)
        {
            if (m_sheetTempFileName != null)
            {
                System.IO.Stream stream = System.IO.File.OpenRead(m_sheetTempFileName);
                DataUtilities.CopyStream(stream, records.GetStream());
                stream.Close();
                System.IO.File.Delete(m_sheetTempFileName);
            }
            else if (m_tempSheetStorage != null)
            {
                m_tempSheetStorage.Seek(0, System.IO.SeekOrigin.Begin);
                m_tempSheetStorage.WriteTo(records.GetStream());
            }
        }
        else
        {
            Serialize(records, new WorkbookCellSource(m_worksheet));
        }
    }

    private void Serialize(RecordWriter6 records, ICellSource values)
    {
        // Makes this sheet the workbook's active sheet and resets the summary fields, so a
        // repeated call starts from zero.
        m_book.Workbook.SetActiveSheet(m_worksheet);
        rowPointers.Clear();
        m_dbCellCount = 0;
        maxBlockIndex = 0;

        CellInfo4 row = values.NextRow();
        // An empty source writes nothing, not even a PageIndex record, and leaves the summary
        // fields at 0.
        if (row == null)
        {
            pendingRowOffset = 0;
            lastRowIndex = 0;
            return;
        }

        // Both buffers are emptied at each block flush, so the output receives all of a block's
        // row records ahead of its cell records.
        System.IO.MemoryStream cellStream = new System.IO.MemoryStream(128000);
        RecordWriter6 cellRecords = new RecordWriter6(cellStream);
        System.IO.MemoryStream rowStream = new System.IO.MemoryStream(640);
        RecordWriter6 rowRecords = new RecordWriter6(rowStream);
        // Offsets stored in rowPointers are relative to this starting position.
        int startPosition = (int)records.GetPosition();
        pendingRowOffset = -1;
        lastRowIndex = -1;
        int rowIndex = row.GetRowIndex();
        // This is the last row of the 32-row block holding the first row; for example, row 70
        // gives 70 - 6 + 31 = 95.
        int lastRowInBlock = rowIndex - rowIndex % 32 + 31;
        int column = -1;
        int firstColumn = 0;
        int nextColumn = 0;
        // These three lists hold the current row's pending run. currentRowCells has one format per
        // column and serves either a run of compact numbers, paired with numbers and types, or a
        // run of blanks, in which case numbers is empty.
        System.Collections.ArrayList numbers = new System.Collections.ArrayList();
        IndexList currentRowCells = new IndexList();
        System.Collections.ArrayList types = new System.Collections.ArrayList();
        // Holds the current block's index entries: its absolute output start, the first row
        // record's size (turned into an offset at flush), then cell-buffer positions for each row
        // with cells.
        System.Collections.ArrayList dbCellPointers = new System.Collections.ArrayList();

        while (row != null)
        {
            m_worksheet.GetParentBook().CheckProgress();
            bool rowHasFormat = row.HasCustomFormat();
            int rowFormat = row.GetFormatIndex();
            // Row formats of 4095 or more become 15. A rowFormat of 15 also makes gap-filling
            // blanks take the column's format instead.
            if (rowFormat >= 4095)
                rowFormat = 15;
            rowIndex = row.GetRowIndex();

            // Flushes every block boundary passed, empty blocks included. For example, a jump from
            // row 10 to row 100 flushes at 31, 63 and 95, and the last two flushes write PageIndex
            // records with no entries.
            while (rowIndex > lastRowInBlock && rowIndex <= 65535)
            {
                WriteDBCellRecord(dbCellPointers, cellStream, rowStream, records, startPosition);
                lastRowInBlock += 32;
            }
            // A row above 65535 stops reading rows. The final block is still flushed after the
            // loop.
            if (rowIndex > 65535)
                break;

            firstColumn = 0;
            nextColumn = 0;
            CellValue8 cell = values.NextCell();
            if (cell != null)
            {
                firstColumn = cell.Column();
                // A negative lastRowIndex means it is not yet set; otherwise it keeps the smallest
                // first column seen.
                if (firstColumn < lastRowIndex || lastRowIndex < 0)
                    lastRowIndex = firstColumn;
            }

            while (cell != null)
            {
                m_worksheet.GetParentBook().CheckProgress();
                column = cell.Column();
                // A column above 255 ends this row's cell loop, so that cell and any after it in
                // the row are not written.
                if (column > 255)
                    break;

                // Compact-number runs must be contiguous, because the flush overloads derive the
                // first column as nextColumn minus the run length. A column gap therefore flushes
                // the pending run.
                if (column > nextColumn && numbers.Count > 0)
                {
                    WriteDBCellRecord(cellRecords, numbers, currentRowCells, types, rowIndex, nextColumn);
                }

                double number;
                CellValueType type = cell.ConvertToNumber(out number);
                // A pending compact-number run ends at the first cell that is not itself a compact
                // number.
                if (numbers.Count > 0)
                {
                    if (type != CellValueType.Rk)
                        WriteDBCellRecord(cellRecords, numbers, currentRowCells, types, rowIndex, nextColumn);
                }
                else if (currentRowCells.GetCount() > 0)
                {
                    // A blank within 3 columns of the pending blank run joins it, and the skipped
                    // columns are filled with formats so the run stays contiguous. For example,
                    // with nextColumn 4, a blank at column 5 adds column 4 first, while a blank at
                    // column 8 (gap 4) flushes the run.
                    if (type == CellValueType.Blank)
                    {
                        if (column - nextColumn > 3) // write the pending blanks before a big gap
                        {
                            WriteDBCellRecord(cellRecords, currentRowCells, rowIndex, nextColumn);
                        }
                        else
                        {
                            for (int blankColumn = nextColumn; blankColumn < column; blankColumn++)
                            {
                                if (rowFormat == 15)
                                    currentRowCells.Add(m_book.Workbook.GetColumnFormatIndex(blankColumn));
                                else
                                    currentRowCells.Add(rowFormat);
                            }
                        }
                    }
                    else
                    {
                        // Any cell that is not blank ends a pending blank run.
                        WriteDBCellRecord(cellRecords, currentRowCells, rowIndex, nextColumn);
                    }
                }

                int format = cell.CompareResult;
                // A value of -1 means the cell has no format of its own. It takes the column's
                // format, or the row format when the row has a custom one.
                if (format == -1)
                {
                    if (!rowHasFormat)
                        format = m_book.Workbook.GetColumnFormatIndex(column);
                    else
                        format = rowFormat;
                }
                if (format >= 4095)
                    format = 15;

                switch (type)
                {
                    #region BOOL / ERROR
                    case CellValueType.Boolean:
                    case CellValueType.Error:
                        cellRecords.Write((short)517);
                        cellRecords.Write((short)8);
                        cellRecords.Write((ushort)rowIndex);
                        cellRecords.Write((short)column);
                        cellRecords.Write((short)format);
                        // Both cases write the value as one byte. The trailing byte is 1 for an
                        // error and 0 for a boolean.
                        if (type != CellValueType.Boolean)
                        {
                            cellRecords.Write((byte)number);
                            cellRecords.Write((byte)1);
                        }
                        else
                        {
                            cellRecords.Write((byte)number);
                            cellRecords.Write((byte)0);
                        }
                        break;
                    #endregion BOOL / ERROR

                    #region RK
                    case CellValueType.Rk:
                        // Compact numbers are only buffered here; a WriteDBCellRecord overload
                        // writes them later as a group.
                        numbers.Add(number);
                        currentRowCells.Add(format);
                        types.Add(type);
                        break;
                    #endregion RK

                    #region NUMBER
                    case CellValueType.Number:
                        cellRecords.Write((short)515);
                        cellRecords.Write((short)14);
                        cellRecords.Write((ushort)rowIndex);
                        cellRecords.Write((short)column);
                        cellRecords.Write((short)format);
                        cellRecords.Write(BitConverter.GetBytes(number));
                        break;
                    #endregion NUMBER

                    #region FORMULA
                    case CellValueType.Formula:
                        CellBinding binding = (CellBinding)cell.DataSource;
                        // A formula cell without a formula writes nothing, although nextColumn
                        // still moves past it.
                        if (binding.Formula != null)
                        {
                            object cachedValue = binding.Value;
                            CellRecord4 formulaRecord = new CellRecord4(binding.Formula);
                            formulaRecord.WriteCellEntry((ushort)rowIndex, (byte)column, (ushort)format, cachedValue, cell.IsVisible(),
                                m_worksheet.GetParentBook().GetSettings().Version, m_worksheet.GetParentBook().GetSettings().IsStrictMode());
                            formulaRecord.Serialize(cellRecords);

                            // The formula record is followed by a string-data record
                            // (LabelCellRecord when unformatted, ValueRecord otherwise) or by an
                            // array record. A SharedStringRecord for the cached text may then
                            // follow.
                            if (binding.GetStringData() != null)
                            {
                                if (!binding.GetStringData().HasFormatting())
                                {
                                    LabelCellRecord labelRecord = new LabelCellRecord();
                                    labelRecord.SetText(binding.GetStringData());
                                    labelRecord.Serialize(cellRecords);
                                }
                                else
                                {
                                    ValueRecord valueRecord = new ValueRecord();
                                    valueRecord.SetText(binding.GetStringData());
                                    valueRecord.Serialize(cellRecords);
                                }
                            }
                            else if (binding.GetArrayData() != null)
                            {
                                ScreenStatePacket arrayRecord = new ScreenStatePacket(binding.GetArrayData());
                                arrayRecord.Serialize(cellRecords);
                            }

                            if (cachedValue != null)
                            {
                                string text = null;
                                if (cachedValue is string)
                                {
                                    text = (string)cachedValue;
                                    // A cached string that matches a known record name is not
                                    // written as text.
                                    if (RecordCodeLookup.IsKnownRecordName(text))
                                        text = null;
                                }
                                else if (cachedValue is BinaryRecord3)
                                {
                                    text = ((BinaryRecord3)cachedValue).Text;
                                }

                                if (text != null)
                                {
                                    SharedStringRecord stringRecord = new SharedStringRecord(text);
                                    stringRecord.Serialize(cellRecords);
                                }
                            }
                        }
                        break;
                    #endregion FORMULA

                    #region STRING
                    case CellValueType.SharedString:
                        cellRecords.Write((short)253);
                        cellRecords.Write((short)10);
                        cellRecords.Write((ushort)rowIndex);
                        cellRecords.Write((short)column);
                        cellRecords.Write((short)format);
                        // A negative string index is written as 0.
                        int stringIndex = (int)number;
                        if (stringIndex < 0)
                            stringIndex = 0;
                        cellRecords.Write(stringIndex);
                        break;
                    #endregion STRING

                    #region BLANK
                    case CellValueType.Blank:
                        // A blank cell only adds its format to the pending run.
                        currentRowCells.Add(format);
                        break;
                    #endregion BLANK
                }

                // nextColumn is one past the last cell handled. The run flushes use it to find
                // their first column.
                nextColumn = column + 1;
                cell = values.NextCell();
            }

            // Flushes any run still pending at the end of the row.
            if (numbers.Count > 0)
                WriteDBCellRecord(cellRecords, numbers, currentRowCells, types, rowIndex, nextColumn);
            else if (currentRowCells.GetCount() > 0)
                WriteDBCellRecord(cellRecords, currentRowCells, rowIndex, nextColumn);

            CellIndexBuilder rowRecord = new CellIndexBuilder();
            // When the row format was clamped, the row carries the clamped value while its record
            // is built, and rowFormat keeps the original, which is restored afterwards. For
            // example, 5000 is written as 15 and then put back as 5000.
            if (rowFormat != row.GetFormatIndex())
            {
                int originalFormat = row.GetFormatIndex();
                row.SetFormatIndex(rowFormat);
                rowFormat = originalFormat;
            }
            rowRecord.Initialize(row, firstColumn, nextColumn);
            // The first row of a block records the block's output start, the size of this row
            // record, and 0 as the first cell offset.
            if (dbCellPointers.Count < 1)
            {
                dbCellPointers.Add((uint)records.GetPosition());
                long rowStart = rowStream.Position;
                rowRecord.Serialize(rowRecords);
                dbCellPointers.Add((uint)(rowStream.Position - rowStart));
                dbCellPointers.Add(0u);
            }
            else
            {
                rowRecord.Serialize(rowRecords);
            }
            if (rowFormat != row.GetFormatIndex())
                row.SetFormatIndex(rowFormat);

            // Only rows that handled at least one cell update the summary fields. They also add
            // the cell buffer's end position, which becomes the next such row's cell offset.
            if (nextColumn > 0)
            {
                if (nextColumn > maxBlockIndex)
                    maxBlockIndex = nextColumn;
                if (pendingRowOffset < 0)
                    pendingRowOffset = rowIndex;
                m_dbCellCount = rowIndex;
                dbCellPointers.Add((uint)cellStream.Position);
            }

            row = values.NextRow();
        }

        // Flushes the last block. m_dbCellCount then becomes one past the last row with cells.
        WriteDBCellRecord(dbCellPointers, cellStream, rowStream, records, startPosition);
        if (pendingRowOffset >= 0)
        {
            m_dbCellCount++;
        }
        else
        {
            pendingRowOffset = 0;
            lastRowIndex = 0;
        }
    }

    /// <summary>
    /// Flushes a block. Entry 1 changes from the first row record's size to the row buffer length
    /// minus that size. The trailing cell position is dropped, or all cell positions when the cell
    /// buffer is empty. The row buffer and then the cell buffer are written out and emptied, the
    /// PageIndex offset from recordsCount is added to rowPointers, and the entries are serialized.
    /// With no entries, only the offset and an empty PageIndex are written.
    /// </summary>
    private void WriteDBCellRecord(System.Collections.ArrayList dbCellTimes, System.IO.MemoryStream dbCellTimes_Stream, System.IO.MemoryStream dbCellTimes_SteramTemp, RecordWriter6 records, int recordsCount)
    {
        if (dbCellTimes.Count > 0)
        {
            System.IO.Stream stream;

            dbCellTimes[1] = (uint)(dbCellTimes_SteramTemp.Position - (uint)dbCellTimes[1]);
            if (dbCellTimes_Stream.Length >= 1)
            {
                dbCellTimes.RemoveAt(dbCellTimes.Count - 1);
            }
            else
            {
                dbCellTimes.RemoveRange(2, dbCellTimes.Count - 2);
            }

            stream = records.GetStream();

            dbCellTimes_SteramTemp.WriteTo(stream);
            dbCellTimes_SteramTemp.SetLength(0);
            dbCellTimes_Stream.WriteTo(stream);
            dbCellTimes_Stream.SetLength(0);
        }
        rowPointers.Add((int)records.GetPosition() - recordsCount);

        PageIndex dbcell = new PageIndex();
        dbcell.SetPages(dbCellTimes);
        dbcell.Serialize(records);

        dbCellTimes.Clear();
    }

    /// <summary>
    /// Writes a pending compact-number run for the row. recordCount arrives as one past the last
    /// column and becomes the first column; for example, columns 3 to 5 with nextColumn 6 give 6 -
    /// 3 = 3. Several values go into one record with code 189, length 6 + 6 per value, ending with
    /// the last column (5 here). A lone value becomes a code 515 record holding a full 8-byte
    /// double.
    /// </summary>
    private void WriteDBCellRecord(RecordWriter6 records, System.Collections.ArrayList dbCellTimes, IndexList cellOffsets, System.Collections.ArrayList cellRefs, 
        int row, int recordCount)
    {
        int cellCount = dbCellTimes.Count;
        recordCount -= cellCount;
        if (cellCount != 1)
        {
            records.Write((short)189);
            records.Write((short)(6 + 6 * cellCount));
            records.Write((ushort)row);
            records.Write((short)recordCount);
            for (int i = 0; i < cellCount; i++)
            {
                records.Write((short)cellOffsets.Get(i));
                records.Write(PointListRecord.EncodeCompactDouble((double)dbCellTimes[i]));
                recordCount++;
            }
            records.Write((short)(recordCount - 1));
        }
        else
        {
            records.Write((short)515);
            records.Write((short)14);
            records.Write((ushort)row);
            records.Write((short)recordCount);
            records.Write((short)cellOffsets.Get(0));
            records.Write(BitConverter.GetBytes((double)dbCellTimes[0]));
        }

        // cleaning
        dbCellTimes.Clear();
        cellOffsets.Clear();
        cellRefs.Clear();
    }

    /// <summary>
    /// Blank runs follow the same scheme. Code 190 has length 6 + 2 per cell, lists each format and
    /// ends with the last column; for example, blanks at columns 2 to 5 give length 14, first 2 and
    /// last 5. A single blank uses code 513 with length 6.
    /// </summary>
    private void WriteDBCellRecord(RecordWriter6 records, IndexList cellOffsets, int row, int recordCount)
    {
        int cellCount = cellOffsets.GetCount();
        recordCount -= cellCount;
        if (cellCount != 1)
        {
            records.Write((short)190);
            records.Write((short)(6 + 2 * cellCount));
            records.Write((ushort)row);
            records.Write((short)recordCount);
            for (int i = 0; i < cellCount; i++)
            {
                records.Write((short)cellOffsets.Get(i));
                recordCount++;
            }
            records.Write((short)(recordCount - 1));
        }
        else
        {
            records.Write((short)513);
            records.Write((short)6);
            records.Write((ushort)row);
            records.Write((short)recordCount);
            records.Write((short)cellOffsets.Get(0));
        }

        // cleaning
        cellOffsets.Clear();
    }

    #endregion
}
