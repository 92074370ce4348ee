/*
 * Serializes one rule taken from a FormulaPart into the byte array fxh. WriteRecord first adds up
 * the buffer size from fixed parts and the variant-specific GetSize overloads, allocates fxh at
 * that size, then writes a header, the optional formula and value bytes, the block from
 * WriteBinaryBlock, option and token fields, and a variant-specific tail. Each Write helper takes
 * the buffer and a starting offset and returns the offset just past what it wrote, so the calls
 * chain in order, and each GetSize overload has to count exactly the bytes its Write counterpart
 * advances. Positions a helper skips keep the zeros of the freshly allocated fxh.
 */
using System;
using System.Text;

internal class BinaryRecordWriter : RecordBase
{
    /// <summary>
    /// Rule being written. WriteRecord sets it first, and AppendLocation reads it, so the helpers
    /// that throw can only build their messages after WriteRecord has assigned it.
    /// </summary>
    private CellRecord7 cell;

    internal BinaryRecordWriter()
    {
        fxp(2170);
    }

    /// <summary>
    /// The size is built from the same layout the writes follow. The first 18 bytes cover the
    /// 12-byte header region, the type and operation bytes, and the two 2-byte length fields. The
    /// 24 added later cover the fields from the 2 skipped bytes through WriteTokenData. Formula and
    /// value arrays lose their first 2 bytes both in the size and in the copy.
    /// </summary>
    internal void WriteRecord(FormulaPart part)
    {
        cell = part.apft;
        int size = 18;
        byte[] formulaBytes = null;
        byte[] valueBytes = null;
        byte type;
        // Picks the type byte and, for the variants that have a tail, adds that tail's size. Only
        // the CellValue and default branches produce formula bytes, and only CellValue produces
        // value bytes.
        switch (cell.Result())
        {
            case CellKind4.CellValue:
                type = 1;
                // Refreshes the cell's byte form from its text before FormulaBytes and ValueBytes
                // are read, so both reflect the current text.
                cell.SyncBytesFromText();
                formulaBytes = cell.FormulaBytes();
                valueBytes = cell.ValueBytes();
                break;
            case CellKind4.ColorScale:
                type = 3;
                size += this.GetSize(cell.Formatting());
                break;
            case CellKind4.DataBar:
                type = 4;
                size += this.GetSize(cell.Validation());
                break;
            case CellKind4.IconSet:
                type = 6;
                size += this.GetSize(cell.Evaluator());
                break;
            case CellKind4.TopBottom:
                type = 5;
                // The TopBottom tail from WriteReference is a fixed 6 bytes: 3 skipped bytes, one
                // flag byte and a 2-byte count.
                size += 6;
                break;
            default:
                type = 2;
                // A non-null apfy on the part is used as it is, instead of regenerating bytes from
                // the cell's text.
                if (part.apfy == null)
                {
                    cell.SyncBytesFromText();
                    formulaBytes = cell.FormulaBytes();
                }
                else
                {
                    formulaBytes = part.apfy;
                }
                break;
        }

        // The first 2 bytes of each array are not copied, so only Length - 2 is counted. For
        // example, formula bytes of length 10 and value bytes of length 6 add 8 and 4. Value bytes
        // are counted only when formula bytes exist, which matches the writes below.
        if (formulaBytes != null)
        {
            size += formulaBytes.Length - 2;
            if (valueBytes != null)
            {
                size += valueBytes.Length - 2;
            }
        }

        size += part.apgb();
        // Covers the fixed fields written from the 2 skipped bytes after the formula data through
        // WriteTokenData: 2 + 1 + 2 + 2 + 17 = 24.
        size += 24;
        fxl((short)size);
        fxh = new byte[size];
        // Bytes 2 through 11 stay zero, and the type byte goes at offset 12.
        fxh[0] = 122;
        fxh[1] = 8;
        int offset = 12;
        fxh[offset] = type;
        // Only type 1 carries the cell's operation. Every other type writes the code GetTypeCode
        // gives for CellKind2.None.
        CellKind2 operation = type == 1 ? cell.Kind() : CellKind2.None;
        fxh[offset + 1] = FormulaRecord.GetTypeCode(operation);
        offset += 2;

        if (formulaBytes != null)
        {
            // The lengths exclude the 2 leading bytes that the copies below skip. When there are
            // no value bytes, the second length field stays zero.
            Array.Copy(BitConverter.GetBytes((short)(formulaBytes.Length - 2)), 0, fxh, offset, 2);
            if (valueBytes != null)
            {
                Array.Copy(BitConverter.GetBytes((short)(valueBytes.Length - 2)), 0, fxh, offset + 2, 2);
            }
        }

        // Steps past both 2-byte length fields whether or not they were filled.
        offset += 4;
        // WriteBinaryBlock returns the offset after the block, so the formula bytes land directly
        // after it.
        offset = WriteBinaryBlock(part.apfw, part.apfv, fxh, offset);

        if (formulaBytes != null)
        {
            Array.Copy(formulaBytes, 2, fxh, offset, formulaBytes.Length - 2);
            offset += formulaBytes.Length - 2;
            if (valueBytes != null)
            {
                Array.Copy(valueBytes, 2, fxh, offset, valueBytes.Length - 2);
                offset += valueBytes.Length - 2;
            }
        }

        // Two bytes stay zero before the flag byte. That byte is 2 for a calculated cell and stays
        // 0 otherwise.
        offset += 2;
        if (cell.IsCalculated())
        {
            fxh[offset] = 2;
        }
        offset++;
        Array.Copy(BitConverter.GetBytes((ushort)cell.Options()), 0, fxh, offset, 2);
        offset += 2;
        Array.Copy(BitConverter.GetBytes((ushort)GetTokenCode(cell)), 0, fxh, offset, 2);
        offset += 2;
        offset = WriteTokenData(cell, fxh, offset);

        // Writes the tail whose size the first switch added. Other kinds end after the token data.
        switch (cell.Result())
        {
            case CellKind4.ColorScale:
                offset = this.WriteAxis(cell.Formatting(), fxh, offset);
                break;
            case CellKind4.DataBar:
                offset = this.WriteRule(cell.Validation(), fxh, offset);
                break;
            case CellKind4.IconSet:
                offset = this.WriteArguments(cell.Evaluator(), fxh, offset);
                break;
            case CellKind4.TopBottom:
                offset = WriteReference(cell.Style(), fxh, offset);
                break;
        }
    }

