/*
 * Rebuilds a book's cached data from a record stream, mirroring CachedDataWriter. Read dispatches
 * top-level records to handlers for part names, the reference, columns and groups, skips unknown
 * types by their length, and returns at 588. The fields input, data and recordType are shared and
 * overwritten by each read, so every handler uses data right after its own ReadData call. The
 * parts table resolves reference targets to part paths.
 */
using System;
using System.Collections;
using System.IO;

internal partial class RecordReader {
    private BookData book;

    private RecordInput input;

    private RecordSource source;

    private int recordType;

    private int recordLength;

    private byte[] data;

    private Hashtable parts;

    internal RecordReader(RecordSource A_0, BookData A_1) {
        source = A_0;
        book = A_1;
    }

    /// <summary>
    /// The loop has no exit other than a 588 record, and each handler consumes its whole record
    /// including any nested ones.
    /// </summary>
    internal void Read(RecordInput A_0, Hashtable A_1) {
        input = A_0;
        parts = A_1;
        while (true) {
            recordType = input.ReadType();
            int type = recordType;
            switch (type) {
            case 359:
                this.ReadPartNames();
                break;
            case 360:
                this.ReadReference();
                break;
            case 363:
                this.ReadColumns();
                break;
            case 577:
                this.ReadGroup();
                break;
            case 588:
                return;
            // Unknown records are skipped by their length so the stream stays aligned on the next
            // type.
            default:
                recordLength = input.ReadLength();
                input.Skip(recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// The group is named from the string at offset 0 and added to the book before its body is
    /// read. Then 585 supplies data, 586 supplies type and size, and 587 ends the group.
    /// </summary>
    private void ReadGroup() {
        data = source.ReadData(input);
        CellGroup group = new CellGroup(book);
        group.SetName(PrimitiveReader.ReadString(data, 0));
        book.Children().Add(group);
        while (true) {
            recordType = input.ReadType();
            int type = recordType;
            switch (type) {
            case 585:
                data = source.ReadData(input);
                // The payload is copied into a new array so the group does not share the data
                // field, which the next read replaces.
                if (data.Length > 4) {
                    int length = data.Length;
                    group.SetData(new byte[length]);
                    int start = 0;
                    System.Array.Copy(data, start, group.Data(), 0, length);
                }
                break;
            case 586:
                data = source.ReadData(input);
                // The layout is a 16-bit type at offset 0 followed by a 32-bit size at offset 2.
                group.SetType(BitConverter.ToUInt16(data, 0));
                group.SetSize(BitConverter.ToInt32(data, 2));
                break;
            case 587:
                // End records are followed by a single byte, which is skipped rather than read as
                // a length.
                input.Skip(1);
                return;
            default:
                recordLength = input.ReadLength();
                input.Skip(recordLength);
                break;
            }
        }
    }

    /// <summary>
    /// The header holds a 32-bit column index at offset 0 and, in bit 0 of byte 4, the empty-name
    /// flag; EnsureValueAt gets or creates the column. Each 366 record changes the current row,
    /// cell records 367 to 371 fill it, and 364 ends the column.
    /// </summary>
    private void ReadColumns() {
        data = source.ReadData(input);
        int columnIndex = BitConverter.ToInt32(data, 0);
        bool isEmptyName = (data[4] & 1) != 0;
        ColumnBlock column = this.book.EnsureValueAt(columnIndex);
        if (isEmptyName) {
            column.Properties().SetValue(ElementKind.Name, "");
        }
        RowSegment row = null;
        while (true) {
            recordType = input.ReadType();
            int type = recordType;
            switch (type) {
            case 364:
                input.Skip(1);
                return;
            case 366: {
                data = source.ReadData(input);
                int rowIndex = BitConverter.ToInt32(data, 0);
                row = column.EnsureRow(rowIndex);
                break;
            }
            case 367:
                this.ReadBlank(row);
                break;
            case 368:
                this.ReadNumber(row);
                break;
            case 369:
                this.ReadBoolean(row);
                break;
            case 370:
                this.ReadError(row);
                break;
            case 371:
                this.ReadText(row);
                break;
            default:
                recordLength = input.ReadLength();
                input.Skip(recordLength);
                break;
            }
        }
    }

    private void ReadBlank(RowSegment A_0) {
        data = source.ReadData(input);
        int column = BitConverter.ToInt32(data, 0);
        // A blank cell is stored as null in its column slot.
        A_0.SetValue(column, null);
    }

    private void ReadNumber(RowSegment A_0) {
        data = source.ReadData(input);
        int column = BitConverter.ToInt32(data, 0);
        double value = BitConverter.ToDouble(data, 4);
        A_0.SetValue(column, value);
    }

    private void ReadBoolean(RowSegment A_0) {
        data = source.ReadData(input);
        int column = BitConverter.ToInt32(data, 0);
        // Only the byte value 1 reads as true; any other value is false.
        bool value = data[4] == 1;
        A_0.SetValue(column, value);
    }

    private void ReadError(RowSegment A_0) {
        data = source.ReadData(input);
        int column = BitConverter.ToInt32(data, 0);
        byte code = data[4];
        ErrorValue2 value = ToErrorType(code);
        A_0.SetValue(column, value);
    }

    /// <summary>
    /// Codes not listed, such as 5, map to Missing instead of throwing.
    /// </summary>
    internal static ErrorValue2 ToErrorType(byte A_0) {
        switch (A_0) {
        case 0:
            return ErrorValue2.Decimal2;
        case 7:
            return ErrorValue2.Empty2;
        case 15:
            return ErrorValue2.DivideByZero;
        case 23:
            return ErrorValue2.Reference;
        case 29:
            return ErrorValue2.Integer2;
        case 36:
            return ErrorValue2.NotAvailable;
        case 42:
            return ErrorValue2.Logical;
        default:
            return ErrorValue2.Missing;
        }
    }

    private void ReadText(RowSegment A_0) {
        data = source.ReadData(input);
        int column = BitConverter.ToInt32(data, 0);
        string value = PrimitiveReader.ReadString(data, 4);
        A_0.SetValue(column, value);
    }

    /// <summary>
    /// The count must be non-negative and no larger than the bytes left after the 4-byte count:
    /// with 10 bytes of data, a count of 6 passes and 7 throws InvalidDataException.
    /// </summary>
    private void ReadPartNames() {
        data = source.ReadData(input);
        int count = BitConverter.ToInt32(data, 0);
        int offset = 4;
        if (count < 0 || count > data.Length - offset) {
            throw new InvalidDataException();
        }
        string[] names = new string[count];
        int index = 0;
        while (index < count) {
            names[index] = PrimitiveReader.ReadNextString(data, ref offset);
            index++;
        }
        book.Parts(names);
    }

    /// <summary>
    /// Byte 0 selects the reference kind, and the two strings start at offset 2. Kinds 0 and 2
    /// expect target to be a key in parts and replace it with that entry's path. Kind 1 passes the
    /// raw strings, and any other kind leaves the book unchanged.
    /// </summary>
    private void ReadReference() {
        data = source.ReadData(input);
        int offset = 2;
        string target = PrimitiveReader.ReadNextString(data, ref offset);
        string sheet = PrimitiveReader.ReadNextString(data, ref offset);
        switch (data[0]) {
        case 0:
            book.Kind(ValueKind2.File);
            target = ((PartEntry) parts[target]).Path;
            book.FilePath(BookData.EncodePath(target, SeparatorKind.Default));
            break;
        case 1:
            book.Kind(ValueKind2.Direct);
            book.SetReferenceFromRaw(sheet, target);
            break;
        case 2:
            book.Kind(ValueKind2.Linked);
            target = ((PartEntry) parts[target]).Path;
            book.SetReferenceFromRaw(sheet, target);
            break;
        }
    }
}
