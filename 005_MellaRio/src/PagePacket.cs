/*
 * Builds record type 2173: a 20-byte header (two fixed bytes, the style index at 14, the entry
 * count at 18) followed by a run of attribute entries. ComputeSize and SerializeEntries must agree
 * on each kind's byte size, because Serialize allocates the buffer from the first and fills it
 * with the second. WriteGradient emits the variable-size gradient block. The sizing and writing
 * methods are static and take a buffer and offset, so they can fill any array sized with
 * ComputeSize.
 */
using System;

/// <summary>
/// Builds the extended format record data from a collection of format entries.
/// </summary>
internal class PagePacket : PacketBase
{
    #region Constructor

    internal PagePacket()
    {
        ResetTypeID((short)2173);
    }

    #endregion

    #region Methods

    internal void Serialize(int styleIndex, EntryCollection entries)
    {
        setValueSize(20);
        // For example, one colour entry and one indent entry give 20 + 20 + 6 = 46 bytes.
        setValueSize((short)(getValueSize() + (short)ComputeSize(entries)));
        m_data = new byte[getValueSize()];
        m_data[0] = 125;
        m_data[1] = 8;
        Array.Copy(BitConverter.GetBytes((ushort)styleIndex), 0, m_data, 14, 2);
        // The count includes Reserved entries even though they add no bytes.
        Array.Copy(BitConverter.GetBytes((ushort)entries.Count), 0, m_data, 18, 2);
        SerializeEntries(entries, m_data, 20);
    }

    internal static int ComputeSize(EntryCollection entries)
    {
        int size = 0;
        for (int i = 0; i < entries.Count; i++)
        {
            AttributeKind kind = entries.ItemAt(i).Kind;
            switch (kind)
            {
                case AttributeKind.ForegroundColor:
                case AttributeKind.BackgroundColor:
                case AttributeKind.TopBorderColor:
                case AttributeKind.BottomBorderColor:
                case AttributeKind.LeftBorderColor:
                case AttributeKind.RightBorderColor:
                case AttributeKind.DiagonalBorderColor:
                case AttributeKind.TextColor:
                    size += 20;
                    break;
                case AttributeKind.GradientFill:
                    // A gradient takes a 52-byte fixed part plus 22 bytes per stop, so two stops
                    // give 96; this must match what WriteGradient writes.
                    size += (short)(52 + 22 * ((GradientElement)entries.ItemAt(i).Value).Stops.Count);
                    break;
                case AttributeKind.Reserved:
                    break;
                case AttributeKind.FontScheme:
                    size += 5;
                    break;
                case AttributeKind.Indent:
                    size += 6;
                    break;
            }
        }
        return size;
    }

