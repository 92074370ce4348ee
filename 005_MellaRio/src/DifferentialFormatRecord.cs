/*
 * Serializes the style attributes that a series has flagged as set into one variable-length
 * record. Serialize checks the flags group by group (font, number format, fill, alignment, borders
 * and protection). It turns each chosen attribute into a self-sized byte array through the
 * CreateProperty overloads, CreateColorProperty or CreateBorderProperty, and keeps them in
 * _properties. It then allocates _data once, sized as an 18-byte header plus the properties. It
 * writes the header and the property count, then copies the properties in the order they were
 * added. Colors go through WriteValueTag, which encodes an automatic, indexed, theme or RGB color
 * together with its tint.
 */
using System;
using System.Collections;
using System.Text;

internal class DifferentialFormatRecord : PacketBase
{
    /// <summary>
    /// Holds the byte arrays built by the current Serialize call, in output order; it is recreated
    /// on each call, so properties from an earlier call don't carry over.
    /// </summary>
    private ArrayList _properties;

    internal DifferentialFormatRecord()
    {
        SetRecordType((short)0x88D);
    }

    internal void Serialize(ChartSeries series, bool hasNewBorder, Workbook2 workbook)
    {
        _properties = new ArrayList();
        // The fixed header covers bytes 0–15, then a two-byte property count at 16–17, so
        // properties start at byte 18.
        int length = 18;

        // font properties
        if (series.GetFont() != null && series.IsPropertySet(RecordFlag.Font))
        {
            CellFormat9 font = series.GetFontFormat();

            if (series.IsPropertySet(RecordFlag.FontColor))
                _properties.Add(CreateColorProperty(5, font.FontColor, font.GetColorIndex(), false, workbook));

            if (series.IsPropertySet(RecordFlag.FontName) && font.GetName() != null)
                _properties.Add(CreateProperty(24, font.GetName()));

            if (series.IsPropertySet(RecordFlag.FontWeight))
                _properties.Add(CreateProperty(25, (ushort)font.GetWeight()));

            if (series.IsPropertySet(RecordFlag.FontUnderline))
                _properties.Add(CreateProperty(26, (ushort)TypeMapper.ToCode(font.GetUnderline())));

            if (series.IsPropertySet(RecordFlag.FontScript))
                _properties.Add(CreateProperty(27, (ushort)font.GetScript()));

            // The scheme is added whenever it is non-null, with no flag check of its own.
            if (series.GetFontFormat().GetScheme() != null)
                _properties.Add(CreateProperty(37, TypeMapper.ToCode(series.GetFontFormat().GetScheme())));

            if (series.IsPropertySet(RecordFlag.FontItalic))
                _properties.Add(CreateProperty(28, font.IsItalic()));

            if (series.IsPropertySet(RecordFlag.FontStrikeout))
                _properties.Add(CreateProperty(29, font.IsStrikeout()));

            if (series.IsPropertySet(RecordFlag.FontFamily))
                _properties.Add(CreateProperty(35, font.GetFamily()));

            if (series.IsPropertySet(RecordFlag.FontSize))
                _properties.Add(CreateProperty(36, font.GetSize()));
        }

        // number format
        if (series.IsPropertySet(RecordFlag.NumberFormat))
        {
            int formatIndex = series.GetNumberFormatIndex();
            // The format string goes in as property 38 and its index as the 16-bit property 41.
            _properties.Add(CreateProperty(38, series.GetNumberFormat()));
            _properties.Add(CreateProperty(41, (ushort)formatIndex));
        }

        // fill
        if (series.IsPropertySet(RecordFlag.FillPattern)
            || series.IsPropertySet(RecordFlag.ForegroundColor)
            || series.IsPropertySet(RecordFlag.BackgroundColor))
        {
            int pattern = TypeMapper.ToCode(series.GetFillPattern());

            if (series.IsPropertySet(RecordFlag.FillPattern))
                _properties.Add(CreateProperty(0, (byte)pattern));

            if (series.IsPropertySet(RecordFlag.ForegroundColor))
                _properties.Add(CreateColorProperty(1, series.ForegroundColor, series.GetForegroundIndex(), false, workbook));

            if (series.IsPropertySet(RecordFlag.BackgroundColor))
                _properties.Add(CreateColorProperty(2, series.BackgroundColor, series.GetBackgroundIndex(), false, workbook));
        }

        // alignment
        if (series.IsPropertySet(RecordFlag.Alignment))
        {
            _properties.Add(CreateProperty(15, (byte)TypeMapper.ToCode(series.GetHorizontalAlignment())));
            _properties.Add(CreateProperty(16, (byte)TypeMapper.ToVerticalCode(series.GetVerticalAlignment())));

            // Negative rotations are moved above 90: -45 becomes 90 - (-45) = 135, so 0–90 stay as
            // they are and -1 to -90 become 91–180.
            int rotation = series.GetRotation();
            if (rotation < 0)
                rotation = 90 - rotation;

            _properties.Add(CreateProperty(17, (byte)rotation));
            _properties.Add(CreateProperty(18, (ushort)series.GetIndent()));

            // Property 19 is written only for an explicit left-to-right order (1) or right-to-left
            // order (2); any other value leaves it out.
            if (series.GetReadingOrder() == TextReadingOrder.LeftToRight)
                _properties.Add(CreateProperty(19, (byte)1));
            else if (series.GetReadingOrder() == TextReadingOrder.RightToLeft)
                _properties.Add(CreateProperty(19, (byte)2));

            _properties.Add(CreateProperty(20, series.IsWrapText()));
            _properties.Add(CreateProperty(22, series.IsShrinkToFit()));
        }

        // borders
        if (series.IsPropertySet(RecordFlag.Borders) && series.GetBorders() != null)
        {
            // Each edge is fetched before its flag is tested, and only flagged edges become
            // properties: codes 6–9 for top, bottom, left and right, and 13–14 for vertical and
            // horizontal.
            ControlHost borders = series.GetBorders();

            CellBorder border = borders.GetItem(AccessFlags.Top);
            if (series.IsPropertySet(RecordFlag.TopBorder))
                _properties.Add(CreateBorderProperty(6, AccessFlags.Top, border, series, false, workbook));

            border = borders.GetItem(AccessFlags.Bottom);
            if (series.IsPropertySet(RecordFlag.BottomBorder))
                _properties.Add(CreateBorderProperty(7, AccessFlags.Bottom, border, series, false, workbook));

            border = borders.GetItem(AccessFlags.Left);
            if (series.IsPropertySet(RecordFlag.LeftBorder))
                _properties.Add(CreateBorderProperty(8, AccessFlags.Left, border, series, false, workbook));

            border = borders.GetItem(AccessFlags.Right);
            if (series.IsPropertySet(RecordFlag.RightBorder))
                _properties.Add(CreateBorderProperty(9, AccessFlags.Right, border, series, false, workbook));

            border = borders.GetItem(AccessFlags.Vertical);
            if (series.IsPropertySet(RecordFlag.VerticalBorder))
                _properties.Add(CreateBorderProperty(13, AccessFlags.Vertical, border, series, false, workbook));

            border = borders.GetItem(AccessFlags.Horizontal);
            if (series.IsPropertySet(RecordFlag.HorizontalBorder))
                _properties.Add(CreateBorderProperty(14, AccessFlags.Horizontal, border, series, false, workbook));
        }

        // protection
        if (series.IsPropertySet(RecordFlag.Protection))
        {
            _properties.Add(CreateProperty(43, series.IsLocked()));
            _properties.Add(CreateProperty(44, series.IsHidden()));
        }

        // Example: a 5-byte and a 6-byte property give 18 + 11 = 29 bytes.
        foreach (byte[] property in _properties)
        {
            length += property.Length;
        }

        // This allocation comes only after every property exists, because CreateColorProperty and
        // CreateBorderProperty use _data as their working buffer; building a property after this
        // line would overwrite the record.
        _data = new byte[length];
        SetLength((short)length);
        // Bytes 0–1 repeat the record type 0x88D, low byte first.
        _data[0] = 0x8D;
        _data[1] = 0x08;

        if (hasNewBorder)
        {
            _data[12] |= 2;
        }

        _data[12] = 3;
        // Header bytes 14–15 stay zero; the count goes to 16–17, so the copy loop below starts at
        // byte 18.
        int offset = 14;
        offset += 2;
        Array.Copy(BitConverter.GetBytes(_properties.Count), 0, _data, offset, 2);
        offset += 2;

        foreach (byte[] property in _properties)
        {
            Array.Copy(property, 0, _data, offset, property.Length);
            offset += property.Length;
        }
    }

