/*
 * Builds the body of a 0x9E record from a worksheet entry. WriteCell branches on the entry's kind:
 * Text2, Formula3 and Number2 lists of at most two non-complex strings go through WriteCriteria,
 * while other Number2 lists get a BlockNode whose children WriteRecord writes after the base
 * record. WriteCriteria grows the data length for each string operand that is not a known error
 * code, fills operands at offsets 4 and 14 through WriteOperand, then appends those strings from
 * offset 24. Error codes come from a static table built on the first lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellFormulaRecord : PacketBase
{
    /// <summary>
    /// Built on the first TryGetErrorCode call and shared by every instance.
    /// </summary>
    private static Dictionary<string, int> errorCodes;

    /// <summary>
    /// Set only by the non-simple Number2 path of WriteCell; WriteRecord writes its children after
    /// the base record.
    /// </summary>
    BlockNode vre;
    internal CellFormulaRecord()
    {
        base.SetType(0x9E); // Record identifier
        base.SetDataLen(24); // Record data length
    }

    internal override void WriteRecord(ByteSink record)
    {
        base.WriteRecord(record);

        if (vre != null)
            vre.VisitChildren(record);
    }

    internal void WriteCell(WorkSheetRecord worksheet)
    {
        // Cleared so a block left from an earlier call is not written again.
        vre = null;
        switch (worksheet.GetKind())
        {
            case BoundaryKind.Text2:
            case BoundaryKind.Formula3:
                WriteCriteria(new CellRecord2(worksheet));
                return;
            case BoundaryKind.Number2:
                FontRecord values = (FontRecord)worksheet.GetValue();
                if (IsSimpleList(values))
                {
                    WriteCriteria(new CellRecord2(worksheet));
                    return;
                }
                vre = new BlockNode();
                vre.Emit(worksheet);
                break;
        }

        // Other kinds and non-simple Number2 lists get this fixed body; byte 0 keeps only the low
        // byte of the worksheet's data length.
        _data = new byte[GetDataLen()];
        _data[0] = (byte)worksheet.GetDataLen();
        _data[2] = 0x01;
        _data[5] = 0x02;
        _data[0x0C] = 0x28;
        _data[0x0D] = 0x40;
    }

    private static bool IsSimpleList(FontRecord values)
    {
        // An empty list counts as simple, so it goes through the criteria path.
        if (values.Count < 1)
            return true;

        switch (values.Count)
        {
            case 1:
                return !values.IsComplex() && values.GetItem(0) is string;
            case 2:
                return !values.IsComplex() && values.GetItem(0) is string && values.GetItem(1) is string;
            default:
                return false;
        }
    }

    private void WriteCriteria(CellRecord2 record)
    {
        // -1 means the operand is not a known error code, so its text goes in the tail.
        int firstCode = -1;
        int secondCode = -1;
        string first = null;
        string second = null;

        if (!record.IsTop10())
        {
            if (record.FirstOperator != CellKind8.None && record.FirstValue is string)
            {
                first = (string)record.FirstValue;
                // A string that starts with '#' and is in the table is stored as a code and adds
                // no bytes; any other string adds a flag byte plus two bytes per character, so
                // "abc" adds 7.
                if (first.Length <= 0 || first[0] != '#' || !TryGetErrorCode(first, out firstCode))
                    SetDataLen((short)(GetDataLen() + (short)(2 * first.Length + 1)));
            }

            if (record.SecondOperator != CellKind8.None && record.SecondValue is string)
            {
                second = (string)record.SecondValue;
                if (second.Length <= 0 || second[0] != '#' || !TryGetErrorCode(second, out secondCode))
                    SetDataLen((short)(GetDataLen() + (short)(2 * second.Length + 1)));
            }
        }

        // Allocated only after the length adjustments so the string tail fits.
        _data = new byte[GetDataLen()];
        _data[0] = (byte)record.FieldIndex;
        Array.Copy(BitConverter.GetBytes(record.Options), 0, _data, 2, 2);

        // With no first value, a top-10 record keeps just field index and options; otherwise byte
        // 2 is overwritten with 0x04, and only Equal and NotEqual set byte 4.
        if (record.FirstValue == null)
        {
            if (record.IsTop10())
                return;

            _data[2] = 0x04;
            switch (record.FirstOperator)
            {
                case CellKind8.Equal:
                    _data[4] = 0x0C;
                    break;
                case CellKind8.NotEqual:
                    _data[4] = 0x0E;
                    break;
            }
            _data[5] = 0x02;
            return;
        }

        // Each operand spans 10 bytes, so offsets 4 and 14 fill bytes 4 to 23, just before the
        // tail.
        if (record.FirstOperator != CellKind8.None)
            WriteOperand(4, record.FirstOperator, record.FirstValue, firstCode);
        if (record.SecondOperator != CellKind8.None)
            WriteOperand(14, record.SecondOperator, record.SecondValue, secondCode);

        // Strings are appended first then second, each as a 1 byte then UTF-16 characters; a first
        // value "ab" fills 24 to 28 and moves offset to 29.
        int offset = 24;
        if (firstCode == -1 && first != null)
        {
            _data[24] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(first), 0, _data, 25, first.Length * 2);
            offset += 1 + first.Length * 2;
        }

        if (secondCode == -1 && second != null)
        {
            _data[offset] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(second), 0, _data, offset + 1, second.Length * 2);
            offset += 1 + second.Length * 2;
        }
    }

    private static bool TryGetErrorCode(string text, out int code)
    {
        if (errorCodes == null)
        {
            Dictionary<string, int> codes = new Dictionary<string, int>(7);
            codes.Add(RecordTableEnumerator.b("", 6), 7);
            codes.Add(RecordTableEnumerator.b("", 6), 42);
            codes.Add(RecordTableEnumerator.b("", 6), 29);
            codes.Add(RecordTableEnumerator.b("", 6), 0);
            codes.Add(RecordTableEnumerator.b("", 6), 36);
            codes.Add(RecordTableEnumerator.b("", 6), 23);
            codes.Add(RecordTableEnumerator.b("", 6), 15);
            errorCodes = codes;
        }

        if (!errorCodes.TryGetValue(text, out code))
        {
            code = -1;
            return false;
        }
        return true;
    }

    private void WriteOperand(int offset, CellKind8 kind, object value, int errorCode)
    {
        // The comparison code goes at offset+1; kinds not listed leave it 0.
        switch (kind)
        {
            case CellKind8.LessOrEqual:
                _data[offset + 1] = 3;
                break;
            case CellKind8.Less:
                _data[offset + 1] = 1;
                break;
            case CellKind8.Equal:
                _data[offset + 1] = 2;
                break;
            case CellKind8.Greater:
                _data[offset + 1] = 4;
                break;
            case CellKind8.NotEqual:
                _data[offset + 1] = 5;
                break;
            case CellKind8.GreaterOrEqual:
                _data[offset + 1] = 6;
                break;
        }

        // A matched error code overrides the value's own type: type byte 8, code at +2, 1 at +3.
        if (errorCode != -1)
        {
            _data[offset] = 8;
            _data[offset + 2] = (byte)errorCode;
            _data[offset + 3] = 1;
            return;
        }

        // Int32 is widened to double so both numeric cases write the same 8 bytes at +2; unlisted
        // types leave the type byte 0.
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                _data[offset] = 8;
                _data[offset + 2] = (byte)((bool)value ? 1 : 0);
                break;
            case TypeCode.Int32:
                _data[offset] = 4;
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, _data, offset + 2, 8);
                break;
            case TypeCode.Double:
                _data[offset] = 4;
                Array.Copy(BitConverter.GetBytes((double)value), 0, _data, offset + 2, 8);
                break;
            case TypeCode.String:
                _data[offset] = 6;
                // Only the length is stored here, cut to one byte; the characters are written in
                // the tail by WriteCriteria.
                _data[offset + 6] = (byte)((string)value).Length;
                break;
        }
    }
}
