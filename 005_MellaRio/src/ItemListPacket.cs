/// <summary>
/// Serializes a CellFormat into one record: a 20-byte header followed by one variable-size block
/// per item. ComputeItemsSize and WriteItems walk the items in the same order with the same
/// per-kind sizes. WriteListHeader uses the first to size the buffer and the second to fill it, so
/// the two must change together. Color items take 20 bytes, font-scheme items 5, indent items 6,
/// and gradient fills 52 plus 22 per color stop; other kinds take none.
/// </summary>
internal class ItemListPacket:RecordBase
{
    internal ItemListPacket()
    {
        SetCode(2173);
    }

    /// <summary>
    /// The index goes to bytes 14-15 and the item count to bytes 18-19, both truncated to 16 bits.
    /// The buffer is sized from GetLength after the second SetLength, so a format with two color
    /// items gets 20+40 = 60 bytes.
    /// </summary>
    internal void WriteListHeader(int index, CellFormat format)
    {
        SetLength(20);
        // The sum is cast to short, so the whole record has to stay under 32768 bytes.
        SetLength((short)(GetLength()+ComputeItemsSize(format)));
        byte[] array=new byte[GetLength()];
        array[0]=125;
        array[1]=(byte)8;
        byte[] value=System.BitConverter.GetBytes((ushort)index);
        System.Buffer.BlockCopy(value, 0, array, 14, 2);
        byte[] value2=System.BitConverter.GetBytes((ushort)format.Count);
        System.Buffer.BlockCopy(value2, 0, array, 18, 2);
        WriteItems(format, array, 20);
        Data=array;
    }

    /// <summary>
    /// For example, two color items and a gradient with 3 stops give 20+20+(52+22*3) = 158 bytes.
    /// </summary>
    internal static int ComputeItemsSize(CellFormat format)
    {
        int size=0;
        for (int i=0; i<format.Count; i++)
        {
            ItemKind kind=format.GetItem(i).Kind;
            switch (kind)
            {
                case ItemKind.ForegroundColor:
                case ItemKind.BackgroundColor:
                case ItemKind.TopBorderColor:
                case ItemKind.BottomBorderColor:
                case ItemKind.LeftBorderColor:
                case ItemKind.RightBorderColor:
                case ItemKind.DiagonalBorderColor:
                case ItemKind.TextColor:
                    size+=20;
                    continue;
                case ItemKind.FontScheme:
                    size+=5;
                    continue;
                case ItemKind.Indent:
                    size+=6;
                    continue;
                case ItemKind.GradientFill:
                    size+=(short)(52+22*((HyperlinkInfo)format.GetItem(i).Value).GetStops().Count);
                    continue;
                default:
                    continue;
            }
        }
        return size;
    }

