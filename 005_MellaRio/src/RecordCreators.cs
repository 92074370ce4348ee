/*
 * Builds binary record payloads from spreadsheet objects: cell style formatting, rich-text runs
 * and shape data, plus two plain string holders. RecordListWriter.Build checks a cell style's
 * flags and turns each attribute that is set into a small byte block through the CreateProperty
 * overloads. It then adds up the block sizes and copies the blocks after a six-byte header into
 * Payload. CellTableWriter writes a text string followed by a table of run start positions and
 * workbook font positions. ExtendedDataRecord copies a shape's bounds and raw data into a single
 * payload.
 */
using System;
using System.Collections;

internal class RecordListWriter : SerializableRecord
{
    /// <summary>
    /// Holds one byte[] per emitted property, in emission order. Build recreates it on every call,
    /// so a writer can be rebuilt without blocks piling up.
    /// </summary>
    private System.Collections.ArrayList properties;
    internal RecordListWriter()
    {
        Kind = 507;
    }
    internal void Build(CellStyle2 style, bool isStyle, WorkbookContext3 context)
    {
        this.properties = new ArrayList();
        // Starts at the six header bytes; each property block's length is added later.
        int length = 6;
        if (style.RawFont() != null && style.HasFlag(CellFlag.Font))
        {
            FontInfo4 font = style.Font();
            if (style.HasFlag(CellFlag.FontColor))
            {
                // Each property block starts with a two-byte id and a size byte at offset 2, with
                // its value from offset 4 (strings and gradient stops differ). Here id 5 carries
                // the font color.
                this.properties.Add(this.CreateProperty(5, font.Color, font.ColorIndex(), false, context));
            }
            if (style.HasFlag(CellFlag.FontName) && font.Name() != null)
            {
                this.properties.Add(this.CreateProperty(24, font.Name()));
            }
            if (style.HasFlag(CellFlag.FontBold))
            {
                this.properties.Add(this.CreateProperty(25, (ushort)font.Weight()));
            }
            if (style.HasFlag(CellFlag.FontUnderline))
            {
                this.properties.Add(this.CreateProperty(26, (ushort)NumericHelper.ToInt32(font.Underline())));
            }
            if (style.HasFlag(CellFlag.FontScript))
            {
                this.properties.Add(this.CreateProperty(27, (ushort)font.Script()));
            }
            // Unlike the other font attributes, the scheme property is emitted whenever the font
            // has a scheme, whatever the style flags say.
            if (style.Font().Scheme() != null)
            {
                this.properties.Add(this.CreateProperty(37, NumericHelper.ToInt32(style.Font().Scheme())));
            }
            if (style.HasFlag(CellFlag.FontItalic))
            {
                this.properties.Add(this.CreateProperty(28, font.Italic()));
            }
            if (style.HasFlag(CellFlag.FontStrikethrough))
            {
                this.properties.Add(this.CreateProperty(29, font.Strikethrough()));
            }
            if (style.HasFlag(CellFlag.FontFamily))
            {
                this.properties.Add(this.CreateProperty(35, font.Family()));
            }
            if (style.HasFlag(CellFlag.FontSize))
            {
                this.properties.Add(this.CreateProperty(36, font.Size()));
            }
        }
        if (style.HasFlag(CellFlag.NumberFormat))
        {
            // A number format gives two blocks: the format string (id 38) and its numeric index
            // (id 41).
            int formatIndex = style.NumberFormatIndex();
            this.properties.Add(this.CreateProperty(38, style.NumberFormat()));
            this.properties.Add(this.CreateProperty(41, (ushort)formatIndex));
        }
        if (style.HasFlag(CellFlag.FillPattern) || style.HasFlag(CellFlag.FillForeColor) || style.HasFlag(CellFlag.FillBackColor) || style.HasGradient())
        {
            // A gradient takes the place of pattern and fore/back colors. One gradient block is
            // written, then one stop block per stop position.
            if (style.HasGradient())
            {
                FontRecord3 record = FontRecord3.ReadFont(style);
                ColorInfo gradient = record.Color;
                this.properties.Add(this.CreateProperty(3, gradient));
                if (gradient.StopPositions != null)
                {
                    int count = gradient.StopPositions.Length;
                    // StopColors is read with the same index as StopPositions, so it must be at
                    // least as long.
                    for (int i = 0; i < count; i++)
                    {
                        this.properties.Add(this.CreateProperty(4, gradient.StopPositions[i], gradient.StopColors[i], context));
                    }
                }
            }
            else
            {
                // The pattern is converted even when the pattern flag is clear; it is only written
                // when that flag is set.
                int pattern = NumericHelper.ToInt32(style.FillPattern());
                if (style.HasFlag(CellFlag.FillPattern))
                {
                    this.properties.Add(this.CreateProperty(0, (byte)pattern));
                }
                if (style.HasFlag(CellFlag.FillForeColor))
                {
                    this.properties.Add(this.CreateProperty(1, style.ForeColor, style.ForeColorIndex(), false, context));
                }
                if (style.HasFlag(CellFlag.FillBackColor))
                {
                    this.properties.Add(this.CreateProperty(2, style.BackColor, style.BackColorIndex(), false, context));
                }
            }
        }
        if (style.HasFlag(CellFlag.Alignment))
        {
            this.properties.Add(this.CreateProperty(15, (byte)NumericHelper.ToInt32(style.HorizontalAlignment())));
            this.properties.Add(this.CreateProperty(16, (byte)NumericHelper.ToInteger(style.VerticalAlignment())));
            // Negative rotations are stored above 90. For example, -45 becomes 90 - (-45) = 135,
            // which still fits the byte cast below.
            int num2 = style.Rotation();
            if (num2 < 0)
            {
                num2 = 90 - num2;
            }
            this.properties.Add(this.CreateProperty(17, (byte)num2));
            this.properties.Add(this.CreateProperty(18, (ushort)style.Indent()));
            // Only these two reading orders emit property 19 (1 or 2). Any other value writes
            // nothing.
            if (style.ReadingOrder() == ProtectionKind.LeftToRight)
            {
                this.properties.Add(this.CreateProperty(19, (byte)1));
            }
            else if (style.ReadingOrder() == ProtectionKind.RightToLeft)
            {
                this.properties.Add(this.CreateProperty(19, (byte)2));
            }
            this.properties.Add(this.CreateProperty(20, style.WrapText()));
            this.properties.Add(this.CreateProperty(22, style.ShrinkToFit()));
        }
        if (style.HasFlag(CellFlag.Borders) && style.Borders() != null)
        {
            BorderSet borders = style.Borders();
            // Each side is fetched in a fixed order, but it is written only when its own flag is
            // set. Ids 6 to 9 are top, bottom, left and right; 13 and 14 are the diagonals.
            BorderLine line = borders.GetBorder(BorderSide.Top);
            if (style.HasFlag(CellFlag.BorderTop))
            {
                this.properties.Add(this.CreateProperty(6, BorderSide.Top, line, style, false, context));
            }
            line = borders.GetBorder(BorderSide.Bottom);
            if (style.HasFlag(CellFlag.BorderBottom))
            {
                this.properties.Add(this.CreateProperty(7, BorderSide.Bottom, line, style, false, context));
            }
            line = borders.GetBorder(BorderSide.Left);
            if (style.HasFlag(CellFlag.BorderLeft))
            {
                this.properties.Add(this.CreateProperty(8, BorderSide.Left, line, style, false, context));
            }
            line = borders.GetBorder(BorderSide.Right);
            if (style.HasFlag(CellFlag.BorderRight))
            {
                this.properties.Add(this.CreateProperty(9, BorderSide.Right, line, style, false, context));
            }
            line = borders.GetBorder(BorderSide.DiagonalUp);
            if (style.HasFlag(CellFlag.DiagonalUp))
            {
                this.properties.Add(this.CreateProperty(13, BorderSide.DiagonalUp, line, style, false, context));
            }
            line = borders.GetBorder(BorderSide.DiagonalDown);
            if (style.HasFlag(CellFlag.DiagonalDown))
            {
                this.properties.Add(this.CreateProperty(14, BorderSide.DiagonalDown, line, style, false, context));
            }
        }
        if (style.HasFlag(CellFlag.Protection))
        {
            this.properties.Add(this.CreateProperty(43, style.Locked()));
            this.properties.Add(this.CreateProperty(44, style.Hidden()));
        }
        // The header and every block are sized before Payload is allocated. The color and border
        // CreateProperty overloads use Payload as scratch space, so this allocation has to come
        // after all blocks are built.
        foreach (byte[] buffer2 in this.properties)
        {
            length += buffer2.Length;
        }
        Payload = new byte[length];
        // Header byte 0 is 64 when building for a style, and byte 1 is 128 when the style has no
        // parent; bytes 2 and 3 stay zero.
        if (isStyle)
        {
            Payload[0] = 64;
        }
        int index = 2;
        if (!style.HasParent())
        {
            Payload[1] = 128;
        }
        index += 2;
        // The property count takes only its low two bytes, at offsets 4 and 5. The copy loop then
        // starts writing blocks at offset 6.
        Array.Copy(BitConverter.GetBytes(this.properties.Count), 0, Payload, index, 2);
        index += 2;
        foreach (byte[] buffer3 in this.properties)
        {
            Array.Copy(buffer3, 0, Payload, index, buffer3.Length);
            index += buffer3.Length;
        }
    }
    /// <summary>
    /// A gradient stop block is 22 bytes: id, size 22, the stop position as 8 bytes at offset 6,
    /// and the color written at offset 14.
    /// </summary>
    private byte[] CreateProperty(int id, double position, ColorValue color, WorkbookContext3 context)
    {
        byte[] dst = new byte[22];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, dst, 0, 2);
        dst[2] = 22;
        Array.Copy(BitConverter.GetBytes(position), 0, dst, 6, 8);
        this.WriteValue(dst, 14, color, 0x40, context);
        return dst;
    }
    /// <summary>
    /// A gradient block is 48 bytes. Offset 4 gets the integer 1 only when GradientType matches the
    /// compared string. The degree and the four fill-to values follow as 8 bytes each, at offsets
    /// 8, 16, 24, 32 and 40.
    /// </summary>
    private byte[] CreateProperty(int id, ColorInfo gradient)
    {
        byte[] sourceArray = new byte[48];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, sourceArray, 0, 2);
        sourceArray[2] = 48;
        if (gradient.GradientType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
        {
            Array.Copy(BitConverter.GetBytes(1), 0, sourceArray, 4, 4);
        }
        Array.Copy(BitConverter.GetBytes(gradient.Degree), 0, sourceArray, 8, 8);
        Array.Copy(BitConverter.GetBytes(gradient.FillToLeft), 0, sourceArray, 0x10, 8);
        Array.Copy(BitConverter.GetBytes(gradient.FillToRight), 0, sourceArray, 0x18, 8);
        Array.Copy(BitConverter.GetBytes(gradient.FillToTop), 0, sourceArray, 0x20, 8);
        Array.Copy(BitConverter.GetBytes(gradient.FillToBottom), 0, sourceArray, 40, 8);
        return sourceArray;
    }
    private byte[] CreateProperty(int id, bool value)
    {
        // Booleans are written as one-byte blocks holding 1 or 0.
        return this.CreateProperty(id, value ? ((byte)1) : ((byte)0));
    }
    /// <summary>
    /// A one-byte value block is 5 bytes long, with the value at offset 4.
    /// </summary>
    private byte[] CreateProperty(int id, byte value)
    {
        byte[] dst = new byte[5];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, dst, 0, 2);
        dst[2] = 5;
        dst[4] = value;
        return dst;
    }
    private byte[] CreateProperty(int id, ushort value)
    {
        byte[] dst = new byte[6];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, dst, 0, 2);
        dst[2] = 6;
        Array.Copy(BitConverter.GetBytes(value), 0, dst, 4, 2);
        return dst;
    }
    private byte[] CreateProperty(int id, int value)
    {
        byte[] dst = new byte[8];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, dst, 0, 2);
        dst[2] = 8;
        Array.Copy(BitConverter.GetBytes(value), 0, dst, 4, 4);
        return dst;
    }
    /// <summary>
    /// A color block is 12 bytes. When automatic is true, only the marker 4 goes at offset 4 and
    /// the color is ignored. The buffer is this.Payload itself, so each call replaces the previous
    /// Payload.
    /// </summary>
    private byte[] CreateProperty(int id, ColorValue color, int colorIndex, bool automatic, WorkbookContext3 context)
    {
        this.Payload = new byte[12];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, this.Payload, 0, 2);
        this.Payload[2] = 12;
        if (automatic)
        {
            this.Payload[4] = 4;
        }
        else
        {
            this.WriteValue(this.Payload, 4, color, 0x40, context);
        }
        return this.Payload;
    }
    /// <summary>
    /// A string block stores its total size as two bytes at offset 2, then the character count and
    /// UTF-16 characters from offset 6. For example, "Arial" gives 6 + 5*2 = 16 bytes.
    /// </summary>
    private byte[] CreateProperty(int id, string value)
    {
        byte[] array = new byte[6 + (value.Length * 2)];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, array, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)array.Length), 0, array, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, array, 4, 2);
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
        Array.Copy(bytes, 0, array, 6, bytes.Length);
        return array;
    }
    /// <summary>
    /// A border block is 14 bytes: id, size, the color (or the automatic marker) from offset 4, and
    /// the line style as two bytes at offset 12. The side and style arguments are not read.
    /// </summary>
    private byte[] CreateProperty(int id, BorderSide side, BorderLine line, CellStyle2 style, bool automatic, WorkbookContext3 context)
    {
        int length;
        this.Payload = new byte[14];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, this.Payload, 0, 2);
        this.Payload[2] = 14;
        if (automatic)
        {
            this.Payload[4] = 4;
        }
        else
        {
            this.WriteValue(this.Payload, 4, line.Color, 0x40, context);
        }
        length = NumericHelper.ToInt32(line.LineStyle());
        Array.Copy(BitConverter.GetBytes((ushort)length), 0, this.Payload, 12, 2);
        return this.Payload;
    }
}
internal class CellTableWriter : SerializableRecord
{
    internal CellTableWriter()
    {
        Kind = 637;
    }
    /// <summary>
    /// With no run list, a single run is written that starts at character 0 and uses the text's own
    /// font index. Otherwise there is one entry per run in the list.
    /// </summary>
    internal void WriteCellTable(AttributeInfo attributes, WorkbookContext3 context)
    {
        int count = 0;
        if (attributes.Runs() == null)
        {
            count = 1;
        }
        else
        {
            count = attributes.Runs().Count;
        }
        if (attributes.Text() != null)
        {
            // The size is 5 bytes plus two per character, then 4 for the run count and 4 per run
            // (a 2-byte start and a 2-byte font position).
            this.Payload = new byte[(5 + (attributes.Text().Length * 2)) + 4 + (count * 4)];
        }
        else
        {
            this.Payload = new byte[5 + 4 + (count * 4)];
        }
        // Byte 0 is set to 1, and the string is written from offset 1.
        Payload[0] = 1;
        int index = 1;
        BinarySerializer.WriteString(Payload, ref index, attributes.Text());
        // The run count is stored as a full four-byte integer. Each run field below keeps only the
        // low two bytes of its int.
        Array.Copy(BitConverter.GetBytes(count), 0, Payload, index, 4);
        index += 4;
        if (count == 1)
        {
            int firstChar = 0;
            int fontId = attributes.FontIndex();
            Array.Copy(BitConverter.GetBytes(firstChar), 0, Payload, index, 2);
            index += 2;
            // Writes the font's position in the workbook font list, not its Index value.
            int fontIndex = this.FindFontIndex(fontId, context.Workbook());
            Array.Copy(BitConverter.GetBytes(fontIndex), 0, Payload, index, 2);
            index += 2;
            return;
        }
        for (int i = 0; i < count; i++)
        {
            // This assumes every entry in Runs is a TextRun2; any other type fails at the cast.
            TextRun2 run = (TextRun2)attributes.Runs()[i];
            int start = run.StartIndex();
            int fontId = run.Font().Index();
            int fontIndex = this.FindFontIndex(fontId, context.Workbook());
            Array.Copy(BitConverter.GetBytes(start), 0, Payload, index, 2);
            index += 2;
            Array.Copy(BitConverter.GetBytes(fontIndex), 0, Payload, index, 2);
            index += 2;
        }
    }
    /// <summary>
    /// Scans the workbook fonts in order and returns the position of the first one whose Index
    /// equals fontId. It returns -1 if none matches, which becomes 0xFFFF once truncated to two
    /// bytes on little-endian platforms.
    /// </summary>
    private int FindFontIndex(int fontId, Workbook2 workbook)
    {
        for (int i = 0; i < workbook.Fonts().Count; i++)
        {
            if (fontId == ((FontInfo4)workbook.Fonts()[i]).Index())
            {
                return i;
            }
        }
        return -1;
    }
}
internal class ExtendedDataRecord : SerializableRecord
{
    internal ExtendedDataRecord(ShapeRecord shape)
    {
        this.Kind = 0x1aa;
        int length = shape.Data().Length;
        // The first 0x11 bytes hold the bounds from WriteBounds, and the shape's data bytes are
        // copied right after them.
        this.Payload = new byte[0x11 + length];
        BinarySerializer.WriteBounds(shape.Bounds(), this.Payload, 0);
        Array.Copy(shape.Data(), 0, this.Payload, 0x11, length);
    }
}
internal class LabelSet
{
    internal string Label;
    internal string Description;
    internal Worksheet2 Options;
    internal string Prefix;
    internal string Suffix;
}
internal class CaptionSet
{
    internal string Caption;
    internal string Subtitle;
    internal string Footer;
    internal string Header;
    internal string Note;
    /// <summary>
    /// When initialize is true, Caption, Subtitle, Footer and Header all get the same value from
    /// RecordTableEnumerator.b. Note is never set here, so it stays null.
    /// </summary>
    internal CaptionSet(bool initialize)
    {
        if (initialize)
        {
            this.Caption = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            this.Subtitle = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            this.Footer = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            this.Header = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
    }
}