    /// <summary>
    /// A boolean is stored as a one-byte property holding 1 or 0.
    /// </summary>
    private byte[] CreateProperty(int type, bool value)
    {
        return CreateProperty(type, (byte)(value ? 1 : 0));
    }

    /// <summary>
    /// All overloads share one layout: type id in bytes 0–1, total size at byte 2 and the value
    /// from byte 4. A byte value makes a 5-byte property.
    /// </summary>
    private byte[] CreateProperty(int type, byte value)
    {
        byte[] property = new byte[5];
        Array.Copy(BitConverter.GetBytes((ushort)type), 0, property, 0, 2);
        property[2] = 5;
        property[4] = value;
        return property;
    }

    private byte[] CreateProperty(int type, ushort value)
    {
        byte[] property = new byte[6];
        Array.Copy(BitConverter.GetBytes((ushort)type), 0, property, 0, 2);
        property[2] = 6;
        Array.Copy(BitConverter.GetBytes(value), 0, property, 4, 2);
        return property;
    }

    /// <summary>
    /// A 32-bit value makes an 8-byte property, with the value in bytes 4–7.
    /// </summary>
    private byte[] CreateProperty(int type, int value)
    {
        byte[] property = new byte[8];
        Array.Copy(BitConverter.GetBytes((ushort)type), 0, property, 0, 2);
        property[2] = 8;
        Array.Copy(BitConverter.GetBytes(value), 0, property, 4, 4);
        return property;
    }

