/*
 * Encodes a cell style into a 20-byte buffer and repacks a longer byte layout into it. Both
 * constructors fill the buffer through ResetDefaults. BuildFrame then ORs or assigns pattern,
 * color-code, border, alignment, rotation, indent and flag bits. It returns a ByteList of tagged
 * fields for what the buffer cannot hold. The helper methods turn colors into codes through
 * ResolveCurrent. Bits that are OR'd in accumulate across BuildFrame calls unless ResetDefaults
 * runs first.
 */
using System;

#nullable disable

internal class HeaderPacket2 : PacketBase
{
  internal HeaderPacket2(Connection connection)
  {
    this.fxv = connection;
    this.fye((short) 224);
    this.fya(20);
    this.fxw = new byte[20];
    this.ResetDefaults();
  }

  internal HeaderPacket2()
  {
    this.fye((short) 224);
    this.fya(20);
    this.fxw = new byte[20];
    this.ResetDefaults();
  }

  /// <summary>
  /// Clearing first matters because BuildFrame mostly ORs bits in. Byte 6 = 32 selects Bottom in
  /// the vertical-alignment bits. Bytes 18–19 = 192, 32 are the split form of fore code 64 and back
  /// code 65: 65 &amp; 1 sets bit 7, and 65 &gt;&gt; 1 = 32.
  /// </summary>
  internal void ResetDefaults()
  {
    Array.Clear((Array) this.fxw, 0, this.fxw.Length);
    this.fxw[4] = (byte) 245;
    this.fxw[5] = byte.MaxValue;
    this.fxw[6] = (byte) 32;
    this.fxw[9] = (byte) 248;
    this.fxw[18] = (byte) 192;
    this.fxw[19] = (byte) 32;
  }

  /// <summary>
  /// Zero is ignored, so bytes 0–1 keep what they held; any other value is written in
  /// BitConverter's machine byte order.
  /// </summary>
  internal void WriteLeadingWord(ushort value)
  {
    if (value == (ushort) 0)
      return;
    Array.Copy((Array) BitConverter.GetBytes(value), 0, (Array) this.fxw, 0, 2);
  }

  /// <summary>
  /// None returns 64 without resolving anything and leaves isDefault true. Solid passes 65 to
  /// apap.ResolveCurrent and other patterns pass 64; the isDefault it reports decides whether
  /// BuildFrame adds a PatternColor field.
  /// </summary>
  internal int EvaluateCode(CellStyle5 style, out bool isDefault)
  {
    isDefault = true;
    switch (style.apbo())
    {
      case BorderStyle2.None:
        return 64;
      case BorderStyle2.Solid:
        return style.apap.ResolveCurrent(style.apbr(), 65, out isDefault);
      default:
        return style.apap.ResolveCurrent(style.apbr(), 64, out isDefault);
    }
  }

  /// <summary>
  /// The codes are swapped relative to EvaluateCode. None gives 65 and Solid gives a fixed 64, both
  /// without consulting apao, so neither adds a PatternBackColor field.
  /// </summary>
  internal int EvaluateAltCode(CellStyle5 style, out bool isDefault)
  {
    isDefault = true;
    switch (style.apbo())
    {
      case BorderStyle2.None:
        return 65;
      case BorderStyle2.Solid:
        return 64;
      default:
        return style.apao.ResolveCurrent(style.apbr(), 65, out isDefault);
    }
  }

  internal int ComputeCode(CellStyle5 style, ThemeColor color, out bool isDefault)
  {
    isDefault = true;
    return color.ResolveCurrent(style.apbr(), 64, out isDefault);
  }