    /// <summary>
    /// Reserves a 4-byte length ahead of offset, then writes the block bytes. If items exist, it
    /// writes a 6-byte prefix with 255 in its third and fourth bytes, a 2-byte count and the items.
    /// When anything was written, the length at start - 4 receives the number of bytes after it;
    /// for example, a 10-byte block with no items stores 10 and returns start + 10. When nothing
    /// was written, the length stays as the buffer left it and 2 more bytes are skipped, so an
    /// empty block takes 6 bytes.
    /// </summary>
    internal static int WriteBinaryBlock(BinaryBlock block, CellFormat items, byte[] data, int offset)
    {
        offset += 4;
        int start = offset;
        if (block != null)
        {
            Array.Copy(block.fxn(), 0, data, offset, block.fxk());
            offset += block.fxk();
        }

        if (items != null)
        {
            data[offset + 2] = 255;
            data[offset + 3] = 255;
            offset += 6;
            Array.Copy(BitConverter.GetBytes((ushort)items.Count), 0, data, offset, 2);
            offset += 2;
            offset = ItemListPacket.WriteItems(items, data, offset);
        }

        if (offset <= start)
        {
            offset += 2;
            return offset;
        }

        Array.Copy(BitConverter.GetBytes(offset - start), 0, data, start - 4, 4);
        return offset;
    }

