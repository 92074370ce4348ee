/*
 * Builds the byte payloads of two binary records in memory. SheetInfoRecord holds a fixed 20-byte
 * body with a flag byte and a 16-bit count. CellRecord2's Load picks between two layouts. Single
 * and constant entries, and lists that are empty or hold one or two reference-free strings, become
 * an inline body with typed value slots plus appended strings. Other lists get a generic body plus
 * a GroupWriter2 that Write emits ahead of this record. Load has to run before Write, because Load
 * is what fills the body.
 */
using System;
using System.Collections.Generic;
using System.Text;

partial class SheetInfoRecord : PacketBase
{
    /// <summary>
    /// The body is allocated at its full 20 bytes up front, so the setters below only overwrite
    /// fixed positions.
    /// </summary>
    internal SheetInfoRecord()
    {
        this.Id = 0x1014;
        this.length = 20;
        this.data = new byte[20];
    }

    internal void MarkFlagged()
    {
        this.data[16] = 0x01;
    }

    internal void SetSequence(int times)
    {
        // The count is cast to UInt16, so larger values wrap: 70000 is stored as 4464.
        // BitConverter uses the machine's byte order.
        Array.Copy(BitConverter.GetBytes((UInt16)times), 0, this.data, 18, 2);
    }
}

class CellRecord2 : PacketBase
{
    /// <summary>
    /// Filled on the first GetErrorCode call that sees '#'-prefixed text, then shared by every
    /// instance.
    /// </summary>
    private static Dictionary<string, int> errorCodes;

    /// <summary>
    /// Non-null only when Load found a list that needs the group writer.
    /// </summary>
    private GroupWriter2 extension;

    internal CellRecord2()
    {
        this.Id = 0x9E;
        this.length = 24;
    }

    internal override void Write(ByteSink writer)
    {
        // The extension's bytes go before this record's own header and body.
        if (this.extension != null)
        {
            this.extension.Write(writer);
        }
        base.Write(writer);
    }

    internal void Load(CellEntry4 entry)
    {
        // Clearing this first keeps an extension from an earlier Load on the same instance from
        // being written again.
        this.extension = null;

        switch (entry.GetKind())
        {
            case ChartType.Single:
            case ChartType.Constant:
                this.FormData(new CellRecord9(entry));
                return;

            case ChartType.List:
                ColumnBuilder columns = (ColumnBuilder)entry.GetValue();
                int count = columns.Count;
                // Only these lists take the inline path: empty, one string, or two strings, all
                // without references. A three-item list, or a single number, goes to the group
                // writer.
                if (count < 1
                    || (count == 1 && !columns.HasReferences() && columns.GetItem(0) is string)
                    || (count == 2 && !columns.HasReferences() && columns.GetItem(0) is string && columns.GetItem(1) is string))
                {
                    this.FormData(new CellRecord9(entry));
                    return;
                }
                this.extension = new GroupWriter2();
                this.extension.WriteGroup(entry);
                break;
        }

        // Kinds not matched above also reach this point, with no extension, and get the same
        // generic body.
        this.data = new byte[this.GetLength()];
        this.data[0] = (byte)entry.GetId();
        this.data[2] = 0x01;
        this.data[5] = 0x02;
        this.data[12] = 0x28;
        this.data[13] = 0x40;
    }

