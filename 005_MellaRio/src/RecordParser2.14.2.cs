/*
 * Decodes binary payloads into workbook formats and cell contexts. ParseContainer walks a list of
 * entries tagged with kind and size, decoding colors, widths and gradients. ReadSheetRecord walks
 * id/size-tagged properties from the shared payload into a new format, using ReadOptionValue for
 * colors and ReadBlock for borders, and appends that format to the workbook's list.
 * ReadRecordPayload reads a range header and then a counted run of follow-up records from the
 * stream, whose format indexes point back into that list. Header fields are read from the payload
 * before ReadPayload loads the next record's payload.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class RecordParser2
{
    /// <summary>
    /// Reads up to count entries, moving the caller's offset past each consumed entry so the caller
    /// resumes after the last one; the loop also stops at the end of data. Each entry has its kind
    /// in the first byte, a 16-bit size at +2 and its value from +4.
    /// </summary>
    private EntryCollection ParseContainer(byte[] data, ref int offset, int count)
    {
        EntryCollection entries = new EntryCollection();

        for (int index = 0; index < count && offset < data.Length; index++)
        {
            AttributeKind kind = (AttributeKind)data[offset];
            PropertyEntry entry = new PropertyEntry();
            entry.Kind = kind;
            // Size is added to offset to reach the next entry, so it covers the whole entry
            // including its four header bytes.
            int size = BitConverter.ToUInt16(data, offset + 2);

            switch (kind)
            {
                case AttributeKind.ForeColor:
                case AttributeKind.BackColor:
                    // These two kinds store plain red, green and blue bytes at +4..+6, and no
                    // alpha byte is read.
                    entry.Value = Color.FromArgb((int)data[offset + 4], (int)data[offset + 5], (int)data[offset + 6]);
                    break;
                case AttributeKind.LineColor:
                case AttributeKind.FillColor:
                case AttributeKind.ShadowColor:
                case AttributeKind.GlowColor:
                case AttributeKind.HighlightColor:
                case AttributeKind.MarkerColor:
                case AttributeKind.MarkerFillColor:
                case AttributeKind.TextColor:
                    // The remaining color kinds are decoded by DecodeValue from the same +4 start.
                    entry.Value = this.DecodeValue(data, offset + 4);
                    break;
                case AttributeKind.Style:
                    entry.Value = (int)data[offset + 4];
                    break;
                case AttributeKind.Width:
                    entry.Value = BitConverter.ToInt16(data, offset + 4);
                    break;
                // A gradient starts with a byte that chooses its layout, followed by a shared stop
                // list; position walks through it separately from offset, which still advances by
                // size afterwards.
                case AttributeKind.Gradient:
                    {
                        int position = offset + 4;
                        GradientElement gradient = new GradientElement(null, null);
                        entry.Value = gradient;

                        // Non-zero selects a rectangle fill: twelve bytes are skipped, then four
                        // doubles at 8-byte steps are scaled by 100000, so 0.25 becomes 25000.
                        if (data[position] != 0)
                        {
                            position += 4;
                            gradient.content = new Offset2();
                            gradient.GetOffset().Kind = FillKind4.Rectangle;
                            position += 8;
                            gradient.GetOffset().Left = (int)(BitConverter.ToDouble(data, position) * 100000d);
                            gradient.GetOffset().Bottom = (int)(BitConverter.ToDouble(data, position + 8) * 100000d);
                            gradient.GetOffset().Top = (int)(BitConverter.ToDouble(data, position + 16) * 100000d);
                            gradient.GetOffset().Right = (int)(BitConverter.ToDouble(data, position + 24) * 100000d);
                            position += 32;
                        }
                        else
                        {
                            // Zero selects a rotation: the angle double is scaled by 6000, so 45.0
                            // becomes 270000, and the four doubles after it go to the secondary
                            // offset with the same 100000 scale.
                            gradient.content = new Rotation2();
                            position += 4;
                            gradient.GetRotation().Angle = (int)(BitConverter.ToDouble(data, position) * 6000d);
                            position += 8;
                            gradient.GetOrCreateSecondaryOffset().Left = (int)(BitConverter.ToDouble(data, position) * 100000d);
                            gradient.GetOrCreateSecondaryOffset().Bottom = (int)(BitConverter.ToDouble(data, position + 8) * 100000d);
                            gradient.GetOrCreateSecondaryOffset().Top = (int)(BitConverter.ToDouble(data, position + 16) * 100000d);
                            gradient.GetOrCreateSecondaryOffset().Right = (int)(BitConverter.ToDouble(data, position + 24) * 100000d);
                            position += 32;
                        }

                        // Each stop takes 22 bytes: a color-type byte and its value at +2 in a
                        // 6-byte block, then an 8-byte position and an 8-byte tint.
                        int stopCount = BitConverter.ToInt32(data, position);
                        position += 4;

                        for (int stop = 0; stop < stopCount; stop++)
                        {
                            GradientStop gradientStop = new GradientStop(gradient.Stops);
                            // The color starts uninitialized, so a stop whose type byte is not 1,
                            // 2 or 3 has no color but still gets its position and tint.
                            gradientStop.Color.SetInitialized(false);
                            gradient.Stops.Add(gradientStop);

                            switch (data[position])
                            {
                                case 1:
                                    gradientStop.Color.SetColor(ColorChannel.Indexed, BitConverter.ToInt32(data, position + 2));
                                    break;
                                case 2:
                                    {
                                        // Packs three bytes high byte first, so 0x12, 0x34, 0x56
                                        // give 0x123456.
                                        int rgb = (data[position + 2] << 16) + (data[position + 3] << 8) + data[position + 4];
                                        gradientStop.Color.SetColor(ColorChannel.Rgb, rgb);
                                        break;
                                    }
                                case 3:
                                    gradientStop.Color.SetColor(ColorChannel.Theme, BitConverter.ToInt32(data, position + 2));
                                    break;
                            }

                            position += 6;
                            // The position double is scaled by 100, so 0.4 is stored as 40.
                            gradientStop.SetPosition(BitConverter.ToDouble(data, position) * 100d);
                            position += 8;
                            gradientStop.Color.SetTint(BitConverter.ToDouble(data, position));
                            position += 8;
                        }
                        break;
                    }
                case AttributeKind.Reserved1:
                case AttributeKind.Reserved2:
                case AttributeKind.Reserved3:
                // Unknown and reserved kinds are skipped by their size and add no entry; continue
                // bypasses the add below, but index still counts them against count.
                default:
                    offset += size;
                    continue;
            }

            offset += size;
            entries.Add(entry);
        }

        return entries;
    }

    /// <summary>
    /// Reads an eight-byte color block into the line and advances offset past it before the binding
    /// byte is read; the extended flag is discarded.
    /// </summary>
    internal void ReadBlock(BorderLine line, byte[] data, int offset)
    {
        bool extended = false;
        line.colors = this.ReadOptionValue(data, offset, out extended);
        offset += 8;
        line.Binding = TypeMapper.ToBinding(payload[offset]);
    }

    /// <summary>
    /// Decodes an eight-byte color block: the first byte's upper seven bits give the color type,
    /// the byte at +1 an index, the signed 16-bit value at +2 the tint, and bytes +4..+6 an RGB
    /// value. extended reports whether the type was 4.
    /// </summary>
    internal ColorRecord ReadOptionValue(byte[] data, int offset, out bool extended)
    {
        extended = false;
        ColorRecord color = new ColorRecord(false);
        // The tint is normalized by 32767, so 16384 gives about 0.5 and -32767 gives -1.
        color.SetTint(BitConverter.ToInt16(data, offset + 2) / 32767d);
        // The low bit is masked off and the rest is shifted down, so a first byte of 0x05 gives
        // type 2, the RGB case.
        int kind = (data[offset] & 254) >> 1;

        switch (kind)
        {
            case 0:
                color.SetAutomatic(true);
                break;
            case 1:
                // Index and theme values of 64 or more are not stored, and the color falls back to
                // automatic.
                if (data[offset + 1] < 64)
                {
                    color.SetColor(ColorChannel.Indexed, (int)data[offset + 1]);
                }
                else
                {
                    color.SetAutomatic(true);
                }
                break;
            case 2:
                offset += 4;
                // The RGB bytes are packed high byte first, so 0xFF, 0x80, 0x00 give 0xFF8000.
                color.SetColor(ColorChannel.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
                break;
            case 3:
                if (data[offset + 1] < 64)
                {
                    color.SetColor(ColorChannel.Theme, (int)data[offset + 1]);
                }
                else
                {
                    color.SetAutomatic(true);
                }
                break;
            case 4:
                // Type 4 only raises the flag; the color keeps its default state with the tint
                // already set.
                extended = true;
                break;
            default:
                color.SetAutomatic(true);
                break;
        }

        return color;
    }

    /// <summary>
    /// Loads the next payload, then walks a counted list of properties starting at offset 18. Each
    /// property has a 16-bit id, a 16-bit size that covers the whole property, and its value at +4,
    /// and each one sets a part of a new format that is then appended to the workbook's format
    /// list.
    /// </summary>
    private void ReadSheetRecord(RecordStream2 stream)
    {
        this.ReadPayload(stream);
        SheetBuilder builder = new SheetBuilder(workbook);
        bool diagonalUp = false;
        bool diagonalDown = false;
        builder.IsAuto = (payload[12] & 2) != 0;

        int offset = 16;
        // The count is read as a signed 16-bit value; zero or a negative count leaves the format
        // with only the flag from byte 12.
        int count = BitConverter.ToInt16(payload, offset);
        offset += 2;
        // Receives the extended flag from the ReadOptionValue calls, and nothing reads it
        // afterwards.
        bool extended = false;

        for (int index = 0; index < count; index++)
        {
            int id = BitConverter.ToInt16(payload, offset);
            int size = BitConverter.ToInt16(payload, offset + 2);

            switch (id)
            {
                case 0:
                    builder.Format.SetPattern(TypeMapper.ToPattern(payload[offset + 4]));
                    break;
                case 1:
                    builder.Format.BackColor = this.ReadOptionValue(payload, offset + 4, out extended);
                    builder.Format.SetFlag(RecordFlag.BackColor);
                    break;
                case 2:
                    builder.Format.ForeColor = this.ReadOptionValue(payload, offset + 4, out extended);
                    builder.Format.SetFlag(RecordFlag.ForeColor);
                    break;
                case 5:
                    builder.GetFont().Color = this.ReadOptionValue(payload, offset + 4, out extended);
                    builder.Format.SetFlag(RecordFlag.FontColor);
                    break;
                case 6:
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Left), payload, offset + 4);
                    break;
                case 7:
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Right), payload, offset + 4);
                    break;
                case 8:
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Top), payload, offset + 4);
                    break;
                case 9:
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Bottom), payload, offset + 4);
                    break;
                // The diagonal is applied only if id 13 or 14 set its flag earlier in the same
                // list, so property order matters. If both flags are set, only the up diagonal is
                // read; if neither is set, the property is ignored.
                case 10:
                    if (diagonalUp)
                    {
                        BorderLine line = builder.Format.GetBorders().GetBorder(AccessFlags.DiagonalUp);
                        this.ReadBlock(line, payload, offset + 4);
                    }
                    else if (diagonalDown)
                    {
                        this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.DiagonalDown), payload, offset + 4);
                    }
                    break;
                case 11:
                    // Ids 11 and 12 set two opposite borders from the same block.
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Left), payload, offset + 4);
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Right), payload, offset + 4);
                    break;
                case 12:
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Top), payload, offset + 4);
                    this.ReadBlock(builder.Format.GetBorders().GetBorder(AccessFlags.Bottom), payload, offset + 4);
                    break;
                case 13:
                    // Only a value of exactly 1 sets the flag; any other byte clears it, which
                    // also changes how a later id 10 is handled.
                    diagonalUp = payload[offset + 4] == 1;
                    break;
                case 14:
                    diagonalDown = payload[offset + 4] == 1;
                    break;
                case 15:
                    builder.Format.SetMarker(TypeMapper.ToMarker(payload[offset + 4]));
                    break;
                case 16:
                    builder.Format.SetLineStyle(TypeMapper.ToLineStyle(payload[offset + 4]));
                    break;
                case 17:
                    builder.Format.SetTransparency((int)payload[offset + 4]);
                    break;
                case 18:
                    builder.Format.SetRotation((int)BitConverter.ToInt16(payload, offset + 4));
                    break;
                case 19:
                    // Values other than 1 and 2 map to automatic.
                    switch (payload[offset + 4])
                    {
                        case 1:
                            builder.Format.SetFillMode(FillMode.Custom);
                            break;
                        case 2:
                            builder.Format.SetFillMode(FillMode.Hidden);
                            break;
                        default:
                            builder.Format.SetFillMode(FillMode.Automatic);
                            break;
                    }
                    break;
                case 20:
                    builder.Format.SetShadow(payload[offset + 4] != 0);
                    break;
                case 22:
                    builder.Format.SetVisible(payload[offset + 4] != 0);
                    break;
                case 24:
                    builder.GetFont().SetName(BiffTextReader.Read(payload, offset + 4), SpanKind.Default);
                    break;
                case 25:
                    builder.GetFont().SetSize((int)BitConverter.ToInt16(payload, offset + 4));
                    break;
                case 26:
                    builder.GetFont().SetUnderline(TypeMapper.ToUnderline(BitConverter.ToInt16(payload, offset + 4)));
                    break;
                case 27:
                    // Only 1 and 2 change the font; any other value leaves superscript and
                    // subscript as they were.
                    switch (payload[offset + 4])
                    {
                        case 1:
                            builder.GetFont().SetSuperscript(true);
                            break;
                        case 2:
                            builder.GetFont().SetSubscript(true);
                            break;
                    }
                    break;
                case 28:
                    builder.GetFont().SetItalic(payload[offset + 4] != 0);
                    break;
                case 29:
                    builder.GetFont().SetBold(payload[offset + 4] != 0);
                    break;
                case 34:
                    builder.GetFont().SetCharset(payload[offset + 4]);
                    break;
                case 35:
                    builder.GetFont().SetFamily(payload[offset + 4]);
                    break;
                case 36:
                    builder.GetFont().SetWeight((int)BitConverter.ToInt16(payload, offset + 4));
                    break;
                case 37:
                    builder.GetFont().SetStrikeout(TypeMapper.ToStrikeout(payload[offset + 4]));
                    break;
                case 38:
                    {
                        int textOffset = offset + 4;
                        builder.Format.SetText(BiffTextReader.Read(payload, textOffset));
                        break;
                    }
                case 41:
                    builder.Format.SetLineWeight((int)BitConverter.ToInt16(payload, offset + 4));
                    break;
                case 43:
                    builder.Format.SetAutoFill(payload[offset + 4] != 0);
                    break;
                case 44:
                    builder.Format.SetAutoLine(payload[offset + 4] != 0);
                    break;
            }

            // Ids not listed, such as 3, 4 or 21, are skipped by this same size step.
            offset += size;
        }

        // The format's position in this list is the index that later records use to refer to it,
        // as ReadRecordPayload does.
        workbook.GetFormats().Add(builder.Format);
    }

    /// <summary>
    /// Reads the range header from the payload the caller has already loaded. It then reads up to
    /// the counted number of follow-up records from the stream, and each one becomes one or more
    /// cell contexts added to block.
    /// </summary>
    private void ReadRecordPayload(CellRangeBlock block, RecordStream2 stream)
    {
        // Bits 0, 1 and 2 of byte 12 set the two flags and the caption.
        block.SetPrimaryFlag((payload[12] & 1) != 0);
        block.SetSecondaryFlag((payload[12] & 2) != 0);

        if ((payload[12] & 4) != 0)
        {
            block.Caption = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }

        CellRange range = default(CellRange);
        range.FirstRow = BitConverter.ToInt32(payload, 14);
        range.LastRow = BitConverter.ToUInt16(payload, 18);
        range.FirstColumn = BitConverter.ToUInt16(payload, 22);
        range.LastColumn = BitConverter.ToUInt16(payload, 26);
        block.SetRange(range);

        // This is the number of follow-up records; each pass of the loop uses one up, whether or
        // not it yields a context.
        int remaining = BitConverter.ToInt32(payload, 30);

        while (remaining > 0)
        {
            remaining--;
            recordId = stream.ReadHeader(headerBuffer);

            // A record with any other id ends the list early: the stream moves back two bytes and
            // the method returns with the rest of the count unused.
            if (recordId != 2175)
            {
                stream.Move(-2);
                return;
            }

            // The header fields above are read before this call, since the fields below come from
            // the payload this call loads.
            this.ReadPayload(stream);
            ushort flags = BitConverter.ToUInt16(payload, 12);
            CellContext3 context = new CellContext3(block);

            // Bits 1 to 4 of the flags give the content type, so flags 0x05 give type 2, with bit
            // 0 marking the cell.
            switch (flags >> 1 & 15)
            {
                case 0:
                    {
                        string text = null;
                        // Length counts characters. Byte 42 chooses UTF-16 at two bytes per
                        // character or single-byte ASCII, and the text starts at byte 43. A length
                        // of zero or less leaves the text null.
                        int length = BitConverter.ToInt32(payload, 38);
                        if (length > 0)
                        {
                            if (payload[42] != 0)
                            {
                                text = Encoding.Unicode.GetString(payload, 43, length * 2);
                            }
                            else
                            {
                                text = Encoding.ASCII.GetString(payload, 43, length);
                            }
                        }
                        context.SetText(text);
                        break;
                    }
                case 1:
                    {
                        int formatIndex = BitConverter.ToInt32(payload, 30);
                        // The index is checked against the workbook field's format list, which
                        // ReadSheetRecord fills. An out-of-range index leaves the context without
                        // a format, but the context is still added.
                        if (formatIndex > -1 && formatIndex < workbook.GetFormats().Count)
                        {
                            ChartSeries series = new ChartSeries(block.Owner.GetWorkbook());
                            series.SetFormat(block.Owner.GetWorkbook().GetFormats().Get(formatIndex));
                            context.SetSecondaryFormat(series);
                        }
                        break;
                    }
                case 2:
                    {
                        int formatIndex = BitConverter.ToInt32(payload, 30);
                        if (formatIndex > -1 && formatIndex < workbook.GetFormats().Count)
                        {
                            ChartSeries series = new ChartSeries(block.Owner.GetWorkbook());
                            series.SetFormat(block.Owner.GetWorkbook().GetFormats().Get(formatIndex));
                            context.SetPrimaryFormat(series);
                        }
                        break;
                    }
                case 3:
                    context.SetError(ErrorConverter.ToError(BitConverter.ToInt32(payload, 30)), BitConverter.ToInt32(payload, 34));
                    break;
                default:
                    // Unknown content types add no context; continue goes back to the loop test,
                    // so the record still counts against remaining.
                    continue;
            }

            if ((flags & 1) != 0)
            {
                context.SetState(CellState.Marked);
            }

            block.Add(context);

            int first;
            int last;
            // Row-ordered blocks take their span from bytes 14 and 18, and other blocks from bytes
            // 22 and 26.
            if (block.IsByRows())
            {
                first = BitConverter.ToInt32(payload, 14);
                last = BitConverter.ToInt32(payload, 18);
            }
            else
            {
                first = BitConverter.ToInt32(payload, 22);
                last = BitConverter.ToInt32(payload, 26);
            }

            context.SetIndex(first);

            // One copy is added for each index after first up to last, so first 3 and last 5 give
            // contexts at 3, 4 and 5; if last is not above first, only the original is added.
            while (first < last)
            {
                first++;
                CellContext3 copy = new CellContext3(block);
                copy.CopyFrom(context);
                copy.SetIndex(first);
                block.Add(copy);
            }
        }
    }

    /// <summary>
    /// Returns the payload array reference itself, so callers see the same buffer the reads above
    /// used.
    /// </summary>
    internal byte[] Payload
    {
        get
        {
            return payload;
        }
    }

    /// <summary>
    /// Returns payloadLength under this name.
    /// </summary>
    internal ushort RecordVersion
    {
        get
        {
            return payloadLength;
        }
    }
}