    /// <summary>
    /// Maps the rule's kind to the 16-bit code written after the options. The four text-matching
    /// kinds share 8 and are told apart by the byte WriteTokenData writes. A TimePeriod with an
    /// unlisted format, and any unlisted kind, fall back to 1, the same as Expression.
    /// </summary>
    internal static int GetTokenCode(CellRecord7 record)
    {
        switch (record.Result())
        {
            case CellKind4.CellValue:
                return 0;
            case CellKind4.Expression:
                return 1;
            case CellKind4.ColorScale:
                return 2;
            case CellKind4.DataBar:
                return 3;
            case CellKind4.IconSet:
                return 4;
            case CellKind4.TopBottom:
                return 5;
            case CellKind4.UniqueValues:
                return 7;
            case CellKind4.DuplicateValues:
                return 27;
            case CellKind4.ContainsText:
            case CellKind4.NotContainsText:
            case CellKind4.BeginsWith:
            case CellKind4.EndsWith:
                return 8;
            case CellKind4.ContainsBlanks:
                return 9;
            case CellKind4.NotContainsBlanks:
                return 10;
            case CellKind4.ContainsErrors:
                return 11;
            case CellKind4.NotContainsErrors:
                return 12;
            case CellKind4.TimePeriod:
                switch (record.Format())
                {
                    case CellFormat11.Today:
                        return 15;
                    case CellFormat11.Yesterday:
                        return 17;
                    case CellFormat11.Tomorrow:
                        return 16;
                    case CellFormat11.Last7Days:
                        return 18;
                    case CellFormat11.ThisMonth:
                        return 24;
                    case CellFormat11.LastMonth:
                        return 19;
                    case CellFormat11.NextMonth:
                        return 20;
                    case CellFormat11.ThisWeek:
                        return 21;
                    case CellFormat11.LastWeek:
                        return 23;
                    case CellFormat11.NextWeek:
                        return 22;
                }
                return 1;
            case CellKind4.AboveAverage:
            {
                // Two flags choose the code: mim selects the 29/30 pair over the 25/26 pair, and
                // mil picks the first code of the pair. So mim true with mil false gives 25.
                AnnotationSet annotations = record.Annotations();
                if (annotations.mim())
                {
                    return annotations.mil() ? 29 : 25;
                }
                return annotations.mil() ? 30 : 26;
            }
            default:
                return 1;
        }
    }

    /// <summary>
    /// Writes a marker byte 16 followed by a 16-byte area whose contents depend on the kind. It
    /// always returns 17 bytes past the starting offset, whatever was written, and any bytes it
    /// doesn't set stay zero. TimePeriod uses a different numbering here than GetTokenCode:
    /// Tomorrow gives 16 there and 6 here.
    /// </summary>
    internal static int WriteTokenData(CellRecord7 record, byte[] data, int offset)
    {
        data[offset] = 16;
        offset++;
        switch (record.Result())
        {
            case CellKind4.TopBottom:
            {
                CellReference filter = record.Style();
                byte flags = 0;
                // Bit 1 is set when axyp is false and bit 2 when axyo is true, the same bits
                // WriteReference writes.
                if (!filter.axyp())
                {
                    flags |= 1;
                }
                if (filter.axyo())
                {
                    flags |= 2;
                }
                data[offset] = flags;
                Array.Copy(BitConverter.GetBytes((short)filter.axyn()), 0, data, offset + 1, 2);
                break;
            }
            case CellKind4.ContainsText:
                data[offset] = 0;
                break;
            case CellKind4.NotContainsText:
                data[offset] = 1;
                break;
            case CellKind4.BeginsWith:
                data[offset] = 2;
                break;
            case CellKind4.EndsWith:
                data[offset] = 3;
                break;
            case CellKind4.TimePeriod:
            {
                // An unlisted format keeps period 0, the same as Today.
                short period = 0;
                switch (record.Format())
                {
                    case CellFormat11.Today:
                        period = 0;
                        break;
                    case CellFormat11.Yesterday:
                        period = 1;
                        break;
                    case CellFormat11.Tomorrow:
                        period = 6;
                        break;
                    case CellFormat11.Last7Days:
                        period = 2;
                        break;
                    case CellFormat11.ThisMonth:
                        period = 9;
                        break;
                    case CellFormat11.LastMonth:
                        period = 5;
                        break;
                    case CellFormat11.NextMonth:
                        period = 8;
                        break;
                    case CellFormat11.ThisWeek:
                        period = 3;
                        break;
                    case CellFormat11.LastWeek:
                        period = 4;
                        break;
                    case CellFormat11.NextWeek:
                        period = 7;
                        break;
                }
                Array.Copy(BitConverter.GetBytes(period), 0, data, offset, 2);
                break;
            }
            case CellKind4.AboveAverage:
            {
                AnnotationSet annotations = record.Annotations();
                // Only mio is written here. The mim and mil flags are carried by the token code
                // instead.
                Array.Copy(BitConverter.GetBytes((short)annotations.mio()), 0, data, offset, 2);
                break;
            }
        }
        return offset + 16;
    }

