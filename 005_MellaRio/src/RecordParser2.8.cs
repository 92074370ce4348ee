/*
 * Decodes packed binary style and record data into the document's objects. DecodeRecords reads a
 * 32-bit group mask at the given offset. For each group bit set, it reads a fixed-size block and
 * pushes the fields onto a CellStyle2, resolving colour indexes through the palette lookup that
 * workbook.tdh() returns. The instance methods all start with ahfa(stream) and then read the
 * shared fields ahen, ahel, ahem and recordId. ReadPayload merges records with id 2165 into one
 * array, ReadStringTables fills up to four string arrays on a CellFormat11, and ReadEntry stores a
 * name/value pair whose value may span later records.
 */
using System;
using System.IO;
using System.Text;

internal partial class RecordParser2
{
    /// <summary>
    /// Returns the offset just past everything consumed: the 6-byte header, plus 118, 8, 8, 4 and 2
    /// bytes for each group present, plus any text. The groups are always read in this fixed order,
    /// so reordering them would misalign every later read. Inside the font group a field is skipped
    /// when its own word is nonzero. In the later groups a low mask bit that is set means its field
    /// is absent.
    /// </summary>
    internal static int DecodeRecords(byte[] data, int offset, CellStyle2 style)
    {
        Workbook2 workbook = style.apcm();
        uint mask = BitConverter.ToUInt32(data, offset);
        offset += 4;
        ushort flags = BitConverter.ToUInt16(data, offset);
        // Bit 0 of the first flag byte chooses between a string stored inline and a string looked
        // up by index.
        bool hasInlineText = (data[offset] & 1) != 0;
        offset += 2;
        // A zero mask means no groups follow, so only the header is consumed: an offset of 10
        // returns 16.
        if (mask == 0u)
        {
            return offset;
        }
        // Bit 25 marks the text group.
        if ((mask & 33554432u) != 0u)
        {
            if (hasInlineText)
            {
                // This word only says whether a string follows. The string carries its own length
                // word, which ReadPrefixedString reads before advancing offset past it. A zero
                // word consumes just these two bytes.
                int length = (int)BitConverter.ToUInt16(data, offset);
                offset += 2;
                if (length > 0)
                {
                    style.apcb(RecordParser2.ReadPrefixedString(data, ref offset));
                }
            }
            else
            {
                // The index is the second byte of a two-byte field. The loop stops at the first
                // record in workbook.tet() with that index and passes its text on only if the text
                // is non-empty. The index itself is passed to apcb whether or not a match is
                // found.
                int index = (int)data[offset + 1];
                for (int i = 0; i < workbook.tet().Count; i++)
                {
                    StringRecord2 record = (StringRecord2)workbook.tet()[i];
                    if (record.GetIndex() == index)
                    {
                        if (record.GetText() != null && record.GetText() != "")
                        {
                            style.apcb(record.GetText());
                        }
                        break;
                    }
                }
                style.apcb(index);
                offset += 2;
            }
        }
        // Bit 26 marks a 118-byte block. The words at +92, +96 and +100, and bits 1 and 7 of byte
        // +88, are zero when the matching field is present.
        if ((mask & 67108864u) != 0u)
        {
            bool escapementSet = BitConverter.ToInt32(data, offset + 92) == 0;
            bool underlineSet = BitConverter.ToInt32(data, offset + 96) == 0;
            bool weightSet = BitConverter.ToInt32(data, offset + 100) == 0;
            bool italicSet = (data[offset + 88] & 2) == 0;
            bool strikeoutSet = (data[offset + 88] & 128) == 0;
            // A value of -1 means absent. Otherwise the value is integer-divided by 20 and
            // truncated to short: both 240 and 250 give 12.
            int value = BitConverter.ToInt32(data, offset + 64);
            if (value != -1)
            {
                style.apdg().xqy((int)(short)(value / 20));
            }
            if (italicSet)
            {
                style.apdg().xqm((data[offset + 68] & 2) != 0);
            }
            if (weightSet)
            {
                style.apdg().xqk((int)BitConverter.ToUInt16(data, offset + 72));
            }
            if (strikeoutSet)
            {
                style.apdg().xqk((data[offset + 68] & 128) != 0);
            }
            if (escapementSet)
            {
                // Only codes 1 and 2 change the style; any other code leaves it as it was.
                switch (BitConverter.ToInt16(data, offset + 74))
                {
                case 1:
                    style.apdg().xqy(true);
                    break;

                case 2:
                    style.apdg().xra(true);
                    break;
                }
            }
            if (underlineSet)
            {
                // Codes other than 0, 1, 2, 33 and 34 apply nothing.
                switch (BitConverter.ToInt16(data, offset + 76))
                {
                case 0:
                    style.apdg().xqp(ColorKind.None);
                    break;

                case 1:
                    style.apdg().xqp(ColorKind.Single);
                    break;

                case 2:
                    style.apdg().xqp(ColorKind.Double);
                    break;

                case 33:
                    style.apdg().xqp(ColorKind.SingleAccounting);
                    break;

                case 34:
                    style.apdg().xqp(ColorKind.DoubleAccounting);
                    break;
                }
            }
            // The word at +80 is mapped through the palette lookup rcy unless it is -1.
            value = BitConverter.ToInt32(data, offset + 80);
            if (value != -1)
            {
                style.apdg().xqp(workbook.tdh().rcy(value));
            }
            // The whole block is skipped, however many of its fields were applied.
            offset += 118;
        }
        // Bit 27 marks an 8-byte block. Each field is read only when its low mask bit is clear.
        if ((mask & 134217728u) != 0u)
        {
            if ((mask & 1u) == 0u)
            {
                // The low three bits of byte 0 go to ToRecordType with false, and bits 4 to 6 with
                // true. For example, the byte 0x23 gives 3 and 2.
                style.apcb(CodeConverter.ToRecordType(data[offset] & 7, false));
            }
            if ((mask & 2u) == 0u)
            {
                style.apcb(CodeConverter.ToRecordType((data[offset] & 112) >> 4, true));
            }
            if ((mask & 4u) == 0u)
            {
                style.apcb((data[offset] & 8) != 0);
            }
            if ((mask & 8u) == 0u)
            {
                style.apcy((int)data[offset + 1]);
            }
            if ((mask & 32u) == 0u)
            {
                // The low nibble of byte +2 is used only when byte +4 is 255. Otherwise byte +4
                // goes to apce instead, so a rotation of 45 passes 45 and the indent is dropped.
                int indent = data[offset + 2] & 15;
                int rotation = (int)data[offset + 4];
                if (rotation == 255)
                {
                    style.apce(indent);
                }
                else
                {
                    style.apce(rotation);
                }
            }
            if ((mask & 64u) == 0u)
            {
                style.apcw((data[offset + 2] & 16) != 0);
            }
            // Unlike the other fields in this group, this one requires mask bit 31 to be set. The
            // top two bits of byte +2 choose the kind, and the value 3 applies nothing.
            if ((mask & 2147483648u) != 0u)
            {
                switch ((data[offset + 2] & 192) >> 6)
                {
                case 0:
                    style.apce(ProtectionKind.Context);
                    break;

                case 1:
                    style.apce(ProtectionKind.LeftToRight);
                    break;

                case 2:
                    style.apce(ProtectionKind.RightToLeft);
                    break;
                }
            }
            offset += 8;
        }
        // Bit 28 marks an 8-byte border block. Flag bit 2 sets abae on apcl() before any side is
        // read.
        if ((mask & 268435456u) != 0u)
        {
            if ((flags & 4) != 0)
            {
                style.apcl().abae = true;
            }
            // Holds four 4-bit line styles: left in bits 0-3, right in 4-7, top in 8-11 and bottom
            // in 12-15. For example, 0x2131 gives left 1, right 3, top 1 and bottom 2.
            ushort lineStyles = BitConverter.ToUInt16(data, offset);
            // The first colour word packs the left colour in bits 0-6 and the right colour in bits
            // 7-13. Bits 14 and 15 become the two diagonal flags below.
            uint colors = BitConverter.ToUInt16(data, offset + 2);
            int colorIndex;
            if ((mask & 1024u) == 0u)
            {
                style.apcl().abai(BorderSide.Left).bbcf((PatternKind)(lineStyles & 15));
                colorIndex = (int)colors & 127;
                style.apcl().abai(BorderSide.Left).bbce(workbook.tdh().rcy(colorIndex));
            }
            if ((mask & 2048u) == 0u)
            {
                style.apcl().abai(BorderSide.Right).bbcf((PatternKind)((lineStyles & 240) >> 4));
                colorIndex = ((int)colors & 16256) >> 7;
                style.apcl().abai(BorderSide.Right).bbce(workbook.tdh().rcy(colorIndex));
            }
            bool diagonalDown = (colors & 16384u) != 0u;
            bool diagonalUp = (colors & 32768u) != 0u;
            // colors now holds the second 32-bit word. It packs the top colour in bits 0-6, the
            // bottom colour in 7-13, the diagonal colour in 14-20 and the diagonal style in 21-24.
            // Both diagonals share that colour and style.
            colors = BitConverter.ToUInt32(data, offset + 4);
            if ((mask & 4096u) == 0u)
            {
                style.apcl().abai(BorderSide.Top).bbcf((PatternKind)((lineStyles & 3840) >> 8));
                colorIndex = (int)colors & 127;
                style.apcl().abai(BorderSide.Top).bbce(workbook.tdh().rcy(colorIndex));
            }
            if ((mask & 8192u) == 0u)
            {
                style.apcl().abai(BorderSide.Bottom).bbcf((PatternKind)((lineStyles & 61440) >> 12));
                colorIndex = ((int)colors & 16256) >> 7;
                style.apcl().abai(BorderSide.Bottom).bbce(workbook.tdh().rcy(colorIndex));
            }
            // A diagonal is written only when its flag from the first word is set and its mask bit
            // is clear.
            if ((mask & 16384u) == 0u && diagonalDown)
            {
                style.apcl().abai(BorderSide.DiagonalDown).bbcf((PatternKind)(int)((colors & 31457280u) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                style.apcl().abai(BorderSide.DiagonalDown).bbce(workbook.tdh().rcy(colorIndex));
            }
            if ((mask & 32768u) == 0u && diagonalUp)
            {
                style.apcl().abai(BorderSide.DiagonalUp).bbcf((PatternKind)(int)((colors & 31457280u) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                style.apcl().abai(BorderSide.DiagonalUp).bbce(workbook.tdh().rcy(colorIndex));
            }
            offset += 8;
        }
        // Bit 29 marks a 4-byte block. Its kind comes from the top six bits of byte +1.
        if ((mask & 536870912u) != 0u)
        {
            if ((mask & 65536u) == 0u)
            {
                style.apce((ValueKind2)(data[offset + 1] >> 2));
            }
            int paletteIndex;
            if ((mask & 131072u) == 0u)
            {
                // Byte +2 supplies the low seven bits here, while the next field takes bits 7-13
                // of the word at +2. The two palette indexes therefore share that word.
                paletteIndex = data[offset + 2] & 127;
                style.apcb(workbook.tdh().rcy(paletteIndex));
            }
            if ((mask & 262144u) == 0u)
            {
                paletteIndex = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
                style.apce(workbook.tdh().rcy(paletteIndex));
            }
            offset += 4;
        }
        // Bit 30 marks a 2-byte block whose two low bits of byte 0 are each read when their mask
        // bit (8 or 9) is clear.
        if ((mask & 1073741824u) != 0u)
        {
            if ((mask & 256u) == 0u)
            {
                style.apcl((data[offset] & 1) != 0);
            }
            if ((mask & 512u) == 0u)
            {
                style.apds((data[offset] & 2) != 0);
            }
            offset += 2;
        }
        return offset;
    }

    /// <summary>
    /// Reads a 16-bit character count and then a flag byte. A zero flag means one ASCII byte per
    /// character; otherwise the text is UTF-16LE with two bytes each. Offset moves past the 3
    /// header bytes plus the data, so a Unicode count of 5 advances it by 13.
    /// </summary>
    private static string ReadPrefixedString(byte[] data, ref int offset)
    {
        int length = (int)BitConverter.ToUInt16(data, offset);
        string text;
        if (data[offset + 2] == 0)
        {
            text = Encoding.ASCII.GetString(data, offset + 3, length);
            offset += 3 + length;
        }
        else
        {
            text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
            offset += 3 + length * 2;
        }
        return text;
    }

    /// <summary>
    /// Starts from the current record's bytes. While the next id from bblo is 2165, it appends each
    /// follow-on record's bytes after their 12-byte header. For example, a 40-byte first array
    /// followed by one record of length 30 yields 58 bytes.
    /// </summary>
    private byte[] ReadPayload(RecordStream stream)
    {
        this.ahfa(stream);
        byte[] array = this.ahen;
        this.recordId = stream.bblo(this.ahem);
        while (this.recordId == 2165)
        {
            this.ahfa(stream);
            byte[] combined = new byte[array.Length + (int)this.ahel - 12];
            Array.Copy(array, 0, combined, 0, array.Length);
            Array.Copy(this.ahen, 12, combined, array.Length, (int)this.ahel - 12);
            array = combined;
            this.recordId = stream.bblo(this.ahem);
        }
        // Runs after the id that ended the loop has been read, moving the stream position back by
        // two.
        stream.bblm(-2);
        return array;
    }

    /// <summary>
    /// After a 12-byte header, a 16-byte block is skipped when it equals marker, or is all zero
    /// when marker is null. The check runs only when the record holds more than 28 bytes.
    /// </summary>
    private void ReadStringTables(CellFormat11 format, RecordStream stream, byte[] marker)
    {
        this.ahfa(stream);
        int offset = 12;
        if (offset + 16 < (int)this.ahel)
        {
            bool matches = true;
            if (marker != null)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (this.ahen[offset + i] != marker[i])
                    {
                        matches = false;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    if (this.ahen[offset + i] != 0)
                    {
                        matches = false;
                        break;
                    }
                }
            }
            if (matches)
            {
                offset += 16;
            }
        }
        // One byte goes to format.wgx and the byte after it is skipped.
        format.wgx(this.ahen[offset]);
        offset += 2;
        // These four words only say whether each string is present. Each present string is reread
        // in order with its own length word and flag byte, so an absent string simply shifts the
        // ones after it forward.
        int firstLength = (int)BitConverter.ToUInt16(this.ahen, offset);
        int secondLength = (int)BitConverter.ToUInt16(this.ahen, offset + 2);
        int thirdLength = (int)BitConverter.ToUInt16(this.ahen, offset + 4);
        int fourthLength = (int)BitConverter.ToUInt16(this.ahen, offset + 6);
        offset += 8;
        if (firstLength != 0)
        {
            firstLength = (int)BitConverter.ToUInt16(this.ahen, offset);
            offset += 2;
            string text;
            // A nonzero flag byte means UTF-16LE with two bytes per character; zero means one
            // ASCII byte each.
            if (this.ahen[offset] != 0)
            {
                text = Encoding.Unicode.GetString(this.ahen, offset + 1, firstLength * 2);
                offset += 1 + firstLength * 2;
            }
            else
            {
                text = Encoding.ASCII.GetString(this.ahen, offset + 1, firstLength);
                offset += 1 + firstLength;
            }
            // Each string fills a new three-slot array through CellFormat11.wgx.
            format.wgn = new string[3];
            CellFormat11.wgx(text, format.wgn);
        }
        if (secondLength != 0)
        {
            secondLength = (int)BitConverter.ToUInt16(this.ahen, offset);
            offset += 2;
            string text;
            if (this.ahen[offset] != 0)
            {
                text = Encoding.Unicode.GetString(this.ahen, offset + 1, secondLength * 2);
                offset += 1 + secondLength * 2;
            }
            else
            {
                text = Encoding.ASCII.GetString(this.ahen, offset + 1, secondLength);
                offset += 1 + secondLength;
            }
            format.wgo = new string[3];
            CellFormat11.wgx(text, format.wgo);
        }
        if (thirdLength != 0)
        {
            thirdLength = (int)BitConverter.ToUInt16(this.ahen, offset);
            offset += 2;
            string text;
            if (this.ahen[offset] != 0)
            {
                text = Encoding.Unicode.GetString(this.ahen, offset + 1, thirdLength * 2);
                offset += 1 + thirdLength * 2;
            }
            else
            {
                text = Encoding.ASCII.GetString(this.ahen, offset + 1, thirdLength);
                offset += 1 + thirdLength;
            }
            format.wgq = new string[3];
            CellFormat11.wgx(text, format.wgq);
        }
        if (fourthLength != 0)
        {
            fourthLength = (int)BitConverter.ToUInt16(this.ahen, offset);
            offset += 2;
            string text;
            if (this.ahen[offset] != 0)
            {
                text = Encoding.Unicode.GetString(this.ahen, offset + 1, fourthLength * 2);
                offset += 1 + fourthLength * 2;
            }
            else
            {
                text = Encoding.ASCII.GetString(this.ahen, offset + 1, fourthLength);
                offset += 1 + fourthLength;
            }
            format.wgp = new string[3];
            CellFormat11.wgx(text, format.wgp);
        }
    }

    /// <summary>
    /// Reads a byte length at bytes 2-5, a name length at byte 6 and an ASCII name from byte 7
    /// onward. Nothing is stored unless the length is non-negative and the name fits within ahel.
    /// </summary>
    private void ReadEntry(RecordStream stream)
    {
        this.ahfa(stream);
        int length = BitConverter.ToInt32(this.ahen, 2);
        int nameLength = (int)this.ahen[6];
        if (length >= 0 && 7 + nameLength <= (int)this.ahel)
        {
            string name = Encoding.ASCII.GetString(this.ahen, 7, nameLength);
            int position = 7 + nameLength;
            int available = (int)this.ahel - position;
            string value = "";
            // length counts bytes of UTF-16LE, so the value fits in this record when it is no more
            // than the bytes left after the name.
            if (length <= available)
            {
                value = Encoding.Unicode.GetString(this.ahen, position, length);
            }
            else
            {
                using (MemoryStream buffer = new MemoryStream())
                {
                    buffer.Write(this.ahen, position, available);
                    // From here on, position counts value bytes gathered so far rather than an
                    // index into ahen.
                    position = available;
                    // Keeps taking bytes from records with id 1084 or 60, reading from their start
                    // and stopping at the remaining length. Any other id ends the loop and leaves
                    // a shorter value.
                    while (position < length)
                    {
                        this.recordId = stream.bblo(this.ahem);
                        if (this.recordId != 1084 && this.recordId != 60)
                        {
                            break;
                        }
                        this.ahfa(stream);
                        int count = Math.Min((int)this.ahel, length - position);
                        buffer.Write(this.ahen, 0, count);
                        position += count;
                    }
                    // GetBuffer can return a larger array than was written, so only buffer.Length
                    // bytes are decoded.
                    value = Encoding.Unicode.GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
                }
            }
            this.ahef.lrn().abav(name, value);
        }
    }
}