    /// <summary>
    /// Writes each item starting at offset and returns the offset just past the last one. The kind
    /// byte is written first; the color, font-scheme and indent cases then put their block size at
    /// offset+2 and their payload from offset+4.
    /// </summary>
    internal static int WriteItems(CellFormat format, byte[] buffer, int offset)
    {
        for (int i=0; i<format.Count; i++)
        {
            ItemEntry entry=format.GetItem(i);
            if (offset<buffer.Length)
                buffer[offset]=(byte)entry.Kind;
            ItemKind kind=format.GetItem(i).Kind;
            switch (kind)
            {
                case ItemKind.ForegroundColor:
                case ItemKind.BackgroundColor:
                case ItemKind.TopBorderColor:
                case ItemKind.BottomBorderColor:
                case ItemKind.LeftBorderColor:
                case ItemKind.RightBorderColor:
                case ItemKind.DiagonalBorderColor:
                case ItemKind.TextColor:
                    buffer[offset+2]=20;
                    ColorValue color=(ColorValue)entry.Value;
                    // Byte offset+4 tags the color model: 0 for automatic or unset, 1 for indexed,
                    // 2 for RGB, 3 for theme.
                    switch (color.ColorModel())
                    {
                        case DeviceMode.Automatic:
                        case DeviceMode.Unset:
                            buffer[offset+4]=0;
                            break;
                        case DeviceMode.Rgb:
                            buffer[offset+4]=2;
                            int rgb=color.Rgb();
                            // RGB is stored as red, green and blue from the high byte down,
                            // followed by 0xFF, so 0x112233 gives 11 22 33 FF.
                            buffer[offset+8]=(byte)((rgb>>16)&0xFF);
                            buffer[offset+9]=(byte)((rgb>>8)&0xFF);
                            buffer[offset+10]=(byte)(rgb&0xFF);
                            buffer[offset+11]=byte.MaxValue;
                            break;
                        case DeviceMode.Indexed:
                            buffer[offset+4]=1;
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes(color.Rgb()), 0, buffer, offset+8, 4);
                            break;
                        case DeviceMode.Theme:
                            buffer[offset+4]=3;
                            // Theme brightness is scaled by 32767 and truncated to 16 bits, so 0.5
                            // becomes 16383 and -0.25 becomes -8191.
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes((short)(color.Brightness()*32767.0)), 0, buffer, offset+6, 2);
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes(color.Rgb()), 0, buffer, offset+8, 4);
                            break;
                    }
                    // Every color block is 20 bytes whichever model was written, matching
                    // ComputeItemsSize.
                    offset+=20;
                    continue;
                case ItemKind.FontScheme:
                    buffer[offset+2]=5;
                    buffer[offset+4]=(byte)entry.Value;
                    offset+=5;
                    continue;
                case ItemKind.Indent:
                    buffer[offset+2]=6;
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes((short)entry.Value), 0, buffer, offset+4, 2);
                    offset+=6;
                    continue;
                case ItemKind.GradientFill:
                    offset=WriteGradient(buffer, offset, (HyperlinkInfo)entry.Value);
                    continue;
                // Other kinds add nothing to the offset, matching the zero size ComputeItemsSize
                // gives them.
                default:
                    continue;
            }
        }
        return offset;
    }

    /// <summary>
    /// Writes a gradient block made of 4 header bytes, a 12-byte type area, a 32-byte rectangle
    /// area, a 4-byte stop count and 22 bytes per stop. That adds up to the 52+22*n that
    /// ComputeItemsSize counts, and the method returns the offset after the last stop.
    /// </summary>
    private static int WriteGradient(byte[] buffer, int offset, HyperlinkInfo gradient)
    {
        buffer[offset]=6;
        System.Buffer.BlockCopy(System.BitConverter.GetBytes((ushort)(52+22*gradient.GetStops().Count)), 0, buffer, offset+2, 2);
        offset+=4;
        // Path gradients store the fill-to rectangle. Other types store the angle at offset+4 of
        // the type area and write the fill rectangle only if there is one; otherwise its 32 bytes
        // keep their previous contents.
        if (gradient.GetGradientType()==DataFormat.Path)
        {
            buffer[offset]=1;
            offset+=12;
            // Rectangle edges are divided by 100000 and stored as doubles in left, right, top,
            // bottom order, so 50000 becomes 0.5.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillToRect().Left/100000.0), 0, buffer, offset, 8);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillToRect().Right/100000.0), 0, buffer, offset+8, 8);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillToRect().Top/100000.0), 0, buffer, offset+16, 8);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillToRect().Bottom/100000.0), 0, buffer, offset+24, 8);
        }
        else
        {
            buffer[offset]=0;
            double angle=gradient.GetAngle();
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(angle), 0, buffer, offset+4, 8);
            offset+=12;
            if (gradient.GetFillRect()!=null)
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillRect().Left/100000.0), 0, buffer, offset, 8);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillRect().Right/100000.0), 0, buffer, offset+8, 8);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillRect().Top/100000.0), 0, buffer, offset+16, 8);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetFillRect().Bottom/100000.0), 0, buffer, offset+24, 8);
            }
        }
        // The rectangle area is skipped here on both paths, whether or not a rectangle was
        // written.
        offset+=32;
        System.Buffer.BlockCopy(System.BitConverter.GetBytes(gradient.GetStops().Count), 0, buffer, offset, 4);
        offset+=4;
        for (int i=0; i<gradient.GetStops().Count; i++)
        {
            ColorStopItem stop=gradient.GetStops().GetItem(i);
            int color=stop.Color.Rgb();
            DeviceMode model=stop.Color.ColorModel();
            switch (model)
            {
                case DeviceMode.Automatic:
                case DeviceMode.Unset:
                    buffer[offset]=0;
                    break;
                case DeviceMode.Rgb:
                {
                    // For RGB stops the red and blue bytes swap, so 0x112233 becomes 0x332211
                    // before it is written.
                    int red=color&0xFF;
                    int green=(color&0xFF00)>>8;
                    int blue=(color&0xFF0000)>>16;
                    color=(red<<16)+(green<<8)+blue;
                    buffer[offset]=2;
                    break;
                }
                case DeviceMode.Indexed:
                    buffer[offset]=1;
                    break;
                case DeviceMode.Theme:
                    buffer[offset]=3;
                    break;
            }
            // Each stop holds its model tag at +0, the color at +2, the position divided by 100 at
            // +6 (50 gives 0.5) and the unscaled brightness at +14.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(color), 0, buffer, offset+2, 4);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(stop.GetPosition()/100.0), 0, buffer, offset+6, 8);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(stop.Color.Brightness()), 0, buffer, offset+14, 8);
            offset+=22;
        }
        return offset;
    }
}
