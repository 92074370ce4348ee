/*
 * Serializes a book's cached data into an in-memory stream of records and then hands that buffer
 * to RecordWriter3.WritePart. WriteRecords fixes the order: the book record, a shared-string table
 * when part names exist, then each group, then each column with its rows and cells, and finally a
 * 588 record. RecordReader.Read stops at that 588 record, so the two sides must keep the same
 * order. Save closes and drops the stream, so each instance serializes once.
 */
using System;
using System.Collections;
using System.IO;

internal class CachedDataWriter {
    private BookData book;

    private MemoryStream stream;

    private RecordWriter3 writer;

    /// <summary>
    /// The stream starts empty and collects every record until Save passes it on.
    /// </summary>
    internal CachedDataWriter(RecordWriter3 A_0, BookData A_1) {
        writer = A_0;
        book = A_1;
        stream = new MemoryStream();
    }

    /// <summary>
    /// Records are fully written before WritePart sees the stream; after the stream is closed and
    /// set to null, a second Save on this instance has no buffer to write into.
    /// </summary>
    internal void Save(string A_0, PartStream A_1) {
        WriteRecords();
        RecordWriter3.WritePart(A_0, stream, A_1);
        stream.Close();
        stream = null;
    }

    private void WriteRecords() {
        BookWriter bookWriter = new BookWriter();
        bookWriter.Load(book);
        bookWriter.Write(stream);
        // The shared-string table is written only when part names exist; an empty names array
        // still produces it.
        if (book.Parts() != null) {
            SstWriter sstWriter = new SstWriter(book);
            sstWriter.Write(stream);
        }
        WriteGroups();
        WriteColumns();
        // The 588 record must come last, because the reader's top-level loop returns on it and
        // reads nothing after.
        new BaseRecord(588).Write(stream);
    }

    /// <summary>
    /// Each group produces a header record, an optional data packet, its contents and a closing 587
    /// record, which ReadGroup treats as the end of that group; the Count check guards the do/while
    /// against an empty list.
    /// </summary>
    private void WriteGroups() {
        ArrayList groups = this.book.Children();
        if (groups.Count > 0) {
            int index = 0;
            do {
                CellGroup group = (CellGroup) groups[index];
                new GroupRecord(group).Write(this.stream);
                // The packet is written only when the group holds data; on reading, payloads of
                // four bytes or fewer leave the group's data unset.
                if (group.Data() != null) {
                    new DataRecordPacket(group).Write(this.stream);
                }
                new GroupWriter(this.book, group).Write(this.stream);
                new BaseRecord(587).Write(this.stream);
                index++;
            } while (index < groups.Count);
        }
    }

    /// <summary>
    /// A first pass checks whether any part name maps to a column and returns without output if
    /// none does. A second pass writes each existing column, using its position in the names array
    /// as the index. With names {"A","B","C"} where only A and C have columns, records for indices
    /// 0 and 2 are written, and ReadColumns rebuilds them at those positions.
    /// </summary>
    private void WriteColumns() {
        string[] names = book.Parts();
        if (names == null || names.Length == 0) {
            return;
        }
        int count = names.Length;
        bool hasColumn = false;
        for (int i = 0; i < count; i++) {
            if (book.GetValueByName(names[i]) != null) {
                hasColumn = true;
                break;
            }
        }
        if (!hasColumn) {
            return;
        }
        for (int index = 0; index < count; index++) {
            ColumnBlock column = book.GetValueByName(names[index]);
            if (column == null) {
                continue;
            }
            // The flag marks only an explicitly empty name; a null or non-empty name leaves it
            // false, and ReadColumns restores "" only when it is set.
            bool isEmptyName = false;
            object name = column.Properties().GetValue(ElementKind.Name);
            if (name != null && ((string) name).Equals("")) {
                isEmptyName = true;
            }
            new ColumnRecord(index, isEmptyName).Write(stream);
            if (column.HasRows()) {
                ArrayList rows = column.Rows;
                int rowCount = rows.Count;
                int rowIndex = 0;
                while (rowIndex < rowCount) {
                    RowSegment row = (RowSegment) rows[rowIndex];
                    // The row record carries the row index; the reader makes that row current and
                    // assigns every following cell record to it.
                    BaseRecord rowRecord = new BaseRecord(366, row.Index());
                    rowRecord.Write(stream);
                    if (row.HasCells()) {
                        ArrayList cells = row.Cells();
                        int cellCount = cells.Count;
                        int cellIndex = 0;
                        while (cellIndex < cellCount) {
                            CellEntry cell = (CellEntry) cells[cellIndex];
                            this.WriteCell(cell);
                            cellIndex++;
                        }
                    }
                    rowIndex++;
                }
            }
            // Every column is closed with 364, even one without rows, because ReadColumns loops
            // until it sees this type.
            new BaseRecord(364).Write(stream);
        }
    }

    /// <summary>
    /// Dispatches on the cell's kind to a matching writer; a kind other than these four writes no
    /// record.
    /// </summary>
    private void WriteCell(CellEntry A_0) {
        switch (A_0.Kind()) {
        case ValueKind4.Blank: {
            BlankCellWriter blankWriter = new BlankCellWriter();
            blankWriter.Load(A_0);
            blankWriter.Write(stream);
            break;
        }
        case ValueKind4.Number: {
            NumberCellWriter numberWriter = new NumberCellWriter();
            numberWriter.Load(A_0);
            numberWriter.Write(stream);
            break;
        }
        case ValueKind4.Text: {
            TextCellWriter textWriter = new TextCellWriter();
            textWriter.Load(A_0);
            textWriter.Write(stream);
            break;
        }
        case ValueKind4.Boolean: {
            BooleanCellWriter booleanWriter = new BooleanCellWriter();
            booleanWriter.Load(A_0);
            booleanWriter.Write(stream);
            break;
        }
        }
    }
}
