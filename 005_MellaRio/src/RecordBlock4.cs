/*
 * Serializes a cell style into one record of tagged entries. BuildRecords tests RecordFlag values
 * on the style and, for each one that is set, gets an entry from a CreateEntry overload: a ushort
 * id, a length byte, then the value from byte 4, sized by its type. Colors become 8-byte blocks
 * through WriteNumber. The entries are then copied after an 18-byte header into a freshly sized
 * fxw.
 */
using System;
using System.Collections;

internal class RecordBlock4 : PacketBase
{
    /// <summary>
    /// Entries from the latest BuildRecords call; each call starts a new list.
    /// </summary>
    private ArrayList entries;

    internal RecordBlock4()
    {
        fye(0x88d);
    }

    /// <summary>
    /// context reaches only the color overloads, where ResolveRgb uses it.
    /// </summary>
    internal void BuildRecords(CellStyle5 style, bool flag, EvaluationContext context)
    {
        entries = new ArrayList();
        int totalSize = 18;

        // Font entries need a non-null apck() and flag 11; inside this group, entry 37 depends
        // only on xpo() being non-null, with no flag.
        if (style.apck() != null && style.apbg((RecordFlag)11))
        {
            CellData3 fontData = style.apcl();
            if (style.apbg((RecordFlag)16))
            {
                entries.Add(CreateEntry(5, fontData.xpc, fontData.xps(), false, context));
            }

            if (style.apbg((RecordFlag)13) && fontData.xqi() != null)
            {
                entries.Add(CreateEntry(24, fontData.xqi()));
            }

            if (style.apbg((RecordFlag)17))
            {
                entries.Add(CreateEntry(25, (ushort)fontData.xqg()));
            }

            if (style.apbg((RecordFlag)19))
            {
                entries.Add(CreateEntry(26, (ushort)Checksum.bble(fontData.xqh())));
            }

            if (style.apbg((RecordFlag)23))
            {
                entries.Add(CreateEntry(27, (ushort)fontData.xpu()));
            }

            if (style.apcl().xpo() != null)
            {
                entries.Add(CreateEntry(37, Checksum.bble(style.apcl().xpo())));
            }

            if (style.apbg((RecordFlag)18))
            {
                entries.Add(CreateEntry(28, fontData.xpw()));
            }

            if (style.apbg((RecordFlag)20))
            {
                entries.Add(CreateEntry(29, fontData.xqa()));
            }

            if (style.apbg((RecordFlag)14))
            {
                entries.Add(CreateEntry(35, fontData.xqf()));
            }

            if (style.apbg((RecordFlag)12))
            {
                entries.Add(CreateEntry(36, fontData.xqm()));
            }
        }

        // Entry 38's size follows apcu()'s return type; entry 41 holds apcs() cut to a ushort.
        if (style.apbg((RecordFlag)24))
        {
            int numberFormatIndex = style.apcs();
            entries.Add(CreateEntry(38, style.apcu()));
            entries.Add(CreateEntry(41, (ushort)numberFormatIndex));
        }

        // Any of flags 33–35 opens the group, but each entry still needs its own flag.
        if (style.apbg((RecordFlag)33) || style.apbg((RecordFlag)34) || style.apbg((RecordFlag)35))
        {
            int fillPattern = Checksum.bble(style.apbo());
            if (style.apbg((RecordFlag)33))
            {
                entries.Add(CreateEntry(0, (byte)fillPattern));
            }

            if (style.apbg((RecordFlag)34))
            {
                entries.Add(CreateEntry(1, style.apap, style.apbk(), false, context));
            }

            if (style.apbg((RecordFlag)35))
            {
                entries.Add(CreateEntry(2, style.apao, style.apbh(), false, context));
            }
        }

        // Entry 19 is written only when apcy() is 1 or 2; the other entries here are always
        // written.
        if (style.apbg((RecordFlag)31))
        {
            entries.Add(CreateEntry(15, (byte)Checksum.bble(style.apcp())));
            entries.Add(CreateEntry(16, (byte)Checksum.bblf(style.apco())));
            int rotation = style.apcm();
            // For example, -45 becomes 135; positive values pass unchanged to the byte cast.
            if (rotation < 0)
            {
                rotation = 90 - rotation;
            }

            entries.Add(CreateEntry(17, (byte)rotation));
            entries.Add(CreateEntry(18, (ushort)style.apcj()));
            if (style.apcy() == (ValueKind2)1)
            {
                entries.Add(CreateEntry(19, (byte)1));
            }
            else if (style.apcy() == (ValueKind2)2)
            {
                entries.Add(CreateEntry(19, (byte)2));
            }

            entries.Add(CreateEntry(20, style.apcq()));
            entries.Add(CreateEntry(22, style.apbz()));
        }

        // Needs flag 1 and a non-null apbp(). Sides 4, 8, 1, 2, 32 and 16 map to ids 6, 7, 8, 9,
        // 13 and 14, gated by flags 4, 5, 2, 3, 10 and 9.
        if (style.apbg((RecordFlag)1) && style.apbp() != null)
        {
            SlotHolder borders = style.apbp();
            BorderSide border = borders.aazn((BorderSide2)4);
            if (style.apbg((RecordFlag)4))
            {
                entries.Add(CreateEntry(6, (BorderSide2)4, border, style, false, context));
            }

            border = borders.aazn((BorderSide2)8);
            if (style.apbg((RecordFlag)5))
            {
                entries.Add(CreateEntry(7, (BorderSide2)8, border, style, false, context));
            }

            border = borders.aazn((BorderSide2)1);
            if (style.apbg((RecordFlag)2))
            {
                entries.Add(CreateEntry(8, (BorderSide2)1, border, style, false, context));
            }

            border = borders.aazn((BorderSide2)2);
            if (style.apbg((RecordFlag)3))
            {
                entries.Add(CreateEntry(9, (BorderSide2)2, border, style, false, context));
            }

            border = borders.aazn((BorderSide2)32);
            if (style.apbg((RecordFlag)10))
            {
                entries.Add(CreateEntry(13, (BorderSide2)32, border, style, false, context));
            }

            border = borders.aazn((BorderSide2)16);
            if (style.apbg((RecordFlag)9))
            {
                entries.Add(CreateEntry(14, (BorderSide2)16, border, style, false, context));
            }
        }

        if (style.apbg((RecordFlag)36))
        {
            entries.Add(CreateEntry(43, style.apct()));
            entries.Add(CreateEntry(44, style.apbg()));
        }

        // totalSize starts at 18 for the header; for example, flag 33 alone gives 18 + 5 = 23.
        foreach (byte[] entry in entries)
        {
            totalSize += entry.Length;
        }

        // Reassigned only after all entries exist, because the color and border overloads build
        // their entries in fxw.
        fxw = new byte[totalSize];
        fya((short)totalSize);
        // These bytes hold 0x088D low byte first, the value given to fye in the constructor.
        fxw[0] = 0x8d;
        fxw[1] = 8;
        if (flag)
        {
            fxw[12] |= 2;
        }

        fxw[12] = 3;
        // The count sits at bytes 16–17 and the entries start at 18, matching the starting value
        // of totalSize.
        int offset = 14;
        offset += 2;
        // Only the low two bytes of the int count are copied, so more than 65535 entries would
        // wrap.
        Array.Copy(BitConverter.GetBytes(entries.Count), 0, fxw, offset, 2);
        offset += 2;
        foreach (byte[] entry in entries)
        {
            Array.Copy(entry, 0, fxw, offset, entry.Length);
            offset += entry.Length;
        }
    }