    /// <summary>
    /// Builds a 12-byte property whose 8-byte color tag sits at bytes 4–11, using _data as the
    /// buffer that WriteValueTag fills. When isEmpty is true, only the marker 4 is written at byte
    /// 4.
    /// </summary>
    private byte[] CreateColorProperty(int type, ColorRecord color, int index, bool isEmpty, Workbook2 workbook)
    {
        _data = new byte[12];
        Array.Copy(BitConverter.GetBytes((ushort)type), 0, _data, 0, 2);
        _data[2] = 12;

        if (isEmpty)
        {
            _data[4] = 4;
            return _data;
        }

        WriteValueTag(_data, 4, color, 64, workbook);
        return _data;
    }

    /// <summary>
    /// The size is 6 header bytes plus the UTF-16 text: "Arial" gives 6 + 5 × 2 = 16 bytes, with 16
    /// in bytes 2–3 and the character count 5 in bytes 4–5.
    /// </summary>
    private byte[] CreateProperty(int type, string value)
    {
        byte[] property = new byte[6 + value.Length * 2];
        Array.Copy(BitConverter.GetBytes((ushort)type), 0, property, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)property.Length), 0, property, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, property, 4, 2);
        byte[] text = Encoding.Unicode.GetBytes(value);
        Array.Copy(text, 0, property, 6, text.Length);
        return property;
    }

    /// <summary>
    /// Builds a 14-byte property: a color tag from the border's colors at bytes 4–11, then the line
    /// style code at bytes 12–13. The line style is written even when isEmpty skips the color.
    /// </summary>
    private byte[] CreateBorderProperty(int type, AccessFlags position, CellBorder border, ChartSeries series, bool isEmpty, Workbook2 workbook)
    {
        _data = new byte[14];
        Array.Copy(BitConverter.GetBytes((ushort)type), 0, _data, 0, 2);
        _data[2] = 14;

        if (isEmpty)
        {
            _data[4] = 4;
        }
        else
        {
            WriteValueTag(_data, 4, border.colors, 64, workbook);
        }

        int lineStyle = TypeMapper.ToCode(border.Binding());
        Array.Copy(BitConverter.GetBytes((ushort)lineStyle), 0, _data, 12, 2);
        return _data;
    }

    /// <summary>
    /// Writes an 8-byte color tag into _data starting at offset. An automatic color writes type 1
    /// with autoIndex at offset+1..+2 and returns early.
    /// </summary>
    internal void WriteValueTag(byte[] buffer, int offset, ColorRecord color, int autoIndex, Workbook2 workbook)
    {
        if (color.IsAutomatic())
        {
            _data[offset] = 1;
            Array.Copy(BitConverter.GetBytes((ushort)autoIndex), 0, _data, offset + 1, 2);
            return;
        }

        // The type byte is the channel code shifted left one bit, plus 1 for every channel except
        // RGB: theme gives 3 × 2 + 1 = 7, indexed gives 3 and RGB gives 4.
        if (color.GetChannel() != ColorChannel.Rgb)
            _data[offset] = (byte)((ToTypeCode(color.GetChannel()) << 1) + 1);
        else
            _data[offset] = (byte)(ToTypeCode(color.GetChannel()) << 1);

        _data[offset + 1] = (byte)color.GetIndex();
        // The tint is scaled to a signed 16-bit value; for example, 0.5 gives 16383 after
        // truncation.
        Array.Copy(BitConverter.GetBytes((short)(color.GetTint() * 32767d)), 0, _data, offset + 2, 2);

        // The color is split into red, green and blue bytes at offset+4..+6, followed by 255.
        int rgb = color.GetRgb(workbook);
        _data[offset + 4] = (byte)((rgb & 0xFF0000) >> 16);
        _data[offset + 5] = (byte)((rgb & 0xFF00) >> 8);
        _data[offset + 6] = (byte)(rgb & 0xFF);
        _data[offset + 7] = 255;
    }

    /// <summary>
    /// Maps a color channel to its code; NotSet and any unlisted channel both give 4.
    /// </summary>
    internal byte ToTypeCode(ColorChannel channel)
    {
        switch (channel)
        {
            case ColorChannel.Automatic:
                return 0;
            case ColorChannel.NotSet:
                return 4;
            case ColorChannel.Rgb:
                return 2;
            case ColorChannel.Indexed:
                return 1;
            case ColorChannel.Theme:
                return 3;
            default:
                return 4;
        }
    }
}