  internal ByteList BuildFrame(CellStyle5 style, int options)
  {
    ByteList fields = new ByteList();
    // For example, apcb 0x0C with apbu() false stores ~0x0C & 0xFC = 0xF0, which is the value
    // inverted with bits 0–1 cleared.
    if (!style.apbu())
      this.fxw[9] = (byte) (~style.apcb() & 252);
    else
      this.fxw[9] = style.apcb();
    if (!style.apbu())
    {
      this.fxw[4] = (byte) 245;
      this.fxw[5] = byte.MaxValue;
    }
    else
    {
      this.fxw[4] = (byte) 1;
      this.fxw[5] = (byte) 0;
      if (style.apbw() != 0)
      {
        // For example, apbw 3 gives 49 in bytes 4–5. The cast keeps only 16 bits, and apbw 4095
        // yields the skipped 65521, which leaves the 1, 0 just written.
        ushort parent = (ushort) ((style.apbw() << 4) + 1);
        if (parent != (ushort) 65521)
          Array.Copy((Array) BitConverter.GetBytes(parent), 0, (Array) this.fxw, 4, 2);
      }
    }
    bool isDefault = false;
    if (style.apda())
    {
      this.fxw[17] = (byte) (1 << 2);
      int gradientCode = this.EvaluateCode(style, out isDefault);
      if (!isDefault)
        fields.ong(FieldTag.PatternColor, (object) style.apap);
      // Bit 7 is kept because it holds the back code's low bit; the fore code fills bits 0–6.
      this.fxw[18] &= (byte) 128;
      this.fxw[18] |= (byte) gradientCode;
      ColorScaleModel gradient = new ColorScaleModel(null, null);
      gradient.tup(FrameKind.Gradient, style.apap, 0.0, style.apao, style.apbv(), style.apdb());
      fields.ong(FieldTag.Gradient, (object) gradient);
    }
    else
    {
      // The back color is encoded only when a pattern is set and apbs() fails afyy; a code of -1
      // changes nothing in bytes 17–19.
      if (!ColorUtil.afyy(style.apbs()) && style.apbo() != BorderStyle2.None)
      {
        int backCode = this.EvaluateAltCode(style, out isDefault);
        if (!isDefault)
          fields.ong(FieldTag.PatternBackColor, (object) style.apao);
        if (backCode != -1)
        {
          this.fxw[17] = (byte) ((int) style.apbo() << 2);
          // The back code's low bit goes to bit 7 of byte 18 and the rest replaces byte 19, so 65
          // sets bit 7 and stores 32.
          if ((backCode & 1) == 1)
            this.fxw[18] |= (byte) 128;
          else
            this.fxw[18] &= (byte) 127;
          this.fxw[19] = (byte) (backCode >> 1);
        }
      }
      if (style.apbo() != BorderStyle2.None)
      {
        this.fxw[17] = (byte) ((int) style.apbo() << 2);
        int foreCode = this.EvaluateCode(style, out isDefault);
        if (!isDefault)
          fields.ong(FieldTag.PatternColor, (object) style.apap);
        this.fxw[18] &= (byte) 128;
        this.fxw[18] |= (byte) foreCode;
      }
    }
    // This follows the back-code write, which replaces all of byte 19 and would drop this bit if
    // it ran later.
    if (style.apca())
      this.fxw[19] |= (byte) 64;
    // Both helpers run after the whole-byte assignments to byte 17 above, so bit 0 of byte 17,
    // which WriteBorderLineStyles may set, survives.
    this.WriteBorderColors(style, fields);
    this.WriteBorderLineStyles(style);
    this.WriteHorizontalAlignment(style);
    this.WriteVerticalAlignment(style);
    if (style.apcy() != ValueKind2.Context)
    {
      if (style.apcy() == ValueKind2.LeftToRight)
        this.fxw[8] |= (byte) 64;
      else
        this.fxw[8] |= (byte) 128;
    }
    if (style.apcs() != -1)
      Array.Copy((Array) BitConverter.GetBytes((ushort) style.apcs()), 0, (Array) this.fxw, 2, 2);
    if (style.apcq())
      this.fxw[6] |= (byte) 8;
    // Negative angles store 90 minus the value, so -45 becomes 135; other angles are stored
    // unchanged.
    if (style.apcm() < 0)
      this.fxw[7] = (byte) (90 - style.apcm());
    else
      this.fxw[7] = (byte) style.apcm();
    // Byte 4 is odd here on every path (245, 1, or (apbw << 4) + 1), so this clears bit 0 whenever
    // apct() is false.
    if (!style.apct())
      this.fxw[4] &= (byte) 254;
    if (style.apbg())
      this.fxw[4] |= (byte) 2;
    if (style.apcz())
      this.fxw[4] |= (byte) 8;
    if (style.apbz())
      this.fxw[8] |= (byte) 16;
    // Indent 0 leaves the low nibble of byte 8 alone. Above 15 the nibble saturates at 15 and the
    // full level goes out as an IndentLevel field, so 20 stores 15 plus a field of 20.
    if (style.apcj() != 0)
    {
      this.fxw[8] &= (byte) 240;
      if (style.apcj() <= 15)
      {
        this.fxw[8] |= (byte) style.apcj();
      }
      else
      {
        this.fxw[8] |= (byte) 15;
        fields.ong(FieldTag.IndentLevel, (object) (short) style.apcj());
      }
    }
    // Bit 1 of byte 17 is set on every frame, and it comes last so that no whole-byte write erases
    // it.
    this.fxw[17] |= (byte) 2;
    return fields;
  }