    /// <summary>
    /// Counts the bytes WriteRule writes: 6 of header, 16 for the color from WriteNumberValue, and
    /// the sizes of the two values.
    /// </summary>
    private int GetSize(ConditionalRule rule)
    {
        int size = 22;
        size += this.GetSize(rule.rep);
        size += this.GetSize(rule.req);
        return size;
    }

    /// <summary>
    /// After 3 skipped bytes, a flag byte gets bit 2 when rfq is false. Two fixed bytes, the
    /// 16-byte color and the two values follow.
    /// </summary>
    private int WriteRule(ConditionalRule rule, byte[] data, int offset)
    {
        offset += 3;
        if (!rule.rfq())
        {
            data[offset] |= 2;
        }
        offset++;
        data[offset] = 0x0A;
        data[offset + 1] = 0x5A;
        offset += 2;
        offset = WriteNumberValue(rule.rfn(), data, offset);
        offset = WriteValue(rule.rfe(), data, offset);
        offset = WriteValue(rule.rfl(), data, offset);
        return offset;
    }

    /// <summary>
    /// Each point costs its value size plus 32: 8 bytes of position after the value, 8 of position
    /// before its color, and 16 for the color. The middle point counts only when axzb reports one,
    /// so two points give 6 + both value sizes + 64.
    /// </summary>
    private int GetSize(AxisSettings axis)
    {
        int size = 6;
        size += this.GetSize(axis.axyq) + 32;
        bool hasMiddle = axis.axzb();
        if (hasMiddle)
        {
            size += this.GetSize(axis.axyr) + 32;
        }
        size += this.GetSize(axis.axys) + 32;
        return size;
    }

    /// <summary>
    /// Writes all point values with their positions first, then all colors with their positions.
    /// The first point's position stays zero in both lists, the middle point uses 0.5 and the last
    /// point uses 1.0.
    /// </summary>
    private int WriteAxis(AxisSettings axis, byte[] data, int offset)
    {
        offset += 3;
        bool hasMiddle = axis.axzb();
        // The point count is written twice: 3 with a middle point, 2 without.
        data[offset] = (byte)(hasMiddle ? 3 : 2);
        data[offset + 1] = data[offset];
        offset += 2;
        data[offset] = 3;
        offset++;
        offset = WriteValue(axis.axyz(), data, offset);
        offset += 8;
        if (hasMiddle)
        {
            offset = WriteValue(axis.axza(), data, offset);
            Array.Copy(BitConverter.GetBytes(0.5), 0, data, offset, 8);
            offset += 8;
        }
        offset = WriteValue(axis.axzc(), data, offset);
        Array.Copy(BitConverter.GetBytes(1.0), 0, data, offset, 8);
        offset += 8;
        // Skips the zero 8-byte position in front of the first color.
        offset += 8;
        offset = WriteNumberValue(axis.axyt, data, offset);
        if (hasMiddle)
        {
            Array.Copy(BitConverter.GetBytes(0.5), 0, data, offset, 8);
            offset += 8;
            offset = WriteNumberValue(axis.axyu, data, offset);
        }
        Array.Copy(BitConverter.GetBytes(1.0), 0, data, offset, 8);
        offset += 8;
        offset = WriteNumberValue(axis.axyv, data, offset);
        return offset;
    }