    /// <summary>
    /// Stored as a byte entry holding 1 or 0.
    /// </summary>
    private byte[] CreateEntry(int id, bool value)
    {
        return CreateEntry(id, (byte)(value ? 1 : 0));
    }

    /// <summary>
    /// The id is at 0–1, length 5 at byte 2, byte 3 is zero, and the value is at byte 4.
    /// </summary>
    private byte[] CreateEntry(int id, byte value)
    {
        byte[] buffer = new byte[5];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
        buffer[2] = 5;
        buffer[4] = value;
        return buffer;
    }

    /// <summary>
    /// Same header with length 6; the value is at bytes 4–5.
    /// </summary>
    private byte[] CreateEntry(int id, ushort value)
    {
        byte[] buffer = new byte[6];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
        buffer[2] = 6;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, 4, 2);
        return buffer;
    }

    /// <summary>
    /// Length 8; the whole int is at bytes 4–7.
    /// </summary>
    private byte[] CreateEntry(int id, int value)
    {
        byte[] buffer = new byte[8];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
        buffer[2] = 8;
        Array.Copy(BitConverter.GetBytes(value), 0, buffer, 4, 4);
        return buffer;
    }

    /// <summary>
    /// Length 12 with a WriteNumber color block at 4–11, or just 4 at byte 4 when isAutomatic,
    /// which every call in BuildRecords leaves false.
    /// </summary>
    private byte[] CreateEntry(int id, ThemeColor color, int index, bool isAutomatic, EvaluationContext context)
    {
        fxw = new byte[12];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, fxw, 0, 2);
        fxw[2] = 12;
        if (isAutomatic)
        {
            fxw[4] = 4;
            return fxw;
        }

        WriteNumber(fxw, 4, color, 64, context);
        return fxw;
    }

    /// <summary>
    /// Bytes 2–3 hold the total length as a ushort and 4–5 the character count, then UTF-16 text
    /// from byte 6; "ab" gives 10 bytes.
    /// </summary>
    private byte[] CreateEntry(int id, string value)
    {
        byte[] buffer = new byte[6 + value.Length * 2];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, buffer, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)buffer.Length), 0, buffer, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, buffer, 4, 2);
        byte[] text = System.Text.Encoding.Unicode.GetBytes(value);
        Array.Copy(text, 0, buffer, 6, text.Length);
        return buffer;
    }

    /// <summary>
    /// Length 14: the border's bbbf color at 4–11, then its bbbj() line style passed through
    /// Checksum.bble at 12–13.
    /// </summary>
    private byte[] CreateEntry(int id, BorderSide2 side, BorderSide border, CellStyle5 style, bool isAutomatic, EvaluationContext context)
    {
        fxw = new byte[14];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, fxw, 0, 2);
        fxw[2] = 14;
        if (isAutomatic)
        {
            fxw[4] = 4;
        }
        else
        {
            WriteNumber(fxw, 4, border.bbbf, 64, context);
        }

        int lineStyle = Checksum.bble(border.bbbj());
        Array.Copy(BitConverter.GetBytes((ushort)lineStyle), 0, fxw, 12, 2);
        return fxw;
    }

    /// <summary>
    /// Indexed colors store 1 and then index, which is 64 from every caller. Otherwise byte 0 is
    /// ToTypeCode shifted left, plus 1 unless the kind is 2: kind 3 gives 3 and kind 2 gives 4.
    /// </summary>
    internal void WriteNumber(byte[] buffer, int offset, ThemeColor color, int index, EvaluationContext context)
    {
        if (color.IsIndexed())
        {
            fxw[offset] = 1;
            Array.Copy(BitConverter.GetBytes((ushort)index), 0, fxw, offset + 1, 2);
            return;
        }

        if (color.Kind() == (AttributeId)2)
        {
            fxw[offset] = (byte)(ToTypeCode(color.Kind()) << 1);
        }
        else
        {
            fxw[offset] = (byte)((ToTypeCode(color.Kind()) << 1) + 1);
        }

        fxw[offset + 1] = (byte)color.Rgb();
        // Truncated to 16 bits: 0.5 gives 16383 and -1.0 gives -32767.
        Array.Copy(BitConverter.GetBytes((short)(color.Brightness() * 32767d)), 0, fxw, offset + 2, 2);
        // Stored red, green, blue, so 0x336699 becomes 33 66 99, followed by 255.
        int rgb = color.ResolveRgb(context);
        fxw[offset + 4] = (byte)((rgb & 0xFF0000) >> 16);
        fxw[offset + 5] = (byte)((rgb & 0xFF00) >> 8);
        fxw[offset + 6] = (byte)(rgb & 0xFF);
        fxw[offset + 7] = 255;
    }

    /// <summary>
    /// Kinds 0–4 map to 0, 4, 2, 1 and 3; any other kind maps to 4.
    /// </summary>
    internal byte ToTypeCode(AttributeId kind)
    {
        switch (kind)
        {
            case (AttributeId)0:
                return 0;
            case (AttributeId)1:
                return 4;
            case (AttributeId)2:
                return 2;
            case (AttributeId)3:
                return 1;
            case (AttributeId)4:
                return 3;
            default:
                return 4;
        }
    }
}