    /// <summary>
    /// Writes each entry at the running offset and returns the offset just past the last one; the
    /// kind byte is written even for Reserved, which does not advance the offset, unless it would
    /// fall past the end of data.
    /// </summary>
    internal static int SerializeEntries(EntryCollection entries, byte[] data, int offset)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            AttributeEntry entry = entries.ItemAt(i);
            if (offset < data.Length)
                data[offset] = (byte)entry.Kind;
            AttributeKind kind = entries.ItemAt(i).Kind;
            switch (kind)
            {
                case AttributeKind.ForegroundColor:
                case AttributeKind.BackgroundColor:
                case AttributeKind.TopBorderColor:
                case AttributeKind.BottomBorderColor:
                case AttributeKind.LeftBorderColor:
                case AttributeKind.RightBorderColor:
                case AttributeKind.DiagonalBorderColor:
                case AttributeKind.TextColor:
                    {
                        // A colour entry holds its kind at +0, the size 20 at +2, the channel type
                        // at +4, the tint at +6 and the value from +8.
                        data[offset + 2] = 20;
                        ColorRecord color = (ColorRecord)entry.Value;
                        ColorChannel channel = color.GetChannel();
                        switch (channel)
                        {
                            case ColorChannel.Automatic:
                            case ColorChannel.Empty:
                                data[offset + 4] = 0;
                                break;
                            case ColorChannel.Rgb:
                                data[offset + 4] = 2;
                                int rgb = color.GetValue();
                                // RGB is stored from high byte to low, so 0x336699 becomes 0x33,
                                // 0x66, 0x99, followed by 255 at +11.
                                data[offset + 8] = (byte)(rgb >> 16 & 255);
                                data[offset + 9] = (byte)(rgb >> 8 & 255);
                                data[offset + 10] = (byte)(rgb & 255);
                                data[offset + 11] = 255;
                                break;
                            case ColorChannel.Indexed:
                                data[offset + 4] = 1;
                                Array.Copy(BitConverter.GetBytes(color.GetValue()), 0, data, offset + 8, 4);
                                break;
                            case ColorChannel.Theme:
                                data[offset + 4] = 3;
                                // The tint is scaled to a 16-bit value; for example, 0.5 * 32767 =
                                // 16383.5, which truncates to 16383.
                                Array.Copy(BitConverter.GetBytes((short)(color.GetTint() * 32767d)), 0, data, offset + 6, 2);
                                Array.Copy(BitConverter.GetBytes(color.GetValue()), 0, data, offset + 8, 4);
                                break;
                        }
                        // The offset always advances by the full 20 bytes; bytes left unwritten
                        // for a channel stay 0 from allocation.
                        offset += 20;
                        break;
                    }
                case AttributeKind.GradientFill:
                    offset = WriteGradient(data, offset, (GradientElement)entry.Value);
                    break;
                case AttributeKind.Reserved:
                    break;
                case AttributeKind.FontScheme:
                    data[offset + 2] = 5;
                    // The unboxing cast requires Value to hold a boxed byte; any other type throws
                    // InvalidCastException.
                    data[offset + 4] = (byte)entry.Value;
                    offset += 5;
                    break;
                case AttributeKind.Indent:
                    data[offset + 2] = 6;
                    // Value must hold a boxed short for this unboxing cast to succeed.
                    Array.Copy(BitConverter.GetBytes((short)entry.Value), 0, data, offset + 4, 2);
                    offset += 6;
                    break;
            }
        }
        return offset;
    }

    private static int WriteGradient(byte[] data, int offset, GradientElement gradient)
    {
        // Writes byte 6 at offset, replacing the kind byte the caller wrote there, and then the
        // block size at +2.
        data[offset] = 6;
        Array.Copy(BitConverter.GetBytes((ushort)(52 + 22 * gradient.Stops.Count)), 0, data, offset + 2, 2);
        // The layout is a 4-byte head, a 12-byte shape block, four 8-byte doubles and a 4-byte
        // stop count (52 bytes in all), followed by 22 bytes per stop.
        offset += 4;
        LayerKind kind = gradient.GetShapeKind();
        if (kind != LayerKind.Path)
        {
            data[offset] = 0;
            double angle = gradient.GetAngle();
            // The angle double sits at +4 inside the 12-byte shape block, whose first byte is the
            // type 0.
            Array.Copy(BitConverter.GetBytes(angle), 0, data, offset + 4, 8);
            offset += 12;
            // When there is no secondary offset, the four doubles stay 0; otherwise each value is
            // divided by 100000, so 50000 becomes 0.5.
            if (gradient.GetOrCreateSecondaryOffset() != null)
            {
                Array.Copy(BitConverter.GetBytes(gradient.GetOrCreateSecondaryOffset().Left / 100000d), 0, data, offset, 8);
                Array.Copy(BitConverter.GetBytes(gradient.GetOrCreateSecondaryOffset().Right / 100000d), 0, data, offset + 8, 8);
                Array.Copy(BitConverter.GetBytes(gradient.GetOrCreateSecondaryOffset().Top / 100000d), 0, data, offset + 16, 8);
                Array.Copy(BitConverter.GetBytes(gradient.GetOrCreateSecondaryOffset().Bottom / 100000d), 0, data, offset + 24, 8);
            }
        }
        else
        {
            // A path gradient writes type 1 with no angle, leaving the rest of its 12-byte block
            // at 0.
            data[offset] = 1;
            offset += 12;
            Array.Copy(BitConverter.GetBytes(gradient.GetOffset().Left / 100000d), 0, data, offset, 8);
            Array.Copy(BitConverter.GetBytes(gradient.GetOffset().Right / 100000d), 0, data, offset + 8, 8);
            Array.Copy(BitConverter.GetBytes(gradient.GetOffset().Top / 100000d), 0, data, offset + 16, 8);
            Array.Copy(BitConverter.GetBytes(gradient.GetOffset().Bottom / 100000d), 0, data, offset + 24, 8);
        }

        offset += 32;
        Array.Copy(BitConverter.GetBytes(gradient.Stops.Count), 0, data, offset, 4);
        offset += 4;
        for (int i = 0; i < gradient.Stops.Count; i++)
        {
            GradientStop stop = gradient.Stops.ItemAt(i);
            int value = stop.ColorData.GetValue();
            ColorChannel channel = stop.ColorData.GetChannel();
            switch (channel)
            {
                case ColorChannel.Automatic:
                case ColorChannel.Empty:
                    data[offset] = 0;
                    break;
                case ColorChannel.Rgb:
                    {
                        // Swaps the red and blue bytes: 0x112233 becomes 0x332211, which
                        // BitConverter then writes as 0x11, 0x22, 0x33, 0x00.
                        int red = value & 255;
                        int green = (value & 65280) >> 8;
                        int blue = (value & 16711680) >> 16;
                        value = (red << 16) + (green << 8) + blue;
                        data[offset] = 2;
                        break;
                    }
                case ColorChannel.Indexed:
                    data[offset] = 1;
                    break;
                case ColorChannel.Theme:
                    data[offset] = 3;
                    break;
            }
            // Each 22-byte stop holds the type at +0, the value at +2, the position at +6 and the
            // tint at +14.
            Array.Copy(BitConverter.GetBytes(value), 0, data, offset + 2, 4);
            // The position is divided by 100, so a stop at 50 is stored as 0.5.
            Array.Copy(BitConverter.GetBytes(stop.GetPosition() / 100d), 0, data, offset + 6, 8);
            Array.Copy(BitConverter.GetBytes(stop.ColorData.GetTint()), 0, data, offset + 14, 8);
            offset += 22;
        }
        return offset;
    }

    #endregion
}
