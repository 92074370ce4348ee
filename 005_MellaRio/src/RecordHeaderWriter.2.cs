/// <summary>
/// Serializes a cell format into a byte buffer made of a 6-byte header followed by optional blocks.
/// The constructor stores the format and, unless it is null, runs PrepareData. PrepareData adds up
/// the size of each block the format reports as present, sets one presence bit per block in flags,
/// allocates the buffer from fwb() and calls WriteData. WriteData repeats the same presence tests
/// in the same order and fills each block at a running offset. It also sets more flags bits for
/// individual attributes that are absent, and writes flags and optionFlags into the header last,
/// because both can still change while the blocks are written.
/// </summary>
class RecordHeaderWriter : BiffRecord3
{
  private CellFormat7 format;
  /// <summary>
  /// Block presence bits are set in PrepareData. Attribute-absent bits are ORed in later by
  /// WriteData, so the value is complete only after WriteData finishes.
  /// </summary>
  private uint flags;
  private ushort optionFlags = 32774;
  internal RecordHeaderWriter(CellFormat7 format)
  {
    this.fwg((short) 244);
    this.format = format;
    // A null format skips PrepareData, which dereferences format, so no buffer is allocated and
    // flags keeps its default.
    if (format == null)
      return;
    this.PrepareData();
  }

  private void PrepareData()
  {
    // Starts at 6 for the 4-byte flags and 2-byte optionFlags header that WriteData fills in last.
    int size = 6;
    if (this.format.anvj((ColorFlag) 24))
    {
      string formatString = this.format.anwr();
      if (formatString != null && formatString.Length > 0)
      {
        this.optionFlags |= (ushort) 1;
        // The 4 extra bytes cover the 2-byte slot WriteData reserves at offset 6 plus what
        // LengthPrefixWriter writes beyond the string's own serialized size. An empty or null
        // string instead takes the 2-byte fallback.
        size += 4 + SpreadsheetMetrics.GetStringSerializedSize(formatString);
      }
      else
        size += 2;
      this.flags |= 33554432U;
    }
    if (this.format.anvj((ColorFlag) 11))
    {
      this.flags |= 67108864U;
      size += 118;
    }
    if (this.format.anvj((ColorFlag) 38))
    {
      this.flags |= 134217728U;
      size += 8;
    }
    if (this.format.anvj((ColorFlag) 1))
    {
      this.flags |= 268435456U;
      size += 8;
    }
    if (this.format.anvj((ColorFlag) 32))
    {
      this.flags |= 536870912U;
      size += 4;
    }
    if (this.format.anwe())
    {
      this.flags |= 1073741824U;
      size += 2;
    }
    // Every size increment here must match the offset advance of the same block in WriteData, or
    // writes run past the buffer or leave a gap.
    this.fwc((short) size);
    this.buffer = new byte[(int) this.fwb()];
    this.WriteData();
  }

