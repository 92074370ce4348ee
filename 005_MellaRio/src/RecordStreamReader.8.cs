/*
 * Decodes the binary pieces of a record stream into formatting, string-table and name/value
 * objects. ParseRecordChain walks one flag-driven block and applies each present attribute to a
 * CellComment. It returns the offset just past the bytes it used, so callers can chain blocks. The
 * instance methods share the reader's current record buffer: agfm fills agez with agex bytes, and
 * badb checks the id that comes next. BuildPayload and ReadNameValuePairs join continuation
 * records onto the current one. ParseStringTable reads up to four optional prefixed strings into
 * an EntryHash.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

internal partial class RecordStreamReader
{
    // 解析记录，并返回下一条记录的偏移位置
    internal static Int32 ParseRecordChain(byte[] data, Int32 offset, CellComment comment)
    {
        // 数据读取
        WorkbookContext2 context = comment.anxx();
        // The high bits of flags say which sections follow: 0x02000000 format, 0x04000000 font,
        // 0x08000000 alignment, 0x10000000 border, 0x20000000 fill and 0x40000000 protection.
        // Sections are read in that fixed order, and each one moves offset past its bytes. Most
        // low bits work the other way: a clear bit means the matching attribute is applied.
        UInt32 flags = BitConverter.ToUInt32(data, offset); offset += 4;
        UInt16 options = BitConverter.ToUInt16(data, offset);
        // Only bit 0 of the low byte of options is tested here. Bit 2 is checked later for
        // borders.
        Boolean userFormat = ((data[offset] & 1) != 0); offset += 2;

        if (flags == 0)
        {
            // With no section bits there is nothing to apply. The 6 header bytes are still
            // consumed.
            return offset;
        }

        if ((flags & 33554432) != 0)
        {
            if (userFormat)
            {
                // If this length is zero, only these two bytes are consumed and no string is read.
                Int32 formatLength = BitConverter.ToUInt16(data, offset);
                offset += 2;
                if (formatLength > 0)
                {
                    comment.anya(ReadPrefixedString(data, ref offset));
                }
            }
            else
            {
                // The index is the second byte. The first match in svj() sets the text only when
                // its bacq() is non-empty, but anxr always gets the index.
                Int32 formatIndex = data[offset + 1];
                for (Int32 index = 0; index < context.svj().Count; index++)
                {
                    NamedItem item = (NamedItem)context.svj()[index];
                    if (item.bacp() == formatIndex)
                    {
                        if (item.bacq() != null && item.bacq() != "")
                        {
                            comment.anya(item.bacq());
                        }
                        break;
                    }
                }
                comment.anxr(formatIndex);
                offset += 2;
            }
        }

        if ((flags & 67108864) != 0)
        {
            // In the 118-byte font block, a zero in one of these fields, or a clear bit at +88,
            // means the matching attribute at +68 to +76 is applied.
            Boolean escapementChanged = BitConverter.ToInt32(data, offset + 92) == 0;
            Boolean underlineChanged = BitConverter.ToInt32(data, offset + 96) == 0;
            Boolean weightChanged = BitConverter.ToInt32(data, offset + 100) == 0;
            Boolean italicChanged = (data[offset + 88] & 2) == 0;
            Boolean strikeoutChanged = (data[offset + 88] & 128) == 0;

            Int32 height = BitConverter.ToInt32(data, offset + 64);
            if (height != -1)
            {
                // The value is divided by 20 with integer division, so 220 becomes 11 and 230 also
                // becomes 11. A value of -1 means no height is set.
                comment.anyr().wwn((Int16)(height / 20));
            }
            if (italicChanged)
            {
                comment.anyr().wwl((data[offset + 68] & 2) != 0);
            }
            if (weightChanged)
            {
                comment.anyr().wwl((Int32)BitConverter.ToUInt16(data, offset + 72));
            }
            if (strikeoutChanged)
            {
                comment.anyr().wwm((data[offset + 68] & 128) != 0);
            }
            if (escapementChanged)
            {
                // Only codes 1 and 2 set anything. Code 0 or any other value leaves the comment
                // unchanged.
                switch (BitConverter.ToInt16(data, offset + 74))
                {
                    case 1:
                        comment.anyr().wwr(true);
                        break;
                    case 2:
                        comment.anyr().wwg(true);
                        break;
                }
            }
            if (underlineChanged)
            {
                // Underline codes other than 0, 1, 2, 33 and 34 are ignored.
                switch (BitConverter.ToInt16(data, offset + 76))
                {
                    case 0:
                        comment.anyr().wwg(FlagKind2.None);
                        break;
                    case 1:
                        comment.anyr().wwg(FlagKind2.Single);
                        break;
                    case 2:
                        comment.anyr().wwg(FlagKind2.Double);
                        break;
                    case 33:
                        comment.anyr().wwg(FlagKind2.SingleAccounting);
                        break;
                    case 34:
                        comment.anyr().wwg(FlagKind2.DoubleAccounting);
                        break;
                }
            }

            Int32 fontColor = BitConverter.ToInt32(data, offset + 80);
            // A value of -1 means no colour. Any other value is looked up through the context's
            // stv() palette.
            if (fontColor != -1)
            {
                comment.anyr().wwg(context.stv().que(fontColor));
            }
            offset += 118;
        }

        if ((flags & 134217728) != 0)
        {
            if ((flags & 1) == 0)
            {
                // Byte 0 holds two 3-bit fields, bits 0–2 and bits 4–6. Both go through
                // ByteText.xoh, told apart by its second argument, and bit 3 is a separate flag.
                comment.anxo(ByteText.xoh(data[offset] & 7, false));
            }
            if ((flags & 2) == 0)
            {
                comment.anxo(ByteText.xoh((data[offset] & 112) >> 4, true));
            }
            if ((flags & 4) == 0)
            {
                comment.anyi((data[offset] & 8) != 0);
            }
            if ((flags & 8) == 0)
            {
                comment.anya((Int32)data[offset + 1]);
            }
            if ((flags & 32) == 0)
            {
                Int32 indent = data[offset + 2] & 15;
                Int32 relativeIndent = data[offset + 4];
                // Byte 4 wins unless it is 255. For example, if byte 2 is 0x23 and byte 4 is 255,
                // the indent is 3. If byte 4 is 5, the indent is 5.
                if (relativeIndent == 255)
                {
                    comment.anxt(indent);
                }
                else
                {
                    comment.anxt(relativeIndent);
                }
            }
            if ((flags & 64) == 0)
            {
                comment.anyd((data[offset + 2] & 16) != 0);
            }
            // Unlike the other attribute bits, this one must be set. The value 3 in bits 6–7 is
            // ignored.
            if ((flags & 2147483648) != 0)
            {
                switch ((data[offset + 2] & 192) >> 6)
                {
                    case 0:
                        comment.anxr(MarkerKind.Context);
                        break;
                    case 1:
                        comment.anxr(MarkerKind.LeftToRight);
                        break;
                    case 2:
                        comment.anxr(MarkerKind.RightToLeft);
                        break;
                }
            }
            offset += 8;
        }

        if ((flags & 268435456) != 0)
        {
            if ((options & 4) != 0)
            {
                comment.anxw().aafn = true;
            }

            // Four 4-bit line styles are packed here: left in bits 0–3, right in 4–7, top in 8–11
            // and bottom in 12–15. For example, 0x2101 gives left 1, right 0, top 1 and bottom 2.
            UInt16 lineStyles = BitConverter.ToUInt16(data, offset);
            // This word holds the left colour in bits 0–6, the right colour in bits 7–13 and the
            // two diagonal switches in bits 14 and 15.
            UInt32 colors = BitConverter.ToUInt16(data, offset + 2);
            Int32 colorIndex;

            if ((flags & 1024) == 0)
            {
                comment.anxw().aafu(BorderEdge.Left).aztr((BorderSide3)(lineStyles & 15));
                colorIndex = (Int32)colors & 127;
                comment.anxw().aafu(BorderEdge.Left).azts(context.stv().que(colorIndex));
            }
            if ((flags & 2048) == 0)
            {
                comment.anxw().aafu(BorderEdge.Right).aztr((BorderSide3)((lineStyles & 240) >> 4));
                colorIndex = ((Int32)colors & 16256) >> 7;
                comment.anxw().aafu(BorderEdge.Right).azts(context.stv().que(colorIndex));
            }

            Boolean diagonalDown = (colors & 16384) != 0;
            Boolean diagonalUp = (colors & 32768) != 0;
            // The next 32 bits hold the top colour in bits 0–6, the bottom colour in 7–13, a
            // diagonal colour in 14–20 and a diagonal style in 21–24. Both diagonals share that
            // colour and style.
            colors = BitConverter.ToUInt32(data, offset + 4);

            if ((flags & 4096) == 0)
            {
                comment.anxw().aafu(BorderEdge.Top).aztr((BorderSide3)((lineStyles & 3840) >> 8));
                colorIndex = (Int32)colors & 127;
                comment.anxw().aafu(BorderEdge.Top).azts(context.stv().que(colorIndex));
            }
            if ((flags & 8192) == 0)
            {
                comment.anxw().aafu(BorderEdge.Bottom).aztr((BorderSide3)((lineStyles & 61440) >> 12));
                colorIndex = ((Int32)colors & 16256) >> 7;
                comment.anxw().aafu(BorderEdge.Bottom).azts(context.stv().que(colorIndex));
            }
            if ((flags & 16384) == 0 && diagonalDown)
            {
                comment.anxw().aafu(BorderEdge.DiagonalDown).aztr((BorderSide3)((colors & 31457280) >> 21));
                colorIndex = ((Int32)colors & 2080768) >> 14;
                comment.anxw().aafu(BorderEdge.DiagonalDown).azts(context.stv().que(colorIndex));
            }
            if ((flags & 32768) == 0 && diagonalUp)
            {
                comment.anxw().aafu(BorderEdge.DiagonalUp).aztr((BorderSide3)((colors & 31457280) >> 21));
                colorIndex = ((Int32)colors & 2080768) >> 14;
                comment.anxw().aafu(BorderEdge.DiagonalUp).azts(context.stv().que(colorIndex));
            }
            offset += 8;
        }

        if ((flags & 536870912) != 0)
        {
            if ((flags & 65536) == 0)
            {
                // The fill style is the top six bits of byte 1.
                comment.anxr((FillStyle)(data[offset + 1] >> 2));
            }
            Int32 fillColor = 0;
            if ((flags & 131072) == 0)
            {
                fillColor = data[offset + 2] & 127;
                comment.anxr(context.stv().que(fillColor));
            }
            if ((flags & 262144) == 0)
            {
                // The second colour comes from bits 7–13 of the 16-bit word that starts at the
                // same byte as the first colour.
                fillColor = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
                comment.anxo(context.stv().que(fillColor));
            }
            offset += 4;
        }

        if ((flags & 1073741824) != 0)
        {
            if ((flags & 256) == 0)
            {
                // Bit 0 and bit 1 of the first byte each apply only if flags bit 256 or 512 is
                // clear.
                comment.anyt((data[offset] & 1) != 0);
            }
            if ((flags & 512) == 0)
            {
                comment.anyj((data[offset] & 2) != 0);
            }
            offset += 2;
        }
        return offset;
    }

    // 截取字符串内容
    private static string ReadPrefixedString(byte[] data, ref Int32 offset)
    {
        string text = null;
        // The count is in characters, not bytes. A non-zero byte at offset+2 selects UTF-16. For
        // example, 5 UTF-16 characters move offset by 3 + 10 = 13.
        Int32 length = BitConverter.ToUInt16(data, offset);

        if (data[offset + 2] != 0)
        {
            text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
            offset += 3 + length * 2;
        }
        else
        {
            text = Encoding.ASCII.GetString(data, offset + 3, length);
            offset += 3 + length;
        }

        return text;
    }

    private byte[] BuildPayload(RecordReader4 reader)
    {
        agfm(reader);
        // The first record is kept whole, including its 12-byte header. Each following record with
        // id 2165 adds only the bytes after its first 12.
        byte[] payload = agez;
        agew = reader.badb(agey);

        while (agew == 2165)
        {
            agfm(reader);
            // For example, a 100-byte payload plus a 40-byte continuation gives 100 + 40 - 12 =
            // 128 bytes.
            byte[] combined = new byte[payload.Length + agex - 12];
            Array.Copy(payload, 0, combined, 0, payload.Length);
            Array.Copy(agez, 12, combined, payload.Length, agex - 12);
            payload = combined;
            agew = reader.badb(agey);
        }

        // This call follows the last badb result, which was not 2165, and steps the reader back by
        // two before returning.
        reader.bada(-2);
        return payload;
    }

    // 根据字符串信息，生成对应的字符串对象
    private void ParseStringTable(EntryHash entry, RecordReader4 reader, byte[] identifier)
    {
        agfm(reader);
        Int32 position = 12;

        // The 16-byte identifier check runs only if at least 29 bytes are present. When identifier
        // is null, the 16 bytes must all be zero to be skipped.
        if (position + 16 < agex)
        {
            Boolean matched = true;
            if (identifier != null)
            {
                // 匹配字符串
                for (Int32 index = 0; index < 16; index++)
                {
                    if (agez[position + index] != identifier[index])
                    {
                        matched = false;
                        break;
                    }
                }
            }
            else
            {
                for (Int32 index = 0; index < 16; index++)
                {
                    if (agez[position + index] != 0)
                    {
                        matched = false;
                        break;
                    }
                }
            }
            // If the bytes do not match, they are not skipped, and parsing goes on at byte 12.
            if (matched)
            {
                position += 16;
            }
        }

        // One byte is stored, but two are skipped.
        entry.vmr(agez[position]);
        position += 2;
        UInt16 firstLength = BitConverter.ToUInt16(agez, position);
        UInt16 secondLength = BitConverter.ToUInt16(agez, position + 2);
        UInt16 thirdLength = BitConverter.ToUInt16(agez, position + 4);
        UInt16 fourthLength = BitConverter.ToUInt16(agez, position + 6);
        position += 8;

        // These four lengths only decide whether a string is present. ReadPrefixedString reads its
        // own length again. The strings must be read in this order because each one moves position
        // forward. Note that the third string goes to vmk and the fourth to vmj.
        if (firstLength != 0)
        {
            string first = ReadPrefixedString(agez, ref position);
            entry.vmh = new string[3];
            EntryHash.vmr(first, entry.vmh);
        }
        if (secondLength != 0)
        {
            string second = ReadPrefixedString(agez, ref position);
            entry.vmi = new string[3];
            EntryHash.vmr(second, entry.vmi);
        }
        if (thirdLength != 0)
        {
            string third = ReadPrefixedString(agez, ref position);
            entry.vmk = new string[3];
            EntryHash.vmr(third, entry.vmk);
        }
        if (fourthLength != 0)
        {
            string fourth = ReadPrefixedString(agez, ref position);
            entry.vmj = new string[3];
            EntryHash.vmr(fourth, entry.vmj);
        }
    }

    private void ReadNameValuePairs(RecordReader4 reader)
    {
        agfm(reader);
        // valueLength is a byte count of UTF-16 text. nameLength is a single byte, and the name
        // starts at byte 7.
        Int32 valueLength = BitConverter.ToInt32(agez, 2);
        Int32 nameLength = agez[6];

        if (nameLength + 7 > agex || valueLength < 0)
        {
            return;
        }

        string name = Encoding.ASCII.GetString(agez, 7, nameLength);
        Int32 position = 7 + nameLength;
        Int32 available = agex - position;
        string value;

        if (valueLength <= available)
        {
            value = Encoding.Unicode.GetString(agez, position, valueLength);
        }
        else
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                buffer.Write(agez, position, available);
                // From here on, position counts the value bytes gathered so far, not an index into
                // agez.
                position = available;

                // Each continuation record with id 1084 or 60 adds at most the bytes still
                // missing. For example, with valueLength 10000, agex 8224 and a 10-byte name, the
                // first record gives 8207 bytes and the next gives 1793. Any other id stops the
                // loop and keeps the value gathered so far.
                while (position < valueLength)
                {
                    agew = reader.badb(agey);
                    if (agew != 1084 && agew != 60)
                    {
                        break;
                    }
                    agfm(reader);
                    Int32 count = Math.Min(agex, valueLength - position);
                    buffer.Write(agez, 0, count);
                    position += count;
                }

                // GetBuffer may be longer than the written data, so only buffer.Length bytes are
                // decoded.
                value = Encoding.Unicode.GetString(buffer.GetBuffer(), 0, (Int32)buffer.Length);
            }
        }

        ager.lkw().aage(name, value);
    }
}
