/*
 * Turns fixed-offset record bytes into formatting calls on line, border, fill, marker and
 * threshold objects, and walks the record stream. Each Apply method first calls ReadRecord and
 * then reads this.recordData at fixed offsets, testing flag bits and mapping small codes to style,
 * width, pattern or marker values. Colors come either from raw red, green and blue bytes through
 * ReadColorRgb or from a palette index, which is used only when it is below 64 or not 255. The
 * remaining helpers skip nested begin and end record blocks by counting depth, grow the sheet list
 * on demand, look up number format strings and map codes to alignments.
 */
using System;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader2
{
  /// <summary>
  /// Byte 8 bits and byte 4 can hide the line before the HasLineFormat check, so that part applies
  /// even when the sink has no line format; bit 1 of byte 8 then stops all further changes.
  /// </summary>
  private void ApplyCellFormat(IRecordSink sink)
  {
    this.ReadRecord();
    if ((this.recordData[8] & 8) != 0 && (this.recordData[8] & 4) == 0 && this.recordData[4] == (byte) 5)
      sink.SetLineVisible(false);
    if (!sink.HasLineFormat())
      return;
    CellFormat6 format = sink.GetLineFormat();
    bool flag = (this.recordData[8] & 1) != 0;
    if (flag)
      return;
    // Solid is set first as the default, so codes outside 0 to 8 keep it; code 5 turns auto mode
    // off and leaves the style Solid.
    format.ApplyStyle(ShapeLayerKind.Solid);
    switch (this.recordData[4])
    {
      case 0:
        format.ApplyStyle(ShapeLayerKind.Solid);
        break;
      case 1:
        format.ApplyStyle(ShapeLayerKind.Dash);
        break;
      case 2:
        format.ApplyStyle(ShapeLayerKind.Dot);
        break;
      case 3:
        format.ApplyStyle(ShapeLayerKind.DashDot);
        break;
      case 4:
        format.ApplyStyle(ShapeLayerKind.DashDotDot);
        break;
      case 5:
        format.SetAutoMode(false);
        break;
      case 6:
        format.ApplyStyle(ShapeLayerKind.DarkGray);
        break;
      case 7:
        format.ApplyStyle(ShapeLayerKind.MediumGray);
        break;
      case 8:
        format.ApplyStyle(ShapeLayerKind.LightGray);
        break;
    }
    // Width codes 0, 1, 2 and 255 are mapped; any other value leaves the unit unchanged.
    switch (this.recordData[6])
    {
      case 0:
        format.Unit(MeasureUnit.Narrow);
        break;
      case 1:
        format.Unit(MeasureUnit.Medium);
        break;
      case 2:
        format.Unit(MeasureUnit.Wide);
        break;
      case 255:
        format.Unit(MeasureUnit.Hairline);
        break;
    }
    // Byte 10 only gates the color, which is taken from the red, green and blue bytes at offset 0.
    if (this.recordData[10] < (byte) 64)
      format.ApplyColor(this.ReadColorRgb(this.recordData, 0));
  }

  /// <summary>
  /// Unlike ApplyCellFormat, the set bit 1 of byte 8 switches on alternate mode and returns, the
  /// color is a palette lookup of byte 10, and the style code is applied after width and color.
  /// </summary>
  private void ApplyBorderFormat(CellFormat6 format)
  {
    this.ReadRecord();
    bool flag = (this.recordData[8] & 1) != 0;
    if (flag)
    {
      format.SetAlternateMode(flag);
      return;
    }
    format.ApplyStyle(ShapeLayerKind.Solid);
    switch (this.recordData[6])
    {
      case 0:
        format.Unit(MeasureUnit.Narrow);
        break;
      case 1:
        format.Unit(MeasureUnit.Medium);
        break;
      case 2:
        format.Unit(MeasureUnit.Wide);
        break;
      case 255:
        format.Unit(MeasureUnit.Hairline);
        break;
    }
    int colorIndex = this.recordData[10];
    if (colorIndex < 64)
      format.Color(this.formatTable.GetPalette().GetColor(colorIndex));
    switch (this.recordData[4])
    {
      case 0:
        format.ApplyStyle(ShapeLayerKind.Solid);
        break;
      case 1:
        format.ApplyStyle(ShapeLayerKind.Dash);
        break;
      case 2:
        format.ApplyStyle(ShapeLayerKind.Dot);
        break;
      case 3:
        format.ApplyStyle(ShapeLayerKind.DashDot);
        break;
      case 4:
        format.ApplyStyle(ShapeLayerKind.DashDotDot);
        break;
      case 5:
        format.SetAutoMode(false);
        break;
      case 6:
        format.ApplyStyle(ShapeLayerKind.DarkGray);
        break;
      case 7:
        format.ApplyStyle(ShapeLayerKind.MediumGray);
        break;
      case 8:
        format.ApplyStyle(ShapeLayerKind.LightGray);
        break;
    }
  }

  private void ApplyRowHeight(PercentSetting setting)
  {
    this.ReadRecord();
    // The unsigned 16-bit value at offset 0 is passed unchanged as the threshold.
    setting.Threshold((int) BitConverter.ToUInt16(this.recordData, 0));
  }

  private void ApplyFontFormat(BaseSettings settings)
  {
    this.ReadRecord();
    bool flag = (this.recordData[10] & 1) != 0;
    // Invert-if-negative is set from bit 2 of byte 10 before the automatic check, so it is applied
    // in both branches.
    settings.SetInvertIfNegative((this.recordData[10] & 2) != 0);
    if (flag)
    {
      settings.SetFillMode(FillMode.Automatic);
      return;
    }
    switch (this.recordData[8])
    {
      case 0:
        settings.SetFillMode(FillMode.None);
        break;
      case 1:
        settings.SetFillMode(FillMode.Solid);
        break;
      case 2:
        settings.Fill().SetPattern(LineStyle4.Gray50);
        break;
      case 3:
        settings.Fill().SetPattern(LineStyle4.Gray75);
        break;
      case 4:
        settings.Fill().SetPattern(LineStyle4.Gray25);
        break;
      case 5:
        settings.Fill().SetPattern(LineStyle4.HorizontalStripe);
        break;
      case 6:
        settings.Fill().SetPattern(LineStyle4.VerticalStripe);
        break;
      case 7:
        settings.Fill().SetPattern(LineStyle4.ReverseDiagonalStripe);
        break;
      case 8:
        settings.Fill().SetPattern(LineStyle4.DiagonalStripe);
        break;
      case 9:
        settings.Fill().SetPattern(LineStyle4.DiagonalCrosshatch);
        break;
      case 10:
        settings.Fill().SetPattern(LineStyle4.ThickDiagonalCrosshatch);
        break;
      case 11:
        settings.Fill().SetPattern(LineStyle4.ThinHorizontalStripe);
        break;
      case 12:
        settings.Fill().SetPattern(LineStyle4.ThinVerticalStripe);
        break;
      case 13:
        settings.Fill().SetPattern(LineStyle4.ThinReverseDiagonalStripe);
        break;
      case 14:
        settings.Fill().SetPattern(LineStyle4.ThinDiagonalStripe);
        break;
      case 15:
        settings.Fill().SetPattern(LineStyle4.ThinHorizontalCrosshatch);
        break;
      case 16:
        settings.Fill().SetPattern(LineStyle4.ThinDiagonalCrosshatch);
        break;
      case 17:
        settings.Fill().SetPattern(LineStyle4.Gray12);
        break;
      case 18:
        settings.Fill().SetPattern(LineStyle4.Gray6);
        break;
    }
    // Foreground and background colors are written only when the fill mode is Solid and the fill
    // kind is Patterned.
    if (settings.GetFillMode() != FillMode.Solid || settings.Fill().GetKind() != AlignmentKind.Patterned)
      return;
    int rgb = BitConverter.ToInt32(this.recordData, 0);
    int colorIndex = (int) BitConverter.ToUInt16(this.recordData, 12);
    ColorRecord foreColor = settings.Fill().Colors().ForeColor;
    // A zero 32-bit RGB field with an index below 64 selects the palette; for example zero bytes
    // with index 10 give indexed 10, while index 70 falls back to RGB black.
    if (rgb == 0 && colorIndex < 64)
      foreColor.SetValue(ColorChannel.Indexed, colorIndex);
    else
      foreColor.SetValue(ColorChannel.Rgb, this.ReadColorRgb(this.recordData, 0).ToArgb());
    // The background repeats the same rule using the RGB field at offset 4 and the index at offset
    // 14.
    rgb = BitConverter.ToInt32(this.recordData, 4);
    colorIndex = (int) BitConverter.ToUInt16(this.recordData, 14);
    ColorRecord backColor = settings.Fill().Colors().BackColor;
    if (rgb == 0 && colorIndex < 64)
      backColor.SetValue(ColorChannel.Indexed, colorIndex);
    else
      backColor.SetValue(ColorChannel.Rgb, this.ReadColorRgb(this.recordData, 4).ToArgb());
  }

  private void ApplyFillFormat(MarkerFormat marker)
  {
    this.ReadRecord();
    bool flag = (this.recordData[10] & 1) != 0;
    // When bit 1 of byte 10 is set, the marker is left untouched; marker codes above 9 leave the
    // type unchanged.
    if (flag)
      return;
    switch (this.recordData[8])
    {
      case 0:
        marker.SetMarkerType(PatternType.None);
        break;
      case 1:
        marker.SetMarkerType(PatternType.Square);
        break;
      case 2:
        marker.SetMarkerType(PatternType.Diamond);
        break;
      case 3:
        marker.SetMarkerType(PatternType.Triangle);
        break;
      case 4:
        marker.SetMarkerType(PatternType.Cross);
        break;
      case 5:
        marker.SetMarkerType(PatternType.Star);
        break;
      case 6:
        marker.SetMarkerType(PatternType.DowJones);
        break;
      case 7:
        marker.SetMarkerType(PatternType.StandardDeviation);
        break;
      case 8:
        marker.SetMarkerType(PatternType.Circle);
        break;
      case 9:
        marker.SetMarkerType(PatternType.Plus);
        break;
    }
    // The size field is divided by 20 with integer division, so 100 gives 5 and 19 gives 0.
    marker.SetSize(BitConverter.ToUInt16(this.recordData, 16) / 20);
    if ((this.recordData[10] & 16) != 0)
    {
      marker.SetInteriorFill(FillMode.None);
    }
    else
    {
      // Index 255 means the interior color comes from bytes 4 to 6 instead of the palette.
      int backIndex = (int) BitConverter.ToUInt16(this.recordData, 14);
      if (backIndex != 255)
        marker.SetInteriorColor(this.palette.GetColor(backIndex));
      else
        marker.SetInteriorColor(Color.FromArgb((int) this.recordData[4], (int) this.recordData[5], (int) this.recordData[6]));
    }
    if ((this.recordData[10] & 32) != 0)
    {
      marker.SetBorderFill(FillMode.None);
      return;
    }
    int foreIndex = (int) BitConverter.ToUInt16(this.recordData, 12);
    // Index 79 is mapped to black before the palette is consulted, and 255 uses bytes 0 to 2.
    if (foreIndex == 79)
      marker.SetBorderColor(Color.Black);
    else if (foreIndex != 255)
      marker.SetBorderColor(this.palette.GetColor(foreIndex));
    else
      marker.SetBorderColor(Color.FromArgb((int) this.recordData[0], (int) this.recordData[1], (int) this.recordData[2]));
  }

  /// <summary>
  /// Advances the reader past 2 bytes without reading a record.
  /// </summary>
  private void WriteZeroBytes() => this.reader.Skip(2);

  /// <summary>
  /// Advances the reader past 18 bytes.
  /// </summary>
  private void WriteEightBytes() => this.reader.Skip(18);

  private void WriteTwoBytes() => this.reader.Skip(2);

  private void SkipEndRecord() => this.reader.Skip(2);

  /// <summary>
  /// Appends as many new sheets as needed to make index valid; with 2 sheets and index 4, three are
  /// added and the count becomes 5.
  /// </summary>
  private SheetData GetOrCreateSheet(int index)
  {
    if (this.Context.GetSheets().Count <= index)
    {
      int num = index - this.Context.GetSheets().Count + 1;
      for (int i = 0; i < num; ++i)
      {
        SheetData sheet = new SheetData(this.Context.GetSheets());
        this.Context.GetSheets().Add(sheet);
      }
    }
    return this.Context.GetSheets().Get(index);
  }

  private string ReadStringAt(int index)
  {
    // Returns the format string of the first entry whose index matches, or an empty string when
    // none does.
    foreach (CellFormat3 format in this.formatTable.GetNumberFormats())
    {
      if (format.GetIndex() == index)
        return format.GetFormatString();
    }
    return "";
  }

  /// <summary>
  /// Starts at depth 0 and reads record types until the end record that brings depth back to 0; for
  /// begin, begin, end, end it returns after the second end.
  /// </summary>
  private void ReadRecordHeader()
  {
    int depth = 0;
    while (true)
    {
      this.recordType = this.reader.ReadUInt16(this.buffer);
      ushort type = this.recordType;
      // Types 10 and 574 stop the scan with an IOException.
      if (type == (ushort) 10 || type == (ushort) 574)
        throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("쏻쏳쏔", 19));
      switch (type)
      {
        case 4147:
          // Begin and end records are followed by a 2-byte skip instead of a length-driven one.
          this.WriteTwoBytes();
          ++depth;
          break;
        case 4148:
          this.SkipEndRecord();
          --depth;
          if (depth == 0)
            return;
          break;
        default:
          // Any other record is skipped whole by reading its 16-bit length and skipping that many
          // bytes.
          this.recordLength = this.reader.ReadUInt16(this.buffer);
          this.reader.Skip((int) this.recordLength);
          break;
      }
    }
  }

  /// <summary>
  /// Codes 0, 1 and 2 map to left, center and right; every other value, including negatives, falls
  /// back to left.
  /// </summary>
  private Alignment GetStyleAt(int index)
  {
    switch (index)
    {
      case 0:
        return Alignment.Left;
      case 1:
        return Alignment.Center;
      case 2:
        return Alignment.Right;
      default:
        return Alignment.Left;
    }
  }

  /// <summary>
  /// Reads red, green and blue from three consecutive bytes; the resulting color is fully opaque.
  /// </summary>
  private Color ReadColorRgb(byte[] data, int offset) => Color.FromArgb((int) data[offset], (int) data[offset + 1], (int) data[offset + 2]);

  private Color ReadColorIndexed(byte[] data, int offset)
  {
    // The palette index is read as a signed 16-bit value at the offset.
    int num = (int) BitConverter.ToInt16(data, offset);
    return this.formatTable.GetPalette().GetColor(num);
  }
}