  /// <summary>
  /// Only sides whose line style is not None get a code and, when it is not the default, a color
  /// field. A code that spans two bytes puts its low bit (the low two bits for the diagonal) at the
  /// top of the lower byte and the rest in the next byte. For example, a right code of 65 sets bit
  /// 7 of byte 12 and ORs 32 into byte 13.
  /// </summary>
  private void WriteBorderColors(CellStyle5 style, ByteList fields)
  {
    int code = -1;
    bool isDefault = false;
    ThemeColor color = style.apbq().aazn(BorderSide2.Left).bbbf;
    ArrowType lineStyle = style.apbq().aazn(BorderSide2.Left).bbbj();
    if (lineStyle != ArrowType.None)
    {
      code = this.ComputeCode(style, color, out isDefault);
      if (!isDefault)
        fields.ong(FieldTag.LeftBorderColor, (object) color);
      this.fxw[12] |= (byte) code;
    }
    color = style.apbq().aazn(BorderSide2.Right).bbbf;
    lineStyle = style.apbq().aazn(BorderSide2.Right).bbbj();
    if (lineStyle != ArrowType.None)
    {
      code = this.ComputeCode(style, color, out isDefault);
      if (!isDefault)
        fields.ong(FieldTag.RightBorderColor, (object) color);
      int lowBit = code & 1;
      code >>= 1;
      if (lowBit != 0)
        this.fxw[12] |= (byte) 128;
      else
        this.fxw[12] &= (byte) 127;
      this.fxw[13] |= (byte) code;
    }
    color = style.apbq().aazn(BorderSide2.Top).bbbf;
    lineStyle = style.apbq().aazn(BorderSide2.Top).bbbj();
    if (lineStyle != ArrowType.None)
    {
      code = this.ComputeCode(style, color, out isDefault);
      if (!isDefault)
        fields.ong(FieldTag.TopBorderColor, (object) color);
      this.fxw[14] |= (byte) code;
    }
    color = style.apbq().aazn(BorderSide2.Bottom).bbbf;
    lineStyle = style.apbq().aazn(BorderSide2.Bottom).bbbj();
    if (lineStyle != ArrowType.None)
    {
      code = this.ComputeCode(style, color, out isDefault);
      if (!isDefault)
        fields.ong(FieldTag.BottomBorderColor, (object) color);
      int lowBit = code & 1;
      if (lowBit != 0)
        this.fxw[14] |= (byte) 128;
      else
        this.fxw[14] &= (byte) 127;
      code >>= 1;
      this.fxw[15] |= (byte) code;
    }
    color = style.apbq().aazp();
    lineStyle = style.apbq().aazs();
    if (lineStyle == ArrowType.None)
      return;
    code = this.ComputeCode(style, color, out isDefault);
    if (!isDefault)
      fields.ong(FieldTag.DiagonalBorderColor, (object) color);
    int lowBits = code & 3;
    if (lowBits != 0)
      this.fxw[15] |= (byte) (lowBits << 6);
    lowBits = code & 65532;
    this.fxw[16] |= (byte) (lowBits >> 2);
  }