  private void WriteData()
  {
    int offset = 6;
    if (this.format.anvj((ColorFlag) 24))
    {
      string formatString = this.format.anwr();
      if (formatString != null && formatString.Length > 0)
      {
        // Skips the 2 bytes at 6 that are back-filled below with the written count plus 2, once
        // akcm reports how much it wrote.
        offset += 2;
        int written = LengthPrefixWriter.akcm(this.buffer, ref offset, formatString);
        System.Array.Copy(System.BitConverter.GetBytes((short) (written + 2)), 0, this.buffer, 6, 2);
      }
      else
      {
        // Fallback form: a zero byte, then the low byte of anwp().
        this.buffer[offset++] = (byte) 0;
        this.buffer[offset++] = (byte) this.format.anwp();
      }
    }
    if (this.format.anvj((ColorFlag) 11))
    {
      // The 118-byte block begins with a 64-byte area that holds a length byte at offset followed
      // by the name written by akcm.
      for (int index = 0; index < 64; ++index)
        this.buffer[offset + index] = (byte) 0;
      if (this.format.anvj((ColorFlag) 13))
      {
        int nameLength = LengthPrefixWriter.akcm(this.buffer, offset + 1, this.format.anwj().wuf());
        this.buffer[offset] = (byte) nameLength;
      }
      // The value from wuu() is multiplied by 20, so 11 becomes 220. Without flag 12 the slot
      // holds -1.
      if (this.format.anvj((ColorFlag) 12))
        System.Array.Copy(System.BitConverter.GetBytes(this.format.anwj().wuu() * 20), 0, this.buffer, offset + 64, 4);
      else
        System.Array.Copy(System.BitConverter.GetBytes(-1), 0, this.buffer, offset + 64, 4);
      // For each optional attribute, a present value is written into its own slot, while an absent
      // one sets a marker in a separate area. For example, bit 2 goes at +68 when present and
      // true, and at +88 when absent.
      if (this.format.anvj((ColorFlag) 18))
      {
        if (this.format.anwj().wue())
          this.buffer[offset + 68] |= (byte) 2;
      }
      else
        this.buffer[offset + 88] |= (byte) 2;
      if (this.format.anvj((ColorFlag) 17))
        System.Array.Copy(System.BitConverter.GetBytes((ushort) this.format.anwj().wup()), 0, this.buffer, offset + 72, 2);
      else
        System.Array.Copy(System.BitConverter.GetBytes(1), 0, this.buffer, offset + 100, 4);
      if (this.format.anvj((ColorFlag) 20))
      {
        if (this.format.anwj().wuk())
          this.buffer[offset + 68] |= (byte) 128;
      }
      else
        this.buffer[offset + 88] |= (byte) 128;
      if (this.format.anvj((ColorFlag) 23))
      {
        short script = 1;
        if (this.format.anwj().wuo())
          script = 2;
        System.Array.Copy(System.BitConverter.GetBytes(script), 0, this.buffer, offset + 74, 2);
      }
      else
        System.Array.Copy(System.BitConverter.GetBytes(1), 0, this.buffer, offset + 92, 4);
      // Maps TokenKind 1 to 4 onto the bytes 1, 2, 33 and 34. Any other kind leaves 0 at +76.
      if (this.format.anvj((ColorFlag) 19))
      {
        byte underline = 0;
        switch (this.format.anwj().wuq())
        {
          case (TokenKind) 1:
            underline = (byte) 1;
            break;
          case (TokenKind) 2:
            underline = (byte) 2;
            break;
          case (TokenKind) 3:
            underline = (byte) 33;
            break;
          case (TokenKind) 4:
            underline = (byte) 34;
            break;
        }
        this.buffer[offset + 76] = underline;
      }
      else
        System.Array.Copy(System.BitConverter.GetBytes(1), 0, this.buffer, offset + 96, 4);
      // Stays -1 unless flag 16 supplies a color index, which anvj derives with the extra argument
      // 32767.
      int color = -1;
      if (this.format.anvj((ColorFlag) 16))
        color = this.format.anvj(this.format.anwj().wtl, 32767);
      System.Array.Copy(System.BitConverter.GetBytes(color), 0, this.buffer, offset + 80, 4);
      System.Array.Copy(System.BitConverter.GetBytes((short) 1), 0, this.buffer, offset + 116, 2);
      // Must equal the 118 added in PrepareData.
      offset += 118;
    }
    if (this.format.anvj((ColorFlag) 38))
    {
      // In this 8-byte block, each attribute the format lacks sets one of the low flags bits (1,
      // 2, 4, 8, 32, 64), and the value bytes stay zero.
      if (this.format.anvj((ColorFlag) 25))
        this.buffer[offset] |= (byte) ValueConverter.xmb(this.format.anwn(), false);
      else
        this.flags |= 1U;
      if (this.format.anvj((ColorFlag) 26))
        this.buffer[offset] |= (byte) (ValueConverter.xmb(this.format.anwm(), true) << 4);
      else
        this.flags |= 2U;
      if (this.format.anvj((ColorFlag) 29))
      {
        if (this.format.anwo())
          this.buffer[offset] |= (byte) 8;
      }
      else
        this.flags |= 4U;
      if (this.format.anvj((ColorFlag) 28))
        this.buffer[offset + 1] = (byte) this.format.anwk();
      else
        this.flags |= 8U;
      // Bits 16 and 128 are set whenever this block is written, whatever the format holds.
      this.flags |= 16U;
      if (this.format.anvj((ColorFlag) 27))
      {
        // Values above 15 go whole into +4. Smaller ones go into the low nibble of +2 and put 255
        // at +4, so 20 gives +4 = 20, while 5 gives +2 |= 5 and +4 = 255.
        if (this.format.anwh() > 15)
        {
          this.buffer[offset + 4] = (byte) this.format.anwh();
        }
        else
        {
          this.buffer[offset + 2] |= (byte) this.format.anwh();
          this.buffer[offset + 4] = byte.MaxValue;
        }
      }
      else
        this.flags |= 32U;
      if (this.format.anvj((ColorFlag) 30))
      {
        if (this.format.anwu())
          this.buffer[offset + 2] |= (byte) 16;
      }
      else
        this.flags |= 64U;
      this.flags |= 128U;
      if (this.format.anvj((ColorFlag) 31))
      {
        byte readingOrder = 0;
        switch (this.format.anwv())
        {
          case (ColorMode) 1:
            readingOrder = (byte) 1;
            break;
          case (ColorMode) 2:
            readingOrder = (byte) 2;
            break;
        }
        // ColorMode 1 and 2 become 0x40 and 0x80 in the top two bits of +2, and any other mode
        // adds nothing.
        this.buffer[offset + 2] |= (byte) (readingOrder << 6);
      }
      else
        this.flags |= 2147483648U;
      offset += 8;
    }
    if (this.format.anvj((ColorFlag) 1))
    {
      // optionFlags changes here, after PrepareData, which is one reason the header is written at
      // the very end.
      if (this.format.anvo().aadh)
        this.optionFlags |= (ushort) 4;
      ushort borderStyles = 0;
      ushort borderColors = 0;
      uint diagonalBorder = 0;
      int colorIndex;
      // Four sides each put a 4-bit style into borderStyles at shifts 0, 4, 8 and 12. Their 7-bit
      // colors go to borderColors bits 0 and 7 for the first two sides and to diagonalBorder bits
      // 0 and 7 for the other two, so a color of 10 on the second side adds 10 << 7 = 1280.
      if (this.format.anvj((ColorFlag) 2))
      {
        borderStyles |= (ushort) (int) this.format.anvo().aado((FieldId) 1).azri();
        colorIndex = this.format.anvj(this.format.anvo().aado((FieldId) 1).azrd, 64);
        borderColors |= (ushort) colorIndex;
      }
      else
        this.flags |= 1024U;
      if (this.format.anvj((ColorFlag) 3))
      {
        borderStyles |= (ushort) ((int) this.format.anvo().aado((FieldId) 2).azri() << 4);
        colorIndex = this.format.anvj(this.format.anvo().aado((FieldId) 2).azrd, 64);
        borderColors |= (ushort) (colorIndex << 7);
      }
      else
        this.flags |= 2048U;
      if (this.format.anvj((ColorFlag) 4))
      {
        borderStyles |= (ushort) ((int) this.format.anvo().aado((FieldId) 4).azri() << 8);
        colorIndex = this.format.anvj(this.format.anvo().aado((FieldId) 4).azrd, 64);
        diagonalBorder |= (uint) colorIndex;
      }
      else
        this.flags |= 4096U;
      if (this.format.anvj((ColorFlag) 5))
      {
        borderStyles |= (ushort) ((int) this.format.anvo().aado((FieldId) 8).azri() << 12);
        colorIndex = this.format.anvj(this.format.anvo().aado((FieldId) 8).azrd, 64);
        diagonalBorder |= (uint) (colorIndex << 7);
      }
      else
        this.flags |= 8192U;
      // Both diagonal cases set their own marker bit (14 or 15) in borderColors but OR their style
      // and color into the same diagonalBorder fields at bits 21 and 14. When both are present,
      // the values merge.
      if (this.format.anvj((ColorFlag) 9))
      {
        borderColors |= (ushort) 16384;
        diagonalBorder |= (uint) (int) this.format.anvo().aado((FieldId) 16).azri() << 21;
        colorIndex = this.format.anvj(this.format.anvo().aado((FieldId) 16).azrd, 64);
        diagonalBorder |= (uint) (colorIndex << 14);
      }
      else
        this.flags |= 16384U;
      if (this.format.anvj((ColorFlag) 10))
      {
        borderColors |= (ushort) 32768;
        diagonalBorder |= (uint) (int) this.format.anvo().aado((FieldId) 32).azri() << 21;
        colorIndex = this.format.anvj(this.format.anvo().aado((FieldId) 32).azrd, 64);
        diagonalBorder |= (uint) (colorIndex << 14);
      }
      else
        this.flags |= 32768U;
      // The 8-byte border block is laid out as 2 bytes of styles, 2 bytes of colors, then 4 bytes
      // of diagonal data.
      System.Array.Copy(System.BitConverter.GetBytes(borderStyles), 0, this.buffer, offset, 2);
      System.Array.Copy(System.BitConverter.GetBytes(borderColors), 0, this.buffer, offset + 2, 2);
      System.Array.Copy(System.BitConverter.GetBytes(diagonalBorder), 0, this.buffer, offset + 4, 4);
      offset += 8;
    }
    if (this.format.anvj((ColorFlag) 32))
    {
      int patternStyle = 0;
      int patternColors = 0;
      // The pattern style sits in the top bits of the first short (shift 10). The two colors fill
      // the second short at bits 0 and 7, each taken from anvj with a different second argument
      // (64 and 65).
      if (this.format.anvj((ColorFlag) 33))
        patternStyle |= (int) this.format.anvn() << 10;
      else
        this.flags |= 65536U;
      System.Array.Copy(System.BitConverter.GetBytes((short) patternStyle), 0, this.buffer, offset, 2);
      if (this.format.anvj((ColorFlag) 34))
        patternColors |= this.format.anvj(this.format.anup, 64);
      else
        this.flags |= 131072U;
      if (this.format.anvj((ColorFlag) 35))
        patternColors |= this.format.anvj(this.format.anuo, 65) << 7;
      else
        this.flags |= 262144U;
      System.Array.Copy(System.BitConverter.GetBytes((short) patternColors), 0, this.buffer, offset + 2, 2);
      offset += 4;
    }
    // This checks anwe, as PrepareData does; the two must agree or the 2 bytes overrun or go
    // unwritten.
    if (this.format.anwe())
    {
      // The 2-byte block holds two bits in its first byte: 1 from anwq() and 2 from the
      // parameterless anvj(). Each one is set only if its flag is present and the value is true,
      // otherwise the absence is marked in flags (256 or 512).
      if (this.format.anvj((ColorFlag) 36))
      {
        if (this.format.anwq())
          this.buffer[offset] |= (byte) 1;
      }
      else
        this.flags |= 256U;
      if (this.format.anvj((ColorFlag) 37))
      {
        if (this.format.anvj())
          this.buffer[offset] |= (byte) 2;
      }
      else
        this.flags |= 512U;
      offset += 2;
    }
    // Written last because WriteData has been adding bits to both fields up to this point.
    // BitConverter uses the platform byte order.
    System.Array.Copy(System.BitConverter.GetBytes(this.flags), 0, this.buffer, 0, 4);
    System.Array.Copy(System.BitConverter.GetBytes(this.optionFlags), 0, this.buffer, 4, 2);
  }
}
