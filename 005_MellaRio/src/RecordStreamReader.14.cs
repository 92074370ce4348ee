/*
 * Decodes binary record bodies into formatting objects. ReadChunk turns a run of typed property
 * entries into a FlagHandler: colors, numbers, pattern and fill codes, and gradient fills with
 * their stops. ReadValue decodes the eight-byte color block that ApplyChunk uses for border sides
 * and ApplyRecords uses for fill and font colors. ApplyRecords walks a list of typed entries to
 * build the khz object of a SheetBuilder, then hands it to agep.svk().affw. ApplyCells reads a
 * section's flags and bounds, then pulls records tagged 2175 from the reader as CellItems.
 * ApplyRecords, and ApplyCells for each item, call ReadData before reading fixed offsets in agez.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class RecordStreamReader
{
    /// <summary>
    /// Reads at most count entries starting at index and moves index past each one, whether or not
    /// it was recognized. The loop also stops once index reaches the end of bytes. Only recognized
    /// kinds end up in the returned FlagHandler, through ogd.
    /// </summary>
    private FlagHandler ReadChunk(byte[] bytes, ref int index, int count)
    {
        FlagHandler retValue = new FlagHandler();
        for (int i = 0; i < count && index < bytes.Length; i++)
        {
            // Entry layout: byte 0 holds the kind, the UInt16 at +2 holds the entry's full size
            // including this four-byte header, and the value starts at +4.
            RecordKind3 ident = (RecordKind3)bytes[index];
            CellRecord6 tempProp = new CellRecord6();
            tempProp.ogf = ident;
            int size2 = BitConverter.ToUInt16(bytes, index + 2);
            switch (ident)
            {
                case RecordKind3.ForegroundColor:
                case RecordKind3.BackgroundColor:
                    // The three value bytes are red, green and blue in that order, so the color
                    // always comes out fully opaque.
                    tempProp.ogg = Color.FromArgb(bytes[index + 4], bytes[index + 5], bytes[index + 6]);
                    break;
                case RecordKind3.Transparency:
                case RecordKind3.BackgroundTransparency:
                case RecordKind3.Angle:
                case RecordKind3.FocusLeft:
                case RecordKind3.FocusTop:
                case RecordKind3.FocusRight:
                case RecordKind3.FocusBottom:
                case RecordKind3.Focus:
                    tempProp.ogg = ReadNumericValue(bytes, index + 4);
                    break;
                // The gradient value starts with a mode byte. Mode 0 creates a PointData and reads
                // one double scaled by 6000. Any other mode creates a HeaderMap set to
                // LineStyle.Path. In both modes four doubles scaled by 100000 follow, then the
                // stop list.
                case RecordKind3.Gradient:
                    {
                        int currIndex = index + 4;
                        FormatInfo fillFormat = new FormatInfo(null, null);
                        tempProp.ogg = fillFormat;
                        // After the four-byte mode field, the mode-0 layout reads an 8-byte double
                        // into tlp. Then come the four 8-byte doubles at +0, +8, +16 and +24 of
                        // currIndex, for example 0.5 becoming 50000.
                        if (bytes[currIndex] == 0)
                        {
                            fillFormat.tlt = new PointData();
                            currIndex += 4;
                            fillFormat.tmd().tlp = (int)(BitConverter.ToDouble(bytes, currIndex) * 6000d);
                            currIndex += 8;
                            fillFormat.tmf().mds = (int)(BitConverter.ToDouble(bytes, currIndex) * 100000d);
                            fillFormat.tmf().mdv = (int)(BitConverter.ToDouble(bytes, currIndex + 8) * 100000d);
                            fillFormat.tmf().mdt = (int)(BitConverter.ToDouble(bytes, currIndex + 16) * 100000d);
                            fillFormat.tmf().mdu = (int)(BitConverter.ToDouble(bytes, currIndex + 24) * 100000d);
                            currIndex += 32;
                        }
                        else
                        {
                            // The mode field is skipped here as well, and the next eight bytes are
                            // stepped over without being read. This keeps the four doubles at the
                            // same offsets as in mode 0.
                            currIndex += 4;
                            fillFormat.tlt = new HeaderMap();
                            fillFormat.tme().mdr = LineStyle.Path;
                            currIndex += 8;
                            fillFormat.tme().mds = (int)(BitConverter.ToDouble(bytes, currIndex) * 100000d);
                            fillFormat.tme().mdv = (int)(BitConverter.ToDouble(bytes, currIndex + 8) * 100000d);
                            fillFormat.tme().mdt = (int)(BitConverter.ToDouble(bytes, currIndex + 16) * 100000d);
                            fillFormat.tme().mdu = (int)(BitConverter.ToDouble(bytes, currIndex + 24) * 100000d);
                            currIndex += 32;
                        }

                        // An Int32 stop count follows the geometry. A count of zero or less adds
                        // no stops.
                        int stopCount = BitConverter.ToInt32(bytes, currIndex);
                        currIndex += 4;
                        // Each stop takes 22 bytes: a color type byte, a 6-byte color slot whose
                        // value starts at +2, an 8-byte position double, and an 8-byte double
                        // passed to gzu. An unrecognized type byte leaves the stop's color as
                        // reset by gzt(false), but all 22 bytes are still consumed.
                        for (int j = 0; j < stopCount; j++)
                        {
                            RecordWriter3 stop = new RecordWriter3(fillFormat.tmb());
                            stop.mdk.gzt(false);
                            fillFormat.tmb().aoei(stop);
                            switch (bytes[currIndex])
                            {
                                case 1:
                                    stop.mdk.gzt(ValueKind4.Indexed, BitConverter.ToInt32(bytes, currIndex + 2));
                                    break;
                                case 2:
                                    // The three bytes combine into one integer with the first as
                                    // the high byte, so 0x12, 0x34, 0x56 gives 0x123456.
                                    int rgb = (bytes[currIndex + 2] << 16) + (bytes[currIndex + 3] << 8) + bytes[currIndex + 4];
                                    stop.mdk.gzt(ValueKind4.Rgb, rgb);
                                    break;
                                case 3:
                                    stop.mdk.gzt(ValueKind4.Theme, BitConverter.ToInt32(bytes, currIndex + 2));
                                    break;
                            }
                            currIndex += 6;
                            // The stored position is multiplied by 100, so 0.25 is passed to mdn
                            // as 25.
                            stop.mdn(BitConverter.ToDouble(bytes, currIndex) * 100d);
                            currIndex += 8;
                            stop.mdk.gzu(BitConverter.ToDouble(bytes, currIndex));
                            currIndex += 8;
                        }
                        break;
                    }
                case RecordKind3.PatternType:
                    tempProp.ogg = (int)bytes[index + 4];
                    break;
                case RecordKind3.FillType:
                    tempProp.ogg = BitConverter.ToInt16(bytes, index + 4);
                    break;
                // Unknown kinds are skipped by their declared size and never added, but they still
                // count toward count because the for loop's increment runs on continue.
                default:
                    index += size2;
                    continue;
            }
            // The position advances by the declared size, not by what the gradient parser
            // consumed, so any bytes in the entry that were not read are skipped.
            index += size2;
            retValue.ogd(tempProp);
        }
        return retValue;
    }

    /// <summary>
    /// Decodes one border side from an eight-byte color block at index, followed by a style byte.
    /// The style byte is read from agez at index + 8 and mapped through ColorPalette.bads. The auto
    /// flag that ReadValue reports is ignored here.
    /// </summary>
    internal void ApplyChunk(BorderSide side, byte[] bytes, int index)
    {
        bool isAuto = false;
        side.azto = ReadValue(bytes, index, out isAuto);
        index += 8;
        side.aztr(ColorPalette.bads(agez[index]));
    }

    /// <summary>
    /// Decodes an eight-byte color block. Byte 0 bits 1 to 7 give the color type (bit 0 is
    /// ignored), byte 1 is an index, the Int16 at +2 is a tint, and RGB bytes sit at +4 to +6. Any
    /// type that can't be used is marked with gzv(true) instead of a color.
    /// </summary>
    internal ColorValue ReadValue(byte[] bytes, int index, out bool isAuto)
    {
        isAuto = false;
        ColorValue retValue = new ColorValue(false);
        // The tint is the Int16 divided by 32767, so 16384 gives about 0.5 and -32767 gives -1.
        retValue.gzu(BitConverter.ToInt16(bytes, index + 2) / 32767d);
        // Masking with 254 and shifting right by one drops bit 0. For example, byte 0x05 gives 4
        // >> 1 = 2 (RGB) and 0x06 gives 3 (theme).
        int colorType = (bytes[index] & 254) >> 1;
        switch (colorType)
        {
            case 0:
                retValue.gzv(true);
                break;
            case 1:
                // Indexed and theme values are taken only below 64; a larger index is marked with
                // gzv(true).
                if (bytes[index + 1] < 64)
                {
                    retValue.gzt(ValueKind4.Indexed, (int)bytes[index + 1]);
                }
                else
                {
                    retValue.gzv(true);
                }
                break;
            case 2:
                index += 4;
                retValue.gzt(ValueKind4.Rgb, (bytes[index] << 16) + (bytes[index + 1] << 8) + bytes[index + 2]);
                break;
            case 3:
                if (bytes[index + 1] < 64)
                {
                    retValue.gzt(ValueKind4.Theme, (int)bytes[index + 1]);
                }
                else
                {
                    retValue.gzv(true);
                }
                break;
            // Type 4 sets no color and only reports isAuto to the caller.
            case 4:
                isAuto = true;
                break;
            default:
                retValue.gzv(true);
                break;
        }
        return retValue;
    }

    /// <summary>
    /// Parses a style definition from agez after ReadData. Bit 1 of byte 12 sets builder.khy. An
    /// Int16 entry count at offset 16 and the entries themselves start at offset 18. When the loop
    /// ends, builder.khz is passed to agep.svk().affw.
    /// </summary>
    private void ApplyRecords(RecordReader4 reader)
    {
        ReadData(reader);
        SheetBuilder builder = new SheetBuilder(agep);
        bool diagonalUp = false;
        bool diagonalDown = false;
        builder.khy = (agez[12] & 2) != 0;
        int offset = 16;
        int count = BitConverter.ToInt16(agez, offset);
        offset += 2;
        BorderSide side = null;
        bool isAuto = false;
        for (int i = 0; i < count; i++)
        {
            // Each entry has an Int16 type and an Int16 size, and the size covers the four-byte
            // header, since the value is read at offset + 4 and offset advances by size. Types
            // with no case are skipped by their size.
            int type = BitConverter.ToInt16(agez, offset);
            int size = BitConverter.ToInt16(agez, offset + 2);
            switch (type)
            {
                case 0:
                    builder.khz.anxr(ColorPalette.badt(agez[offset + 4]));
                    break;
                case 1:
                    builder.khz.anwx = ReadValue(agez, offset + 4, out isAuto);
                    builder.khz.anxo(ColorIndex2.BackgroundColor);
                    break;
                case 2:
                    builder.khz.anww = ReadValue(agez, offset + 4, out isAuto);
                    builder.khz.anxo(ColorIndex2.ForegroundColor);
                    break;
                case 5:
                    builder.kia().wvr = ReadValue(agez, offset + 4, out isAuto);
                    builder.khz.anxo(ColorIndex2.FontColor);
                    break;
                case 6:
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Top), agez, offset + 4);
                    break;
                case 7:
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Bottom), agez, offset + 4);
                    break;
                case 8:
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Left), agez, offset + 4);
                    break;
                case 9:
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Right), agez, offset + 4);
                    break;
                // A diagonal border is applied only if an earlier entry of type 13 or 14 set a
                // direction. Entry order therefore matters: a type 10 entry before those flags is
                // dropped. If both flags are set, only DiagonalUp gets the border.
                case 10:
                    if (diagonalUp)
                    {
                        side = builder.khz.anxw().aafu(BorderEdge.DiagonalUp);
                        ApplyChunk(side, agez, offset + 4);
                    }
                    else if (diagonalDown)
                    {
                        ApplyChunk(builder.khz.anxw().aafu(BorderEdge.DiagonalDown), agez, offset + 4);
                    }
                    break;
                case 11:
                    // Type 11 applies the same border block to both the top and bottom edges.
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Top), agez, offset + 4);
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Bottom), agez, offset + 4);
                    break;
                case 12:
                    // Type 12 applies one border block to both the left and right edges.
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Left), agez, offset + 4);
                    ApplyChunk(builder.khz.anxw().aafu(BorderEdge.Right), agez, offset + 4);
                    break;
                case 13:
                    diagonalUp = agez[offset + 4] == 1;
                    break;
                case 14:
                    diagonalDown = agez[offset + 4] == 1;
                    break;
                case 15:
                    builder.khz.anxo(ColorPalette.badr(agez[offset + 4]));
                    break;
                case 16:
                    builder.khz.anxr(ColorPalette.badq(agez[offset + 4]));
                    break;
                case 17:
                    builder.khz.anya((int)agez[offset + 4]);
                    break;
                case 18:
                    builder.khz.anxt((int)BitConverter.ToInt16(agez, offset + 4));
                    break;
                case 19:
                    switch (agez[offset + 4])
                    {
                        case 1:
                            builder.khz.anxr(MarkerKind.Single);
                            break;
                        case 2:
                            builder.khz.anxr(MarkerKind.Double);
                            break;
                        default:
                            builder.khz.anxr(MarkerKind.None);
                            break;
                    }
                    break;
                case 20:
                    builder.khz.anyi(agez[offset + 4] != 0);
                    break;
                case 22:
                    builder.khz.anyd(agez[offset + 4] != 0);
                    break;
                case 24:
                    builder.kia().wwg(StringCodec.auav(agez, offset + 4), default(spr4182));
                    break;
                case 25:
                    builder.kia().wwl((int)BitConverter.ToInt16(agez, offset + 4));
                    break;
                case 26:
                    builder.kia().wwg(ColorPalette.badp(BitConverter.ToInt16(agez, offset + 4)));
                    break;
                case 27:
                    switch (agez[offset + 4])
                    {
                        case 1:
                            builder.kia().wwr(true);
                            break;
                        case 2:
                            builder.kia().wwg(true);
                            break;
                    }
                    break;
                case 28:
                    builder.kia().wwl(agez[offset + 4] != 0);
                    break;
                case 29:
                    builder.kia().wwm(agez[offset + 4] != 0);
                    break;
                case 34:
                    builder.kia().wwg(agez[offset + 4]);
                    break;
                case 35:
                    builder.kia().wwm(agez[offset + 4]);
                    break;
                case 36:
                    builder.kia().wwg((int)BitConverter.ToInt16(agez, offset + 4));
                    break;
                case 37:
                    builder.kia().wwg(ColorPalette.bado(agez[offset + 4]));
                    break;
                case 38:
                    builder.khz.anya(StringCodec.auav(agez, offset + 4));
                    break;
                case 41:
                    builder.khz.anxr((int)BitConverter.ToInt16(agez, offset + 4));
                    break;
                case 43:
                    builder.khz.anyj(agez[offset + 4] != 0);
                    break;
                case 44:
                    builder.khz.anyt(agez[offset + 4] != 0);
                    break;
            }
            // Advancing by the declared size keeps the walk aligned even when a case reads fewer
            // bytes than the entry holds.
            offset += size;
        }
        agep.svk().affw(builder.khz);
    }

    /// <summary>
    /// Reads section-level settings from the current agez, then expects up to count records tagged
    /// 2175 from reader, each giving one CellItem, possibly copied across a range.
    /// </summary>
    private void ApplyCells(SectionSource section, RecordReader4 reader)
    {
        // Byte 12 holds the flags: bit 0 is locked, bit 1 is hidden, and bit 2 sets Label to the
        // empty string.
        section.SetIsLocked((agez[12] & 1) != 0);
        section.SetIsHidden((agez[12] & 2) != 0);
        if ((agez[12] & 4) != 0)
        {
            section.Label = "";
        }

        Bounds2 bounds = default(Bounds2);
        // The bounds come from an Int32 at 14 and UInt16 values at 18, 22 and 26.
        bounds.adff = BitConverter.ToInt32(agez, 14);
        bounds.adfg = BitConverter.ToUInt16(agez, 18);
        bounds.adfh = BitConverter.ToUInt16(agez, 22);
        bounds.adfi = BitConverter.ToUInt16(agez, 26);
        section.SetBounds(bounds);

        // The Int32 at 30 is read before the loop replaces agez. Each pass decrements it, skipped
        // kinds included.
        int count = BitConverter.ToInt32(agez, 30);
        while (count > 0)
        {
            count--;
            agew = reader.badb(agey);
            // A tag other than 2175 ends the item list early; reader.bada(-2) is called before
            // returning.
            if (agew != 2175)
            {
                reader.bada(-2);
                return;
            }

            ReadData(reader);
            // Bits 1 to 4 of this UInt16 give the item kind, and bit 0 toggles the item On.
            // Because shift binds tighter than &, flags 0x0005 gives (5 >> 1) & 15 = 2, with bit 0
            // set.
            ushort flags = BitConverter.ToUInt16(agez, 12);
            CellItem item = new CellItem(section);
            switch (flags >> 1 & 15)
            {
                case 0:
                    {
                        string text = null;
                        // The character count is an Int32 at 38. A nonzero byte at 42 means UTF-16
                        // text (count × 2 bytes), otherwise ASCII (count bytes), both starting at
                        // 43. A count of 0 or less passes null.
                        int length = BitConverter.ToInt32(agez, 38);
                        if (length > 0)
                        {
                            if (agez[42] != 0)
                            {
                                text = Encoding.Unicode.GetString(agez, 43, length * 2);
                            }
                            else
                            {
                                text = Encoding.ASCII.GetString(agez, 43, length);
                            }
                        }
                        item.qwu(text);
                        break;
                    }
                case 1:
                    {
                        // The Int32 at 30 is used only when it is at least 0 and less than
                        // agep.svk().Count; otherwise the item gets no comment but is still added.
                        int commentIndex = BitConverter.ToInt32(agez, 30);
                        if (commentIndex > -1 && commentIndex < agep.svk().Count)
                        {
                            CellComment comment = new CellComment(section.Target.aepe());
                            comment.anxr(section.Target.aepe().svk().affw(commentIndex));
                            item.qwv(comment);
                        }
                        break;
                    }
                case 2:
                    {
                        int commentIndex = BitConverter.ToInt32(agez, 30);
                        if (commentIndex > -1 && commentIndex < agep.svk().Count)
                        {
                            CellComment comment = new CellComment(section.Target.aepe());
                            comment.anxr(section.Target.aepe().svk().affw(commentIndex));
                            item.qwu(comment);
                        }
                        break;
                    }
                case 3:
                    // Kind 3 passes the Int32 at 30 through ByteText.xoj and sends it to qwu
                    // together with the Int32 at 34.
                    item.qwu(ByteText.xoj(BitConverter.ToInt32(agez, 30)), BitConverter.ToInt32(agez, 34));
                    break;
                default:
                    // Kinds 4 to 15 add nothing, but the record still uses up one of the count.
                    continue;
            }

            if ((flags & 1) != 0)
            {
                item.qwu(ToggleState.On);
            }
            section.AddKeyEntry(item);

            // Locked sections take the range from offsets 14 and 18; other sections take it from
            // 22 and 26.
            int first;
            int last;
            if (!section.GetIsLocked())
            {
                first = BitConverter.ToInt32(agez, 22);
                last = BitConverter.ToInt32(agez, 26);
            }
            else
            {
                first = BitConverter.ToInt32(agez, 14);
                last = BitConverter.ToInt32(agez, 18);
            }
            item.qwu(first);
            // Each further position up to last gets its own copy of the item. For example, first 3
            // and last 5 give entries at 3, 4 and 5. If last is not above first, only the original
            // is added.
            while (first < last)
            {
                first++;
                CellItem copy = new CellItem(section);
                copy.qwu(item);
                copy.qwu(first);
                section.AddKeyEntry(copy);
            }
        }
    }

    /// <summary>
    /// Returns the agez array itself rather than a copy, so changes a caller makes are seen by
    /// later parsing here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetData()
    {
        return agez;
    }

    /// <summary>
    /// Returns the agex value as held when called.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort GetTag()
    {
        return agex;
    }
}