  private void WriteBorderLineStyles(CellStyle5 style)
  {
    SlotHolder borders = style.apbq();
    ArrowType lineStyle = borders.aazn(BorderSide2.Left).bbbj();
    if (lineStyle != ArrowType.None)
      this.fxw[10] |= (byte) lineStyle;
    lineStyle = borders.aazn(BorderSide2.Right).bbbj();
    if (lineStyle != ArrowType.None)
      this.fxw[10] |= (byte) ((byte) lineStyle << 4);
    lineStyle = borders.aazn(BorderSide2.Top).bbbj();
    if (lineStyle != ArrowType.None)
      this.fxw[11] |= (byte) lineStyle;
    lineStyle = borders.aazn(BorderSide2.Bottom).bbbj();
    if (lineStyle != ArrowType.None)
      this.fxw[11] |= (byte) ((byte) lineStyle << 4);
    lineStyle = style.apbq().aazs();
    if (lineStyle == ArrowType.None)
      return;
    // Bits 0–2 of the diagonal style land in bits 5–7 of byte 16 and bit 3 lands in bit 0 of byte
    // 17. Style 9 gives 288, which ORs 32 into byte 16 and sets that bit.
    int diagonal = (byte) lineStyle << 5;
    this.fxw[16] |= (byte) diagonal;
    if ((diagonal & 256) != 0)
      this.fxw[17] |= (byte) 1;
    else
      this.fxw[17] &= (byte) 254;
    // This is reached only when a diagonal style is set; aazt() fills bits 6–7 of byte 13.
    this.fxw[13] |= (byte) (style.apbq().aazt() << 6);
  }

  /// <summary>
  /// Bits 0–2 of byte 6 take General 0, Left 1, Center 2, Right 3, Fill 4, Justify 5,
  /// CenterAcrossSelection 6 and Distributed 7; other values leave those bits unchanged.
  /// </summary>
  private void WriteHorizontalAlignment(CellStyle5 style)
  {
    switch (style.apcp())
    {
      case TextAlignment3.Fill:
        this.fxw[6] &= (byte) 248;
        this.fxw[6] |= (byte) 4;
        break;
      case TextAlignment3.Distributed:
        this.fxw[6] &= (byte) 248;
        this.fxw[6] |= (byte) 7;
        break;
      case TextAlignment3.General:
        this.fxw[6] &= (byte) 248;
        break;
      case TextAlignment3.CenterAcrossSelection:
        this.fxw[6] &= (byte) 248;
        this.fxw[6] |= (byte) 6;
        break;
      case TextAlignment3.Justify:
        this.fxw[6] &= (byte) 248;
        this.fxw[6] |= (byte) 5;
        break;
      case TextAlignment3.Center:
        this.fxw[6] &= (byte) 248;
        this.fxw[6] |= (byte) 2;
        break;
      case TextAlignment3.Left:
        this.fxw[6] &= (byte) 248;
        this.fxw[6] |= (byte) 1;
        break;
      case TextAlignment3.Right:
        this.fxw[6] &= (byte) 248;
        this.fxw[6] |= (byte) 3;
        break;
    }
  }

