/*
 * Builds one conditional-formatting style binary record from a Cell3 rule and a RecordWriter7
 * writer, and puts the result in the inherited fxw buffer. WriteRecord first adds up the record
 * size from the rule kind, the writer and any formula byte arrays, then allocates fxw at that
 * size. It then fills fxw in a fixed order: the header, the formula lengths, the formula data, the
 * flags, the token type and token data, and finally one kind-specific block. Each Get…Size helper
 * must match the bytes its Write… partner advances over, because the buffer is sized before
 * anything is written. Bytes the writers skip stay zero, since the array is newly allocated.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class BiffRecordSerializer : PacketBase
{
    /// <summary>
    /// The rule being serialized. It is set at the start of WriteRecord and read there, by the size
    /// and write helpers, and by AppendLocation when building exception messages, so those helpers
    /// depend on WriteRecord having run first.
    /// </summary>
    private Cell3 cell;

    internal BiffRecordSerializer()
    {
        this.fye(2170);
    }

    /// <summary>
    /// Works in two passes: it fixes the size and chooses a type code, then writes into a
    /// zero-filled buffer of exactly that size, with each helper returning the next write offset.
    /// </summary>
    internal void WriteRecord(RecordWriter7 writer)
    {
        this.cell = writer.Definition;
        int size = 18;
        byte[] first = null;
        byte[] second = null;
        byte type;
        // Type codes: CellValue 1, ColorScale 3, DataBar 4, TopBottom 5, IconSet 6, and 2 for
        // every other kind. Only CellValue gets a second byte array.
        switch (this.cell.xul())
        {
            case RecordKind2.CellValue:
                type = 1;
                // In both branches that read xtv, xua is called first.
                this.cell.xua();
                first = this.cell.xtv();
                second = this.cell.xtz();
                break;
            case RecordKind2.ColorScale:
                type = 3;
                size += this.GetArraySize(this.cell.xty());
                break;
            case RecordKind2.DataBar:
                type = 4;
                size += this.GetBorderSize(this.cell.xuo());
                break;
            case RecordKind2.IconSet:
                type = 6;
                size += this.GetPageCacheSize(this.cell.xun());
                break;
            case RecordKind2.TopBottom:
                type = 5;
                // Matches the 6 bytes that WriteStyleFlags advances over.
                size += 6;
                break;
            default:
                type = 2;
                // A payload supplied by the writer replaces the rule's own xtv bytes. In this
                // branch second always stays null.
                if (writer.Payload == null)
                {
                    this.cell.xua();
                    first = this.cell.xtv();
                }
                else
                {
                    first = writer.Payload;
                }
                break;
        }

        // The first two bytes of each array are not counted or copied. For example, a 7-byte array
        // adds 5 to the size and is copied from index 2. The second array is counted only when the
        // first exists.
        if (first != null)
        {
            size += first.Length - 2;
            if (second != null)
            {
                size += second.Length - 2;
            }
        }

        size += writer.GetSize();
        size += 24;
        this.fya((short)size);
        this.fxw = new byte[size];
        this.fxw[0] = 122;
        this.fxw[1] = 8;
        // The first two bytes of the 12-byte header are set above, and this method leaves the
        // other ten zero.
        int offset = 12;
        this.fxw[offset] = type;
        // The comparison value comes from the rule only for type 1, and every other type encodes
        // DataKind.None.
        DataKind comparison = (type == 1) ? this.cell.xuf() : DataKind.None;
        this.fxw[offset + 1] = RecordWriter3.EncodeKind(comparison);
        offset += 2;

        // These two 2-byte lengths use the same minus-two rule as the sizing step. When an array
        // is absent, its slot stays zero.
        if (first != null)
        {
            Array.Copy(BitConverter.GetBytes((short)(first.Length - 2)), 0, this.fxw, offset, 2);
            if (second != null)
            {
                Array.Copy(BitConverter.GetBytes((short)(second.Length - 2)), 0, this.fxw, offset + 2, 2);
            }
        }

        // Skips the 4 length bytes whether or not they were written, so the layout is fixed.
        offset += 4;
        offset = WriteFormula(writer.Reader, writer.apgl, this.fxw, offset);

        if (first != null)
        {
            Array.Copy(first, 2, this.fxw, offset, first.Length - 2);
            offset += first.Length - 2;
            if (second != null)
            {
                Array.Copy(second, 2, this.fxw, offset, second.Length - 2);
                offset += second.Length - 2;
            }
        }

        // Two zero bytes come before the flag byte. That byte is 2 when xug is true and is
        // otherwise left 0.
        offset += 2;
        if (this.cell.xug())
        {
            this.fxw[offset] = 2;
        }

        offset++;
        Array.Copy(BitConverter.GetBytes((ushort)this.cell.xuh()), 0, this.fxw, offset, 2);
        offset += 2;
        Array.Copy(BitConverter.GetBytes((ushort)GetTokenTypeCode(this.cell)), 0, this.fxw, offset, 2);
        offset += 2;
        offset = WriteTokenData(this.cell, this.fxw, offset);

        // Kind-specific blocks start right after the 17 token-data bytes. Their returned offsets
        // are not used because each block ends the record. Kinds that have no block here, such as
        // CellValue and Expression, end at the token data.
        switch (this.cell.xul())
        {
            case RecordKind2.ColorScale:
                this.WriteArray(this.cell.xty(), this.fxw, offset);
                break;
            case RecordKind2.DataBar:
                this.WriteBorder(this.cell.xuo(), this.fxw, offset);
                break;
            case RecordKind2.IconSet:
                this.WritePageCache(this.cell.xun(), this.fxw, offset);
                break;
            case RecordKind2.TopBottom:
                WriteStyleFlags(this.cell.xup(), this.fxw, offset);
                break;
        }
    }

    /// <summary>
    /// Reserves a 4-byte length prefix at the given offset, then writes the chunk bytes and/or the
    /// token list after it. If at least one byte was written, the prefix gets the int byte count.
    /// For example, a 10-byte chunk with no tokens stores 10 and returns start + 10. If nothing was
    /// written, the prefix stays zero and 2 more zero bytes are skipped.
    /// </summary>
    internal static int WriteFormula(ChunkWriter chunk, ByteList tokens, byte[] buffer, int offset)
    {
        offset += 4;
        int start = offset;
        if (chunk != null)
        {
            Array.Copy(chunk.fyc(), 0, buffer, offset, (int)chunk.fxz());
            offset += chunk.fxz();
        }

        if (tokens != null)
        {
            // The token section begins with 6 bytes, only the third and fourth of which are set
            // (to 0xFF). A ushort token count follows, and then the list written by
            // ListSerializer.klp, whose returned offset is used as the new position.
            buffer[offset + 2] = byte.MaxValue;
            buffer[offset + 3] = byte.MaxValue;
            offset += 6;
            Array.Copy(BitConverter.GetBytes((ushort)tokens.Count), 0, buffer, offset, 2);
            offset += 2;
            offset = ListSerializer.klp(tokens, buffer, offset);
        }

        if (offset <= start)
        {
            offset += 2;
            return offset;
        }

        Array.Copy(BitConverter.GetBytes(offset - start), 0, buffer, start - 4, 4);
        return offset;
    }

    /// <summary>
    /// Maps the rule kind to a numeric code. The four text-match kinds share code 8, and
    /// WriteTokenData tells them apart with bytes 0 to 3. A TimePeriod value not listed here falls
    /// back to 1, the same code as Expression and as any unlisted kind.
    /// </summary>
    internal static int GetTokenTypeCode(Cell3 rule)
    {
        switch (rule.xul())
        {
            case RecordKind2.CellValue:
                return 0;
            case RecordKind2.Expression:
                return 1;
            case RecordKind2.ColorScale:
                return 2;
            case RecordKind2.DataBar:
                return 3;
            case RecordKind2.IconSet:
                return 4;
            case RecordKind2.TopBottom:
                return 5;
            case RecordKind2.UniqueValues:
                return 7;
            case RecordKind2.DuplicateValues:
                return 27;
            case RecordKind2.ContainsText:
            case RecordKind2.NotContainsText:
            case RecordKind2.BeginsWith:
            case RecordKind2.EndsWith:
                return 8;
            case RecordKind2.ContainsBlanks:
                return 9;
            case RecordKind2.NotContainsBlanks:
                return 10;
            case RecordKind2.ContainsErrors:
                return 11;
            case RecordKind2.NotContainsErrors:
                return 12;
            case RecordKind2.TimePeriod:
                switch (rule.xur())
                {
                    case ValueKind6.Today:
                        return 15;
                    case ValueKind6.Yesterday:
                        return 17;
                    case ValueKind6.Tomorrow:
                        return 16;
                    case ValueKind6.Last7Days:
                        return 18;
                    case ValueKind6.ThisMonth:
                        return 24;
                    case ValueKind6.LastMonth:
                        return 19;
                    case ValueKind6.NextMonth:
                        return 20;
                    case ValueKind6.ThisWeek:
                        return 21;
                    case ValueKind6.LastWeek:
                        return 23;
                    case ValueKind6.NextWeek:
                        return 22;
                    default:
                        return 1;
                }
            case RecordKind2.AboveAverage:
                {
                    ComponentRecord average = rule.xue();
                    // mjc and mjb together pick one of four codes. For example, mjc true with mjb
                    // false gives 25, and both false gives 26.
                    if (average.mjc())
                    {
                        return average.mjb() ? 29 : 25;
                    }
                    return average.mjb() ? 30 : 26;
                }
            default:
                return 1;
        }
    }

    /// <summary>
    /// Writes a marker byte of 16, then at most one kind-specific field starting right after it. It
    /// always returns offset + 17, so this block has a fixed length for every kind and unused bytes
    /// stay zero.
    /// </summary>
    internal static int WriteTokenData(Cell3 rule, byte[] buffer, int offset)
    {
        buffer[offset] = 16;
        offset++;
        switch (rule.xul())
        {
            case RecordKind2.TopBottom:
                {
                    CellStyleFlags flags = rule.xup();
                    byte bits = 0;
                    // Bit 1 is set when axzh is false and bit 2 when axzg is true. For example,
                    // axzh false with axzg true gives 3. The short from axzf follows in the next
                    // two bytes.
                    if (!flags.axzh())
                    {
                        bits |= 1;
                    }
                    if (flags.axzg())
                    {
                        bits |= 2;
                    }
                    buffer[offset] = bits;
                    Array.Copy(BitConverter.GetBytes((short)flags.axzf()), 0, buffer, offset + 1, 2);
                    break;
                }
            case RecordKind2.ContainsText:
                buffer[offset] = 0;
                break;
            case RecordKind2.NotContainsText:
                buffer[offset] = 1;
                break;
            case RecordKind2.BeginsWith:
                buffer[offset] = 2;
                break;
            case RecordKind2.EndsWith:
                buffer[offset] = 3;
                break;
            case RecordKind2.TimePeriod:
                {
                    // The period numbers follow a different order from the codes in
                    // GetTokenTypeCode. For example, Tomorrow is type code 16 but period 6. An
                    // unlisted value keeps 0, the same as Today.
                    short period = 0;
                    switch (rule.xur())
                    {
                        case ValueKind6.Today:
                            period = 0;
                            break;
                        case ValueKind6.Yesterday:
                            period = 1;
                            break;
                        case ValueKind6.Tomorrow:
                            period = 6;
                            break;
                        case ValueKind6.Last7Days:
                            period = 2;
                            break;
                        case ValueKind6.ThisMonth:
                            period = 9;
                            break;
                        case ValueKind6.LastMonth:
                            period = 5;
                            break;
                        case ValueKind6.NextMonth:
                            period = 8;
                            break;
                        case ValueKind6.ThisWeek:
                            period = 3;
                            break;
                        case ValueKind6.LastWeek:
                            period = 4;
                            break;
                        case ValueKind6.NextWeek:
                            period = 7;
                            break;
                    }
                    Array.Copy(BitConverter.GetBytes(period), 0, buffer, offset, 2);
                    break;
                }
            case RecordKind2.AboveAverage:
                {
                    ComponentRecord average = rule.xue();
                    Array.Copy(BitConverter.GetBytes((short)average.mjd()), 0, buffer, offset, 2);
                    break;
                }
        }
        return offset + 16;
    }

    /// <summary>
    /// The 22 bytes are the 6 header bytes WriteBorder advances over plus the 16-byte colour
    /// record. The two value sizes are read from rfe and rff, while WriteBorder writes rft() and
    /// rga().
    /// </summary>
    private int GetBorderSize(BorderInfo dataBar)
    {
        int size = 22;
        size += this.GetValueSize(dataBar.rfe);
        size += this.GetValueSize(dataBar.rff);
        return size;
    }

    private int WriteBorder(BorderInfo dataBar, byte[] buffer, int offset)
    {
        // Byte 3 of the block gets flag 2 when rgg is false. Bytes 4 and 5 hold fixed values, and
        // the colour record and two values follow.
        offset += 3;
        if (!dataBar.rgg())
        {
            buffer[offset] |= 2;
        }
        offset++;
        buffer[offset] = 10;
        buffer[offset + 1] = 90;
        offset += 2;
        offset = WritePropertyRecord(dataBar.rgd(), buffer, offset);
        offset = WriteValue(dataBar.rft(), buffer, offset);
        offset = WriteValue(dataBar.rga(), buffer, offset);
        return offset;
    }

    /// <summary>
    /// The 6 header bytes match the 3 skipped bytes plus the three count bytes in WriteArray. Each
    /// 32 covers two 8-byte positions and one 16-byte colour record for that stop. The middle stop
    /// is counted only when axzt is true.
    /// </summary>
    private int GetArraySize(ArrayNode gradient)
    {
        int size = 6;
        size += this.GetValueSize(gradient.axzi) + 32;
        if (gradient.axzt())
        {
            size += this.GetValueSize(gradient.axzj) + 32;
        }
        size += this.GetValueSize(gradient.axzk) + 32;
        return size;
    }

    /// <summary>
    /// Writes the stop count (2 or 3) twice, then a byte of 3, then each value followed by its
    /// position. The first position is left as eight zero bytes, which read as 0.0 as a double. The
    /// middle position is 0.5 and the last is 1.0. The colours follow in the same order, each
    /// preceded by its own position.
    /// </summary>
    private int WriteArray(ArrayNode gradient, byte[] buffer, int offset)
    {
        offset += 3;
        bool hasMiddle = gradient.axzt();
        buffer[offset] = (byte)(hasMiddle ? 3 : 2);
        buffer[offset + 1] = buffer[offset];
        offset += 2;
        buffer[offset] = 3;
        offset++;
        offset = WriteValue(gradient.axzr(), buffer, offset);
        offset += 8;
        if (hasMiddle)
        {
            offset = WriteValue(gradient.axzs(), buffer, offset);
            Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
            offset += 8;
        }
        offset = WriteValue(gradient.axzu(), buffer, offset);
        Array.Copy(BitConverter.GetBytes(1d), 0, buffer, offset, 8);
        offset += 8;
        // These skipped zero bytes are the 0.0 position in front of the first colour.
        offset += 8;
        offset = WritePropertyRecord(gradient.axzl, buffer, offset);
        if (hasMiddle)
        {
            Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
            offset += 8;
            offset = WritePropertyRecord(gradient.axzm, buffer, offset);
        }
        Array.Copy(BitConverter.GetBytes(1d), 0, buffer, offset, 8);
        offset += 8;
        offset = WritePropertyRecord(gradient.axzn, buffer, offset);
        return offset;
    }

    /// <summary>
    /// 6 header bytes plus, for each request, the value size and the 5 trailing bytes that
    /// WritePageCache advances over.
    /// </summary>
    private int GetPageCacheSize(PageCache iconSet)
    {
        int size = 6;
        if (iconSet.Requests().Count > 0)
        {
            foreach (CellValue6 value in iconSet.Requests())
            {
                size += this.GetValueSize(value) + 5;
            }
        }
        return size;
    }

    /// <summary>
    /// Writes the request count as a byte, a code derived from PageSize, and a flag byte (1 when
    /// not enabled, 4 when busy). It then writes exactly angb(PageSize()) values, throwing if there
    /// are fewer requests than that. Each value is followed by 5 bytes, the first of which is 1
    /// when that value is enabled.
    /// </summary>
    private int WritePageCache(PageCache iconSet, byte[] buffer, int offset)
    {
        offset += 3;
        buffer[offset] = (byte)iconSet.Requests().Count;
        offset++;
        buffer[offset] = (byte)RecordCodeLookup.TrendlineKindToCode(iconSet.PageSize());
        offset++;
        if (!iconSet.IsEnabled())
        {
            buffer[offset] |= 1;
        }
        if (iconSet.IsBusy())
        {
            buffer[offset] |= 4;
        }
        offset++;
        int count = ValueFormatter.angb(iconSet.PageSize());
        if (iconSet.Requests().Count < count)
        {
            throw new RecordException(ErrorCode.InvalidValue, this.AppendLocation(null).Append(RecordTableEnumerator.b(string.Empty, 17)).ToString());
        }
        for (int i = 0; i < count; i++)
        {
            CellValue6 value = iconSet.Requests().aufd(i);
            offset = WriteValue(value, buffer, offset);
            if (value.IsEnabled())
            {
                buffer[offset] = 1;
            }
            offset += 5;
        }
        return offset;
    }

    /// <summary>
    /// Writes 4 as the first byte, skips two zero bytes, writes a flag byte using the same bits as
    /// WriteTokenData, then the axzf short, 6 bytes in total.
    /// </summary>
    private static int WriteStyleFlags(CellStyleFlags flags, byte[] buffer, int offset)
    {
        buffer[offset] = 4;
        offset += 3;
        if (!flags.axzh())
        {
            buffer[offset] |= 1;
        }
        if (flags.axzg())
        {
            buffer[offset] |= 2;
        }
        offset++;
        Array.Copy(BitConverter.GetBytes((short)flags.axzf()), 0, buffer, offset, 2);
        offset += 2;
        return offset;
    }

    /// <summary>
    /// Must agree with WriteValue. Highest and Lowest take 3 bytes. A numeric kind takes 11 bytes
    /// (1 mode byte, 2 zero bytes and an 8-byte double) unless it has a prefix and data longer than
    /// 2 bytes, in which case it takes 1 + data length. A prefix with null data throws here before
    /// anything is written. Other modes take 0, and WriteValue writes nothing for them either.
    /// </summary>
    private int GetValueSize(CellValue6 value)
    {
        switch (value.Mode())
        {
            case CellKind.Highest:
            case CellKind.Lowest:
                return 3;
            case CellKind.Formula:
            case CellKind.Number:
            case CellKind.Percent:
            case CellKind.Percentile:
                if (!value.HasPrefix())
                {
                    return 11;
                }
                if (value.Data() == null)
                {
                    throw new RecordException(ErrorCode.InvalidValue, this.AppendLocation(null).Append(RecordTableEnumerator.b(string.Empty, 7)).ToString());
                }
                if (value.Data().Length <= 2)
                {
                    return 11;
                }
                return 1 + value.Data().Length;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Writes a mode byte, then the value body for numeric kinds. For example, Number writes 1
    /// followed by 10 bytes when it has no usable prefixed data.
    /// </summary>
    private static int WriteValue(CellValue6 value, byte[] buffer, int offset)
    {
        switch (value.Mode())
        {
            case CellKind.Formula:
                buffer[offset] = 7;
                offset++;
                offset = WriteValueData(value, buffer, offset);
                break;
            case CellKind.Highest:
                buffer[offset] = 3;
                offset += 3;
                break;
            case CellKind.Lowest:
                buffer[offset] = 2;
                offset += 3;
                break;
            case CellKind.Number:
                buffer[offset] = 1;
                offset++;
                offset = WriteValueData(value, buffer, offset);
                break;
            case CellKind.Percent:
                buffer[offset] = 4;
                offset++;
                offset = WriteValueData(value, buffer, offset);
                break;
            case CellKind.Percentile:
                buffer[offset] = 5;
                offset++;
                offset = WriteValueData(value, buffer, offset);
                break;
        }
        return offset;
    }

    /// <summary>
    /// Prefixed data longer than 2 bytes is copied whole. Otherwise 2 zero bytes come first and
    /// then NumericValue as an 8-byte double, 10 bytes in total.
    /// </summary>
    private static int WriteValueData(CellValue6 value, byte[] buffer, int offset)
    {
        if (value.HasPrefix() && value.Data() != null && value.Data().Length > 2)
        {
            Array.Copy(value.Data(), 0, buffer, offset, value.Data().Length);
            return offset + value.Data().Length;
        }
        offset += 2;
        Array.Copy(BitConverter.GetBytes(value.NumericValue()), 0, buffer, offset, 8);
        offset += 8;
        return offset;
    }

    /// <summary>
    /// Always takes 16 bytes: a kind byte and 3 zero bytes, 4 colour bytes, and an 8-byte
    /// brightness double. None and Auto leave all 16 bytes zero.
    /// </summary>
    internal static int WritePropertyRecord(ThemeColor color, byte[] buffer, int offset)
    {
        switch (color.Kind())
        {
            case AttributeId.None:
            case AttributeId.Auto:
                return offset + 16;
            case AttributeId.Indexed:
                buffer[offset] = 1;
                offset += 4;
                Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
                break;
            case AttributeId.Theme:
                buffer[offset] = 3;
                offset += 4;
                Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
                break;
            default:
                {
                    // Plain colours are stored as separate bytes from high to low. For example,
                    // rgb 0x123456 gives 0x12, 0x34, 0x56, and the fourth byte stays zero.
                    buffer[offset] = 2;
                    offset += 4;
                    int rgb = color.Rgb();
                    buffer[offset] = (byte)((rgb >> 16) & 255);
                    buffer[offset + 1] = (byte)((rgb >> 8) & 255);
                    buffer[offset + 2] = (byte)(rgb & 255);
                    break;
                }
        }
        offset += 4;
        Array.Copy(BitConverter.GetBytes(color.Brightness()), 0, buffer, offset, 8);
        offset += 8;
        return offset;
    }

    /// <summary>
    /// Builds the location text used in this class's exception messages. It casts the first element
    /// of xtd.bbdg to CellRange4, which throws if that element is another type, and appends
    /// separators, the lns() text and two avft results from the range's fields. Passing null makes
    /// it create a new builder.
    /// </summary>
    private System.Text.StringBuilder AppendLocation(System.Text.StringBuilder builder)
    {
        CellRange4 range = (CellRange4)this.cell.xtd.bbdg[0];
        if (builder == null)
        {
            builder = new StringBuilder();
        }
        builder.Append(RecordTableEnumerator.b(string.Empty, 12)).Append(cell.xtd.bbde.apgt.lns()).Append(RecordTableEnumerator.b(string.Empty, 12));
        builder.Append(DateConverter.avft(range.aedv, range.aedx));
        builder.Append(RecordTableEnumerator.b(string.Empty, 12));
        builder.Append(DateConverter.avft(range.aedw, range.aedy));
        builder.Append(RecordTableEnumerator.b(string.Empty, 12));
        return builder;
    }
}