    void FormData(CellRecord9 record)
    {
        int primaryError = -1;
        int secondaryError = -1;
        string primaryText = null;
        string secondaryText = null;

        // The length grows before the array is allocated, so each appended string has room after
        // the fixed 24 bytes.
        if (!record.IsWrapped())
        {
            if (record.PrimaryKind != CellType.None && record.PrimaryValue is string)
            {
                primaryText = (string)record.PrimaryValue;
                primaryError = GetErrorCode(primaryText);
                if (primaryError == -1)
                {
                    // Each string that is not an error text adds one flag byte plus two UTF-16
                    // bytes per character. For example, "abc" takes the length from 24 to 31.
                    this.length = (short)(this.GetLength() + 2 * primaryText.Length + 1);
                }
            }

            if (record.SecondaryKind != CellType.None && record.SecondaryValue is string)
            {
                secondaryText = (string)record.SecondaryValue;
                secondaryError = GetErrorCode(secondaryText);
                if (secondaryError == -1)
                {
                    this.length = (short)(this.GetLength() + 2 * secondaryText.Length + 1);
                }
            }
        }

        this.data = new byte[this.GetLength()];
        this.data[0] = (byte)record.Id;
        Array.Copy(BitConverter.GetBytes(record.Options), 0, this.data, 2, 2);

        // A wrapped record with no primary value keeps only its id and option bytes.
        if (record.IsWrapped() && record.PrimaryValue == null)
        {
            return;
        }

        if (record.PrimaryValue == null)
        {
            // This overwrites the low option byte just copied. A kind-specific marker goes at byte
            // 4 only for Number and Logical.
            this.data[2] = 0x04;
            switch (record.PrimaryKind)
            {
                case CellType.Number:
                    this.data[4] = 0x0C;
                    break;
                case CellType.Logical:
                    this.data[4] = 0x0E;
                    break;
            }
            this.data[5] = 0x02;
            return;
        }

        if (record.PrimaryKind != CellType.None)
        {
            // The value slots start at bytes 4 and 14. Each has a tag byte, a type byte and up to
            // 8 payload bytes, so the second slot ends exactly at 24.
            this.WriteValue(4, record.PrimaryKind, record.PrimaryValue, primaryError);
        }
        if (record.SecondaryKind != CellType.None)
        {
            this.WriteValue(14, record.SecondaryKind, record.SecondaryValue, secondaryError);
        }

        // Strings are appended primary first, each as a 0x01 byte followed by its little-endian
        // UTF-16 bytes. The second string's offset therefore depends on the first string's length.
        int offset = 24;
        if (primaryError == -1 && primaryText != null)
        {
            this.data[offset] = 0x01;
            Array.Copy(Encoding.Unicode.GetBytes(primaryText), 0, this.data, offset + 1, primaryText.Length * 2);
            offset += 1 + primaryText.Length * 2;
        }
        if (secondaryError == -1 && secondaryText != null)
        {
            this.data[offset] = 0x01;
            Array.Copy(Encoding.Unicode.GetBytes(secondaryText), 0, this.data, offset + 1, secondaryText.Length * 2);
        }
    }

    void WriteValue(int offset, CellType type, object value, int errorCode)
    {
        switch (type)
        {
            case CellType.General:
                this.data[offset + 1] = 0x03;
                break;
            case CellType.Text:
                this.data[offset + 1] = 0x01;
                break;
            case CellType.Number:
                this.data[offset + 1] = 0x02;
                break;
            case CellType.Date:
                this.data[offset + 1] = 0x04;
                break;
            case CellType.Logical:
                this.data[offset + 1] = 0x05;
                break;
            case CellType.Error:
                this.data[offset + 1] = 0x06;
                break;
        }

        // A recognised error text is stored like a boolean slot, with the error code in place of
        // the value and 0x01 after it.
        if (errorCode != -1)
        {
            this.data[offset] = 0x08;
            this.data[offset + 2] = (byte)errorCode;
            this.data[offset + 3] = 0x01;
            return;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                this.data[offset] = 0x08;
                this.data[offset + 2] = (byte)((bool)value ? 1 : 0);
                break;
            case TypeCode.Int32:
                this.data[offset] = 0x04;
                // Int32 values are widened to double, so integer and double inputs produce
                // identical 8-byte slots.
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, this.data, offset + 2, 8);
                break;
            case TypeCode.Double:
                this.data[offset] = 0x04;
                Array.Copy(BitConverter.GetBytes((double)value), 0, this.data, offset + 2, 8);
                break;
            case TypeCode.String:
                this.data[offset] = 0x06;
                // Only the length is stored here, cast to a byte, so lengths over 255 wrap. The
                // characters themselves are appended by FormData.
                this.data[offset + 6] = (byte)((string)value).Length;
                break;
        }
    }

    static int GetErrorCode(string text)
    {
        // Empty text and text without a leading '#' return -1 without touching the table. Text not
        // found in the table also returns -1.
        if (text.Length <= 0 || text[0] != '#')
        {
            return -1;
        }

        if (errorCodes == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 42);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 29);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 36);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 23);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 15);
            errorCodes = table;
        }

        int code;
        if (errorCodes.TryGetValue(text, out code))
        {
            return code;
        }
        return -1;
    }
}
