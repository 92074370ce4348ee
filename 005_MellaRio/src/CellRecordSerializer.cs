/*
 * Builds the byte payload of a record describing one cell's value settings, then writes it out.
 * Prepare must be called before Serialize: it fills Data and decides whether a NodeGroup is
 * appended after the base record. A cell whose value set is one or two plain strings goes through
 * RecordAdapter. That path fills two ten-byte value slots and appends inline UTF-16 strings after
 * the 24-byte block. A richer multi-value cell instead gets a fixed payload plus a NodeGroup built
 * from the cell.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class CellRecordSerializer
     : PacketBase
{
    /// <summary>
    /// Set only by Prepare for grouped multi-value cells, and cleared at the start of every Prepare
    /// so a group from an earlier cell is not written again.
    /// </summary>
    private NodeGroup _group;

    internal CellRecordSerializer()
    {
        this.RecordType = (short)158;
        // Base payload length; the adapter path grows it by one flag byte plus two bytes per
        // character for each string stored inline.
        this.FixedSize = 24;
    }

    internal override void Serialize(RecordWriter6 stream)
    {
        // The group, when present, is written straight after the base record's bytes.
        base.Serialize(stream);
        if (_group != null)
            _group.Serialize(stream);
    }

    internal void Prepare(Cell4 cell)
    {
        _group = null;
        switch (cell.GetKind())
        {
            case ElementKind5.Single:
            case ElementKind5.Expression:
                // Single and expression cells return here, so the fixed payload below never
                // applies to them.
                Prepare(new RecordAdapter(cell));
                return;
            case ElementKind5.Multiple:
                AttributeBag2 bag = (AttributeBag2)cell.GetValue();
                // Plain means one or two items, not nested, all strings; for example a bag of two
                // strings takes the adapter path, while a bag holding a number builds a group.
                bool plain = (bag.Count == 1 && !bag.IsNested() && bag.GetItem(0) is string)
                    || (bag.Count == 2 && !bag.IsNested() && bag.GetItem(0) is string && bag.GetItem(1) is string);
                if (bag.Count < 1 || plain)
                {
                    Prepare(new RecordAdapter(cell));
                    return;
                }
                _group = new NodeGroup();
                _group.WriteGroup(cell);
                break;
        }

        // Reached for a grouped multi-value cell, and also for any kind the switch does not name,
        // in which case _group stays null.
        this.Data = new byte[(int)this.FixedSize];
        this.Data[0] = (byte)cell.GetOptions();
        this.Data[2] = 1;
        this.Data[5] = 2;
        this.Data[12] = 40;
        this.Data[13] = 64;
    }

    private void Prepare(RecordAdapter adapter)
    {
        int firstCode = -1;
        int secondCode = -1;
        string first = null;
        string second = null;

        if (!adapter.IsBlank())
        {
            // A string value starting with '#' is looked up for a numeric code; when found, it is
            // written as a code in its slot instead of inline text.
            if (adapter.FirstKind != CellStyle4.None && adapter.FirstValue is string)
            {
                first = (string)adapter.FirstValue;
                if (first.Length > 0 && first[0] == '#')
                {
                    // The code table is created lazily on first use and kept in a shared static
                    // field.
                    if (LookupTables2.FirstValueCodes == null)
                        LookupTables2.FirstValueCodes = CreateCodeTable();
                    firstCode = FindCode(LookupTables2.FirstValueCodes, first);
                }
                // Example: "abc" gets no code, so FixedSize grows from 24 to 31: one flag byte and
                // six bytes of UTF-16.
                if (firstCode == -1)
                    this.FixedSize = (short)(this.FixedSize + (short)(2 * first.Length + 1));
            }

            if (adapter.SecondKind != CellStyle4.None && adapter.SecondValue is string)
            {
                second = (string)adapter.SecondValue;
                if (second.Length > 0 && second[0] == '#')
                {
                    if (LookupTables2.SecondValueCodes == null)
                        LookupTables2.SecondValueCodes = CreateCodeTable();
                    secondCode = FindCode(LookupTables2.SecondValueCodes, second);
                }
                if (secondCode == -1)
                    this.FixedSize = (short)(this.FixedSize + (short)(2 * second.Length + 1));
            }
        }

        // The array is sized only after both strings are measured, so the inline text written at
        // offset 24 and later fits exactly.
        this.Data = new byte[(int)this.FixedSize];
        this.Data[0] = (byte)adapter.Options;
        // Only the first two bytes of BitConverter's output are kept.
        Array.Copy(BitConverter.GetBytes(adapter.Index), 0, this.Data, 2, 2);

        // A blank adapter with no first value leaves just the options and index.
        if (adapter.IsBlank() && adapter.FirstValue == null)
            return;

        // With no first value, byte 2 is set to 4 and byte 4 takes a kind-specific tag (12 for
        // text, 14 for error, else 0); the value slots stay empty.
        if (adapter.FirstValue == null)
        {
            this.Data[2] = 4;
            switch (adapter.FirstKind)
            {
                case CellStyle4.Text:
                    this.Data[4] = 12;
                    break;
                case CellStyle4.Error:
                    this.Data[4] = 14;
                    break;
            }
            this.Data[5] = 2;
            return;
        }

        // The first value uses bytes 4 to 13 and the second bytes 14 to 23, both inside the
        // 24-byte block.
        if (adapter.FirstKind != CellStyle4.None)
            WriteValue(4, adapter.FirstKind, adapter.FirstValue, firstCode);
        if (adapter.SecondKind != CellStyle4.None)
            WriteValue(14, adapter.SecondKind, adapter.SecondValue, secondCode);

        int offset = 24;
        if (firstCode == -1 && first != null)
        {
            this.Data[24] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(first), 0, this.Data, 25, first.Length * 2);
            // The second string's flag byte follows the first; with "abc" first, it lands at
            // offset 31.
            offset += 1 + first.Length * 2;
        }
        if (secondCode == -1 && second != null)
        {
            this.Data[offset] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(second), 0, this.Data, offset + 1, second.Length * 2);
        }
    }

    private static Dictionary<string, int> CreateCodeTable()
    {
        Dictionary<string, int> table = new Dictionary<string, int>(7);
        table.Add("", 0);
        table.Add("", 1);
        table.Add("", 2);
        table.Add("", 3);
        table.Add("", 4);
        table.Add("", 5);
        table.Add("", 6);
        return table;
    }

    /// <summary>
    /// Returns -1 when the text is absent, otherwise maps the table index to a fixed code; for
    /// example index 2 gives 29.
    /// </summary>
    private static int FindCode(Dictionary<string, int> table, string text)
    {
        int index;
        if (!table.TryGetValue(text, out index))
            return -1;
        switch (index)
        {
            case 0:
                return 7;
            case 1:
                return 42;
            case 2:
                return 29;
            case 3:
                return 0;
            case 4:
                return 36;
            case 5:
                return 23;
            case 6:
                return 15;
            default:
                return -1;
        }
    }

    private void WriteValue(int offset, CellStyle4 kind, object value, int errorCode)
    {
        switch (kind)
        {
            case CellStyle4.Cell:
                // Byte offset+1 records the declared kind, and byte offset records the stored
                // value type.
                this.Data[offset + 1] = 3;
                break;
            case CellStyle4.Number:
                this.Data[offset + 1] = 1;
                break;
            case CellStyle4.Text:
                this.Data[offset + 1] = 2;
                break;
            case CellStyle4.Logical:
                this.Data[offset + 1] = 4;
                break;
            case CellStyle4.Error:
                this.Data[offset + 1] = 5;
                break;
            case CellStyle4.Array:
                this.Data[offset + 1] = 6;
                break;
        }

        // A known code overrides the value: tag 8, with the code at offset+2 and 1 at offset+3.
        if (errorCode != -1)
        {
            this.Data[offset] = 8;
            this.Data[offset + 2] = (byte)errorCode;
            this.Data[offset + 3] = 1;
            return;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                this.Data[offset] = 8;
                this.Data[offset + 2] = (byte)((bool)value ? 1 : 0);
                break;
            case TypeCode.Int32:
                this.Data[offset] = 4;
                // Integers are widened to double, so both numeric cases write the same eight bytes
                // at offset+2.
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, this.Data, offset + 2, 8);
                break;
            case TypeCode.Double:
                this.Data[offset] = 4;
                Array.Copy(BitConverter.GetBytes((double)value), 0, this.Data, offset + 2, 8);
                break;
            case TypeCode.String:
                this.Data[offset] = 6;
                // Only the length goes in the slot, cast to a byte, which truncates lengths above
                // 255; the characters are written after byte 24 by the caller.
                this.Data[offset + 6] = (byte)((string)value).Length;
                break;
        }
    }
}