  /// <summary>
  /// Bits 4–6 of byte 6 take Top 0, Center 16, Bottom 32, Justify 48 and Distributed 64; other
  /// values keep the current setting.
  /// </summary>
  private void WriteVerticalAlignment(CellStyle5 style)
  {
    switch (style.apco())
    {
      case TextAlignment3.Bottom:
        this.fxw[6] &= (byte) 143;
        this.fxw[6] |= (byte) 32;
        break;
      case TextAlignment3.Center:
        this.fxw[6] &= (byte) 143;
        this.fxw[6] |= (byte) 16;
        break;
      case TextAlignment3.Distributed:
        this.fxw[6] &= (byte) 143;
        this.fxw[6] |= (byte) 64;
        break;
      case TextAlignment3.Justify:
        this.fxw[6] &= (byte) 143;
        this.fxw[6] |= (byte) 48;
        break;
      case TextAlignment3.Top:
        this.fxw[6] &= (byte) 143;
        break;
    }
  }

  /// <summary>
  /// A same-length array replaces the buffer by reference, so later writes reach the caller's
  /// array, and a shorter array is ignored. A longer array keeps bytes 0–6, rebuilds bytes 7–15
  /// from scattered bits and leaves bytes 16–19 unchanged.
  /// </summary>
  internal void LoadFrom(byte[] data)
  {
    if (this.fxw.Length == data.Length)
    {
      this.fxw = data;
      return;
    }
    if (data.Length <= this.fxw.Length)
      return;
    Array.Copy((Array) data, 0, (Array) this.fxw, 0, 7);
    for (int index = 7; index < 16; ++index)
      this.fxw[index] = (byte) 0;
    // Rotation 90, 180 and 255 map to 2, 3 and 1, and anything else maps to 0; bits 2–7 of data[9]
    // are then OR'd in at the same positions.
    byte rotation = data[7];
    if (rotation == (byte) 90)
      this.fxw[7] = (byte) 2;
    else if (rotation == (byte) 180)
      this.fxw[7] = (byte) 3;
    else if (rotation == byte.MaxValue)
      this.fxw[7] = (byte) 1;
    if ((data[9] & 4) != 0)
      this.fxw[7] |= (byte) 4;
    if ((data[9] & 8) != 0)
      this.fxw[7] |= (byte) 8;
    if ((data[9] & 16) != 0)
      this.fxw[7] |= (byte) 16;
    if ((data[9] & 32) != 0)
      this.fxw[7] |= (byte) 32;
    if ((data[9] & 64) != 0)
      this.fxw[7] |= (byte) 64;
    if ((data[9] & 128) != 0)
      this.fxw[7] |= (byte) 128;
    this.fxw[8] = data[18];
    this.fxw[9] = data[19];
    // Bits 2–7 of data[17] become bits 0–5 of byte 10, and bits 4–5 of data[11] become its bits
    // 6–7, so data[17] 4 with data[11] 16 gives 65.
    byte part = (byte) (data[17] & 252);
    part >>= 2;
    this.fxw[10] = part;
    part = (byte) (data[11] & 48);
    part <<= 2;
    this.fxw[10] |= part;
    part = (byte) (data[11] & 64);
    part >>= 6;
    this.fxw[11] = part;
    if ((data[12] & 128) != 0)
      this.fxw[11] |= (byte) 2;
    part = (byte) (data[13] & 63);
    part <<= 2;
    this.fxw[11] |= part;
    part = (byte) (data[11] & 7);
    this.fxw[12] = part;
    part = (byte) (data[10] & 7);
    part <<= 3;
    this.fxw[12] |= part;
    part = (byte) (data[10] & 48);
    part <<= 2;
    this.fxw[12] |= part;
    // The bits of data[14] shift up one place to sit above bit 6 of data[10].
    part = (byte) (data[10] & 64);
    part >>= 6;
    this.fxw[13] = part;
    part = (byte) (data[14] & 127);
    part <<= 1;
    this.fxw[13] |= part;
    this.fxw[14] = data[12];
    this.fxw[15] = data[13];
  }
}
