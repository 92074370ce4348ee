/*
 * Reads binary formatting and name records into chart series, cell reader and archive objects.
 * DecodeInstructions walks a byte array from a given offset. A 32-bit flag word decides which
 * blocks follow, each field is applied to a ChartSeries, and the method returns the offset just
 * past what it consumed. The instance methods share state: each calls ReadPayload first and then
 * indexes this.pdf up to this.payloadLength. ReadPayload2 and ReadHeader4 also read the following
 * record id through stream.ᜀ(headerBuffer), and may pull in more records to join continued data.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

internal partial class RecordParser2
{
    /// <summary>
    /// Blocks are read in a fixed order: the optional format (variable length), a 118-byte block,
    /// an 8-byte block, another 8-byte block, a 4-byte block and a 2-byte block. For example, if
    /// flags has only 536870912 set, the offset moves 6 for the header and then 4, so the result is
    /// offset + 10.
    /// </summary>
    internal static int DecodeInstructions(byte[] data, int offset, ChartSeries series)
    {
        WorkbookContext4 context = series.ᜫ();
        uint flags = BitConverter.ToUInt32(data, offset);
        offset += 4;
        ushort options = BitConverter.ToUInt16(data, offset);
        // Tests the low bit of the options word's first byte; no bytes are consumed here.
        bool hasInlineFormat = (data[offset] & 1) != 0;
        offset += 2;
        // No block bits set means nothing follows the 6-byte header.
        if (flags == 0U)
            return offset;
        if ((flags & 33554432U) != 0U)
        {
            // After the 2-byte length is skipped, ReadString reads its own 2-byte count, an
            // encoding byte and the characters from the advanced offset, and moves offset past
            // them.
            if (hasInlineFormat)
            {
                int length = BitConverter.ToUInt16(data, offset);
                offset += 2;
                if (length > 0)
                    series.ᜃ(ReadString(data, ref offset));
            }
            else
            {
                // Only the second byte is the index; both bytes are consumed below.
                int formatIndex = data[offset + 1];
                // The search stops at the first entry whose ᜀ() equals the index, and null or
                // empty text is ignored. series.ᜀ(formatIndex) is set even when no entry matches.
                for (int index = 0; index < context.jvf().Count; ++index)
                {
                    CellFormat3 format = (CellFormat3)context.jvf()[index];
                    if (format.ᜀ() == formatIndex)
                    {
                        if (format.ᜁ() != null && format.ᜁ() != "")
                            series.ᜃ(format.ᜁ());
                        break;
                    }
                }
                series.ᜀ(formatIndex);
                offset += 2;
            }
        }
        if ((flags & 67108864U) != 0U)
        {
            // The words at +92, +96 and +100 and bits 1 and 7 of byte +88 act as gates: a field is
            // applied only when its gate is zero or clear. All reads use fixed positions inside
            // the block, and offset moves only once, after the block.
            bool escapementSet = BitConverter.ToInt32(data, offset + 92) == 0;
            bool underlineSet = BitConverter.ToInt32(data, offset + 96) == 0;
            bool weightSet = BitConverter.ToInt32(data, offset + 100) == 0;
            bool italicSet = (data[offset + 88] & 2) == 0;
            bool strikeoutSet = (data[offset + 88] & 128) == 0;
            int value = BitConverter.ToInt32(data, offset + 64);
            // -1 means absent. Otherwise the value is divided by 20 and narrowed to short, so 240
            // gives 12.
            if (value != -1)
                series.sqa().ᜄ((int)(short)(value / 20));
            if (italicSet)
                series.sqa().ᜃ((data[offset + 68] & 2) != 0);
            if (weightSet)
                series.sqa().ᜃ((int)BitConverter.ToUInt16(data, offset + 72));
            if (strikeoutSet)
                series.sqa().ᜁ((data[offset + 68] & 128) != 0);
            if (escapementSet)
            {
                // Codes other than 1 and 2 leave the series unchanged.
                switch (BitConverter.ToInt16(data, offset + 74))
                {
                    case 1:
                        series.sqa().ᜇ(true);
                        break;
                    case 2:
                        series.sqa().ᜀ(true);
                        break;
                }
            }
            if (underlineSet)
            {
                // Only codes 0, 1, 2, 33 and 34 are mapped; any other code is ignored.
                switch (BitConverter.ToInt16(data, offset + 76))
                {
                    case 0:
                        series.sqa().ᜀ(AlignmentKind2.ᜀ);
                        break;
                    case 1:
                        series.sqa().ᜀ(AlignmentKind2.ᜁ);
                        break;
                    case 2:
                        series.sqa().ᜀ(AlignmentKind2.ᜂ);
                        break;
                    case 33:
                        series.sqa().ᜀ(AlignmentKind2.ᜃ);
                        break;
                    case 34:
                        series.sqa().ᜀ(AlignmentKind2.ᜄ);
                        break;
                }
            }
            // A palette index, resolved through context.juq().ᜃ; -1 skips it.
            value = BitConverter.ToInt32(data, offset + 80);
            if (value != -1)
                series.sqa().ᜀ(context.juq().ᜃ(value));
            offset += 118;
        }
        // Inside this block, flag bits 1, 2, 4, 8, 32 and 64 have the opposite sense to the block
        // bits: a clear bit means the field is applied.
        if ((flags & 134217728U) != 0U)
        {
            if ((flags & 1U) == 0U)
                series.ᜁ(ErrorConverter.ᜀ(data[offset] & 7, false));
            if ((flags & 2U) == 0U)
                series.ᜁ(ErrorConverter.ᜀ((data[offset] & 112) >> 4, true));
            if ((flags & 4U) == 0U)
                series.ᜌ((data[offset] & 8) != 0);
            if ((flags & 8U) == 0U)
                series.ᜃ((int)data[offset + 1]);
            if ((flags & 32U) == 0U)
            {
                int fallback = data[offset + 2] & 15;
                int indent = data[offset + 4];
                // 255 in byte +4 means the low nibble of byte +2 is used instead. With 255 and
                // 0x13 the result is 3.
                if (indent == 255)
                    series.ᜂ(fallback);
                else
                    series.ᜂ(indent);
            }
            if ((flags & 64U) == 0U)
                series.ᜈ((data[offset + 2] & 16) != 0);
            // Unlike the neighbouring tests, this one acts when the bit is set. The top two bits
            // of byte +2 are used, and value 3 is ignored.
            if ((flags & 2147483648U) != 0U)
            {
                switch ((data[offset + 2] & 192) >> 6)
                {
                    case 0:
                        series.ᜀ(sprỢ.ᜀ);
                        break;
                    case 1:
                        series.ᜀ(sprỢ.ᜁ);
                        break;
                    case 2:
                        series.ᜀ(sprỢ.ᜂ);
                        break;
                }
            }
            offset += 8;
        }
        if ((flags & 268435456U) != 0U)
        {
            // Bit 2 of options sets msj whether or not any border entry below is applied.
            if ((options & 4) != 0)
                series.ᜑ().msj = true;
            // lineStyles holds four 4-bit styles (bits 0–3, 4–7, 8–11, 12–15) for entries ᜃ, ᜄ, ᜅ
            // and ᜀ. The first 16-bit colors word holds two 7-bit indices (bits 0–6 and 7–13), and
            // its bits 14 and 15 gate the two diagonal entries. For 0x0405 the indices are 5 and
            // (0x0400 >> 7) = 8.
            ushort lineStyles = BitConverter.ToUInt16(data, offset);
            uint colors = BitConverter.ToUInt16(data, offset + 2);
            int colorIndex;
            if ((flags & 1024U) == 0U)
            {
                series.ᜑ().ᜀ(AccessFlags.ᜃ).ᜁ((ResultCode)(lineStyles & 15));
                colorIndex = (int)colors & 127;
                series.ᜑ().ᜀ(AccessFlags.ᜃ).ᜀ(context.juq().ᜃ(colorIndex));
            }
            if ((flags & 2048U) == 0U)
            {
                series.ᜑ().ᜀ(AccessFlags.ᜄ).ᜁ((ResultCode)((lineStyles & 240) >> 4));
                colorIndex = ((int)colors & 16256) >> 7;
                series.ᜑ().ᜀ(AccessFlags.ᜄ).ᜀ(context.juq().ᜃ(colorIndex));
            }
            bool diagonalDown = (colors & 16384U) != 0U;
            bool diagonalUp = (colors & 32768U) != 0U;
            // colors is reused as a 32-bit word. Bits 0–6 and 7–13 give the next pair of indices,
            // and bits 14–20 (color) and 21–24 (style) are shared by both diagonal entries. The
            // gate bits were saved above because this assignment overwrites them.
            colors = BitConverter.ToUInt32(data, offset + 4);
            if ((flags & 4096U) == 0U)
            {
                series.ᜑ().ᜀ(AccessFlags.ᜅ).ᜁ((ResultCode)((lineStyles & 3840) >> 8));
                colorIndex = (int)colors & 127;
                series.ᜑ().ᜀ(AccessFlags.ᜅ).ᜀ(context.juq().ᜃ(colorIndex));
            }
            if ((flags & 8192U) == 0U)
            {
                series.ᜑ().ᜀ(AccessFlags.ᜀ).ᜁ((ResultCode)((lineStyles & 61440) >> 12));
                colorIndex = ((int)colors & 16256) >> 7;
                series.ᜑ().ᜀ(AccessFlags.ᜀ).ᜀ(context.juq().ᜃ(colorIndex));
            }
            // A diagonal entry is applied only when its flag bit is clear and its gate bit was
            // set.
            if ((flags & 16384U) == 0U && diagonalDown)
            {
                series.ᜑ().ᜀ(AccessFlags.ᜁ).ᜁ((ResultCode)(int)((colors & 31457280U) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                series.ᜑ().ᜀ(AccessFlags.ᜁ).ᜀ(context.juq().ᜃ(colorIndex));
            }
            if ((flags & 32768U) == 0U && diagonalUp)
            {
                series.ᜑ().ᜀ(AccessFlags.ᜂ).ᜁ((ResultCode)(int)((colors & 31457280U) >> 21));
                colorIndex = ((int)colors & 2080768) >> 14;
                series.ᜑ().ᜀ(AccessFlags.ᜂ).ᜀ(context.juq().ᜃ(colorIndex));
            }
            offset += 8;
        }
        // The fields overlap: the first color is the low 7 bits of byte +2, and the second is bits
        // 7–13 of the 16-bit word starting at the same byte.
        if ((flags & 536870912U) != 0U)
        {
            if ((flags & 65536U) == 0U)
                series.ᜀ((CellAlignment)(data[offset + 1] >> 2));
            int patternColor;
            if ((flags & 131072U) == 0U)
            {
                patternColor = data[offset + 2] & 127;
                series.ᜀ(context.juq().ᜃ(patternColor));
            }
            if ((flags & 262144U) == 0U)
            {
                patternColor = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
                series.ᜁ(context.juq().ᜃ(patternColor));
            }
            offset += 4;
        }
        // Bits 0 and 1 of the first byte, each applied only when flag bit 256 or 512 is clear.
        if ((flags & 1073741824U) != 0U)
        {
            if ((flags & 256U) == 0U)
                series.ᜍ((data[offset] & 1) != 0);
            if ((flags & 512U) == 0U)
                series.ᜊ((data[offset] & 2) != 0);
            offset += 2;
        }
        return offset;
    }

    /// <summary>
    /// The layout is a 2-byte character count, one encoding byte, then the characters. A nonzero
    /// encoding byte means UTF-16 at 2 bytes per character, otherwise ASCII at 1. A count of 4 in
    /// UTF-16 advances offset by 3 + 8 = 11.
    /// </summary>
    private static string ReadString(byte[] data, ref int offset)
    {
        int num1 = BitConverter.ToUInt16(data, offset);
        string @string = (string) null;
        if (data[offset + 2] != (byte)0)
        {
            @string = System.Text.Encoding.Unicode.GetString(data, offset + 3, num1 * 2);
            offset = offset + (3 + num1 * 2);
        }
        else
        {
            @string = System.Text.Encoding.ASCII.GetString(data, offset + 3, num1);
            offset = offset + (3 + num1);
        }
        return @string;
    }

    /// <summary>
    /// Returns the current payload. If the next record id is 2165, that record's payload is
    /// appended without its first 12 bytes. The first buffer is held in numArray1 before the second
    /// ReadPayload so both can be copied. For example, 100 bytes plus a 40-byte follower gives 128
    /// bytes.
    /// </summary>
    byte[] ReadPayload2(RecordStream2 stream)
  {
    byte[] numArray1 = (byte[]) null;
    this.ReadPayload(stream);
    numArray1 = this.pdf;
    this.recordId = stream.ᜀ(this.headerBuffer);
    if ((int) this.recordId == 2165)
    {
      this.ReadPayload(stream);
      byte[] numArray2 = new byte[numArray1.Length + (int) this.payloadLength - 12];
      Array.Copy((Array) numArray1, 0, (Array) numArray2, 0, numArray1.Length);
      Array.Copy((Array) this.pdf, 12, (Array) numArray2, numArray1.Length, (int) this.payloadLength - 12);
      numArray1 = numArray2;
    }
    stream.ᜁ(-2);
    return numArray1;
  }

  /// <summary>
  /// Fills four 3-element string arrays on the reader from the payload, which starts at byte 12.
  /// </summary>
  void ReadNameTable(CellReader reader, RecordStream2 stream, byte[] signature)
  {
    int offset = 12;
    string str1 = (string) null;
    string str2 = (string) null;
    string str3 = (string) null;
    string str4 = (string) null;
    this.ReadPayload(stream);
    // The 16-byte block is checked only when the payload is longer than 28 bytes. It is skipped
    // only if it equals signature, or is all zero when signature is null.
    if (offset + 16 < (int) this.payloadLength)
    {
      bool flag1 = true;
      if (signature != null)
      {
        for (int index = 0; index < 16; ++index)
        {
          if (this.pdf[offset + index] != signature[index])
          {
            flag1 = false;
            break;
          }
        }
      }
      else
      {
        for (int index = 0; index < 16; ++index)
        {
          if (this.pdf[offset + index] != (byte) 0)
          {
            flag1 = false;
            break;
          }
        }
      }
      if (flag1)
        offset += 16;
    }
    // One byte goes to the reader and the next is skipped. Four 16-bit counts follow, and each
    // nonzero count means a string is present.
    reader.ᜀ(this.pdf[offset]);
    int num2 = offset + 2;
    int num3 = (int) BitConverter.ToUInt16(this.pdf, num2);
    int num5 = (int) BitConverter.ToUInt16(this.pdf, num2 + 2);
    int num6 = (int) BitConverter.ToUInt16(this.pdf, num2 + 4);
    int num7 = (int) BitConverter.ToUInt16(this.pdf, num2 + 6);
    int num8 = num2 + 8;
    if (num3 != 0)
    {
      // The header count only marks presence; the real length is read again here, followed by the
      // same encoding-byte layout ReadString uses.
      num3 = (int) BitConverter.ToUInt16(this.pdf, num8);
      num8 += 2;
      if (this.pdf[num8] != (byte) 0)
      {
        str4 = System.Text.Encoding.Unicode.GetString(this.pdf, num8 + 1, num3 * 2);
        num8 += 1 + num3 * 2;
      }
      else
      {
        str4 = System.Text.Encoding.ASCII.GetString(this.pdf, num8 + 1, num3);
        num8 += 1 + num3;
      }
      // Strings are read in the order str4, str2, str3, str1, filling kuj, kuk, kum and kul. This
      // order must match the order of the counts above.
      reader.kuj = new string[3];
      CellReader.ᜀ(str4, reader.kuj);
    }
    if (num5 != 0)
    {
      num5 = (int) BitConverter.ToUInt16(this.pdf, num8);
      num8 += 2;
      if (this.pdf[num8] != (byte) 0)
      {
        str2 = System.Text.Encoding.Unicode.GetString(this.pdf, num8 + 1, num5 * 2);
        num8 += 1 + num5 * 2;
      }
      else
      {
        str2 = System.Text.Encoding.ASCII.GetString(this.pdf, num8 + 1, num5);
        num8 += 1 + num5;
      }
      reader.kuk = new string[3];
      CellReader.ᜀ(str2, reader.kuk);
    }
    if (num6 != 0)
    {
      num6 = (int) BitConverter.ToUInt16(this.pdf, num8);
      num8 += 2;
      if (this.pdf[num8] != (byte) 0)
      {
        str3 = System.Text.Encoding.Unicode.GetString(this.pdf, num8 + 1, num6 * 2);
        num8 += 1 + num6 * 2;
      }
      else
      {
        str3 = System.Text.Encoding.ASCII.GetString(this.pdf, num8 + 1, num6);
        num8 += 1 + num6;
      }
      reader.kum = new string[3];
      CellReader.ᜀ(str3, reader.kum);
    }
    if (num7 != 0)
    {
      num7 = (int) BitConverter.ToUInt16(this.pdf, num8);
      num8 += 2;
      if (this.pdf[num8] != (byte) 0)
      {
        str1 = System.Text.Encoding.Unicode.GetString(this.pdf, num8 + 1, num7 * 2);
        num8 += 1 + num7 * 2;
      }
      else
      {
        str1 = System.Text.Encoding.ASCII.GetString(this.pdf, num8 + 1, num7);
        num8 += 1 + num7;
      }
      reader.kul = new string[3];
      CellReader.ᜀ(str1, reader.kul);
    }
  }

    /// <summary>
    /// Payload layout: an Int32 byte count at 2, an ASCII name length at 6, the name at 7, then the
    /// UTF-16 value bytes.
    /// </summary>
    void ReadHeader4(RecordStream2 stream)
    {
      this.ReadPayload(stream);
      int num1 = BitConverter.ToInt32(this.pdf, 2);
      byte num2 = this.pdf[6];
      // A name that overruns the payload, or a negative count, makes the method return without
      // storing anything.
      if ((int) num2 + 7 > (int) this.payloadLength || num1 < 0)
        return;
      string str = Encoding.ASCII.GetString(this.pdf, 7, (int) num2);
      int srcOffset = 7 + (int) num2;
      int count = (int) this.payloadLength - srcOffset;
      string value;
      if (num1 <= count)
      {
        value = Encoding.Unicode.GetString(this.pdf, srcOffset, num1);
      }
      else
      {
        // Suppose num1 = 300 and 100 bytes remain: the remaining 200 come from following records
        // with id 1084 or 60. Each chunk is capped at what is still needed.
        MemoryStream dst = new MemoryStream();
        dst.Write(this.pdf, srcOffset, count);
        while (dst.Length < (long) num1)
        {
          this.recordId = stream.ᜀ(this.headerBuffer);
          // Any other id stops the loop, leaving the value short and recordId holding the id that
          // was just read.
          if (this.recordId != (ushort) 1084 && this.recordId != (ushort) 60)
            break;
          this.ReadPayload(stream);
          int chunk = Math.Min((int) this.payloadLength, num1 - (int) dst.Length);
          dst.Write(this.pdf, 0, chunk);
        }
        // GetBuffer can be longer than the data written, so dst.Length bounds the decode.
        value = Encoding.Unicode.GetString(dst.GetBuffer(), 0, (int) dst.Length);
      }
      this.archive.ᜣ().ᜀ(str, value);
    }
}