    /// <summary>
    /// Sums every value in the list, each plus 5 bytes for its trailing area, on top of a 6-byte
    /// header. An empty list gives 6.
    /// </summary>
    private int GetSize(ArgumentList list)
    {
        int size = 6;
        if (list.opr().Count > 0)
        {
            foreach (CellValue5 value in list.opr())
            {
                size += this.GetSize(value) + 5;
            }
        }
        return size;
    }

    /// <summary>
    /// Writes a count byte, a byte from yhc, a flag byte, and then the first count values, where
    /// count comes from anfl on the same zalnenor value. Throws when the list holds fewer values
    /// than that count.
    /// </summary>
    private int WriteArguments(ArgumentList list, byte[] data, int offset)
    {
        offset += 3;
        data[offset] = (byte)list.opr().Count;
        offset++;
        data[offset] = (byte)TextHelper.yhc(list.zalnenor());
        offset++;
        // Bit 1 marks opu being false, and bit 4 marks opv being true.
        if (!list.opu())
        {
            data[offset] |= 1;
        }
        if (list.opv())
        {
            data[offset] |= 4;
        }
        offset++;
        int count = ValueFormatter.anfl(list.zalnenor());
        if (list.opr().Count < count)
        {
            // The message starts with the rule's location from AppendLocation, which reads the
            // cell field.
            throw new SpreadsheetException(ErrorCode.InvalidData, this.AppendLocation(null).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)).ToString());
        }
        for (int index = 0; index < count; index++)
        {
            CellValue5 value = list.opr().auem(index);
            offset = WriteValue(value, data, offset);
            // The 5 bytes after each value start with 1 when kez is true and are otherwise left
            // zero.
            if (value.kez())
            {
                data[offset] = 1;
            }
            offset += 5;
        }
        return offset;
    }

    /// <summary>
    /// Writes the 6-byte TopBottom tail: byte 4 first, a flag byte at the fourth position, and the
    /// count from axyn as a short.
    /// </summary>
    private static int WriteReference(CellReference reference, byte[] data, int offset)
    {
        data[offset] = 4;
        offset += 3;
        if (!reference.axyp())
        {
            data[offset] |= 1;
        }
        if (reference.axyo())
        {
            data[offset] |= 2;
        }
        offset++;
        Array.Copy(BitConverter.GetBytes((short)reference.axyn()), 0, data, offset, 2);
        offset += 2;
        return offset;
    }

    /// <summary>
    /// Mirrors WriteValue. Highest and Lowest take a kind byte plus 2. The numeric kinds take 11
    /// (kind byte, 2 skipped, 8 bytes of value) unless kew is set and keq holds more than 2 bytes;
    /// then the size is the kind byte plus all of keq, so a 7-byte keq gives 8. Other kinds write
    /// nothing and count 0.
    /// </summary>
    private int GetSize(CellValue5 value)
    {
        switch (value.kex())
        {
            case ExpressionKind.Highest:
            case ExpressionKind.Lowest:
                return 3;
            case ExpressionKind.Formula:
            case ExpressionKind.Number:
            case ExpressionKind.Percent:
            case ExpressionKind.Percentile:
                if (!value.kew())
                {
                    return 11;
                }
                if (value.keq() == null)
                {
                    // When kew is set, a null keq is rejected here, before anything is written.
                    throw new SpreadsheetException(ErrorCode.InvalidData, this.AppendLocation(null).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)).ToString());
                }
                if (value.keq().Length <= 2)
                {
                    return 11;
                }
                return 1 + value.keq().Length;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Writes a one-byte kind code, followed for the numeric kinds by WriteValueData's output.
    /// Highest and Lowest advance 3 bytes in all, and other kinds write nothing.
    /// </summary>
    private static int WriteValue(CellValue5 value, byte[] data, int offset)
    {
        switch (value.kex())
        {
            case ExpressionKind.Formula:
                data[offset] = 7;
                offset++;
                offset = WriteValueData(value, data, offset);
                break;
            case ExpressionKind.Highest:
                data[offset] = 3;
                offset += 3;
                break;
            case ExpressionKind.Lowest:
                data[offset] = 2;
                offset += 3;
                break;
            case ExpressionKind.Number:
                data[offset] = 1;
                offset++;
                offset = WriteValueData(value, data, offset);
                break;
            case ExpressionKind.Percent:
                data[offset] = 4;
                offset++;
                offset = WriteValueData(value, data, offset);
                break;
            case ExpressionKind.Percentile:
                data[offset] = 5;
                offset++;
                offset = WriteValueData(value, data, offset);
                break;
        }
        return offset;
    }

    /// <summary>
    /// When kew is set and keq is longer than 2 bytes, copies keq whole, with no leading bytes
    /// skipped. Otherwise it skips 2 bytes and writes 8 bytes from kev's BitConverter form.
    /// </summary>
    private static int WriteValueData(CellValue5 value, byte[] data, int offset)
    {
        if (value.kew() && value.keq() != null && value.keq().Length > 2)
        {
            Array.Copy(value.keq(), 0, data, offset, value.keq().Length);
            return offset + value.keq().Length;
        }

        offset += 2;
        Array.Copy(BitConverter.GetBytes(value.kev()), 0, data, offset, 8);
        offset += 8;
        return offset;
    }

    /// <summary>
    /// Always advances 16 bytes: a 4-byte area with the model code in its first byte, a 4-byte
    /// color, and an 8-byte Brightness. None and Automatic leave all 16 bytes untouched and write
    /// no Brightness.
    /// </summary>
    internal static int WriteNumberValue(ColorValue color, byte[] data, int offset)
    {
        switch (color.ColorModel())
        {
            case DeviceMode.None:
            case DeviceMode.Automatic:
                return offset + 16;
            case DeviceMode.Indexed:
                data[offset] = 1;
                offset += 4;
                Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, data, offset, 4);
                break;
            case DeviceMode.Theme:
                data[offset] = 3;
                offset += 4;
                Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, data, offset, 4);
                break;
            case DeviceMode.Rgb:
            default:
                data[offset] = 2;
                offset += 4;
                // Any unlisted model is written as Rgb. Red, green and blue are taken from the
                // 0x00RRGGBB layout in that order, so 0x00336699 gives 0x33, 0x66, 0x99, and the
                // fourth byte stays zero. Indexed and Theme copy the int unchanged.
                int rgb = color.Rgb();
                data[offset] = (byte)((rgb & 0x00FF0000) >> 16);
                data[offset + 1] = (byte)((rgb & 0x0000FF00) >> 8);
                data[offset + 2] = (byte)(rgb & 0x000000FF);
                break;
        }
        offset += 4;
        Array.Copy(BitConverter.GetBytes(color.Brightness()), 0, data, offset, 8);
        offset += 8;
        return offset;
    }

    /// <summary>
    /// Builds the location text for exception messages from the cell's context: the text from
    /// bbcm.apgd.lnd(), then the FirstColumn/FirstRow address and the aedg/aedi address of the
    /// first entry in bbco, each formatted by avfc, with the same separator string between parts.
    /// Creates a builder when null is passed.
    /// </summary>
    private StringBuilder AppendLocation(StringBuilder builder)
    {
        CellRange4 range = (CellRange4)this.cell.Context.bbco[0];
        if (builder == null)
        {
            builder = new StringBuilder();
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)).Append(this.cell.Context.bbcm.apgd.lnd()).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        builder.Append(AddressParser.avfc(range.FirstColumn, range.FirstRow));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        builder.Append(AddressParser.avfc(range.aedg, range.aedi));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        return builder;
    }
}
