/*
 * Serializes a list of typed entries into record type 0x87d: a 20-byte header carrying an index
 * and an entry count, followed by one variable-size item per entry. ComputeListSize predicts the
 * item bytes so WriteListHeader can allocate the buffer once, and WriteListItems must then write
 * exactly that many bytes, so the two switches have to agree on every size. Colours take 20 bytes,
 * font schemes 5, indents 6, and gradients a 52-byte block plus 22 bytes per stop.
 */
using System;

internal class ListPacket : PacketBase {
    internal ListPacket() {
        this.SetRecordType(0x87d);
    }

    internal void WriteListHeader(int index, EntryCollection entries) {
        this.SetLength(20);
        // Total length is the 20-byte header plus the item bytes; one colour and one indent give
        // 20 + 20 + 6 = 46.
        this.SetLength((short) (this.GetLength() + (short) ComputeListSize(entries)));
        this.data = new byte[this.GetLength()];
        this.data[0] = 0x7d;
        this.data[1] = 8;
        // The index goes at offset 14 and the entry count at offset 18, each as 16 bits; items
        // start right after the header at offset 20.
        Array.Copy(BitConverter.GetBytes((ushort) index), 0, this.data, 14, 2);
        Array.Copy(BitConverter.GetBytes((ushort) entries.Count), 0, this.data, 0x12, 2);
        WriteListItems(entries, this.data, 20);
    }

    internal static int ComputeListSize(EntryCollection entries) {
        int size = 0;
        for (int index = 0; index < entries.Count; index++) {
            switch (entries.GetEntry(index).Key) {
                case FieldKind.ForegroundColor:
                case FieldKind.BackgroundColor:
                case FieldKind.TopBorderColor:
                case FieldKind.BottomBorderColor:
                case FieldKind.LeftBorderColor:
                case FieldKind.RightBorderColor:
                case FieldKind.DiagonalBorderColor:
                case FieldKind.TextColor:
                    size += 20;
                    break;

                case FieldKind.Gradient:
                    // 0x34 + 0x16 per stop is 52 + 22n, matching WriteGradient's layout; two stops
                    // need 96 bytes.
                    size += (short) (0x34 + (0x16 * ((GradientFill) entries.GetEntry(index).Value).Stops().Count));
                    break;

                case FieldKind.FontScheme:
                    size += 5;
                    break;

                case FieldKind.Indent:
                    size += 6;
                    break;
            }
        }
        return size;
    }

    internal static int WriteListItems(EntryCollection entries, byte[] buffer, int offset) {
        for (int index = 0; index < entries.Count; index++) {
            KeyValueEntry entry = entries.GetEntry(index);
            // Every item starts with its kind byte; for kinds not handled below the offset does
            // not move, so the next item is written over that byte.
            buffer[offset] = (byte) entry.Key;
            switch (entries.GetEntry(index).Key) {
                case FieldKind.ForegroundColor:
                case FieldKind.BackgroundColor:
                case FieldKind.TopBorderColor:
                case FieldKind.BottomBorderColor:
                case FieldKind.LeftBorderColor:
                case FieldKind.RightBorderColor:
                case FieldKind.DiagonalBorderColor:
                case FieldKind.TextColor:
                    // A colour item holds its size 20 at +2 and a kind code at +4 (0 none or
                    // automatic, 1 indexed, 2 RGB, 3 theme), with the colour value from +8.
                    buffer[offset + 2] = 20;
                    ColorValue color = (ColorValue) entry.Value;
                    switch (color.Kind()) {
                        case BorderLineStyle.None:
                        case BorderLineStyle.Auto:
                            buffer[offset + 4] = 0;
                            break;

                        case BorderLineStyle.Rgb:
                            buffer[offset + 4] = 2;
                            int rgb = color.Rgb();
                            // The three colour bytes are written highest first, so 0x112233 gives
                            // 11 22 33 at +8 to +10, followed by 0xFF at +11.
                            buffer[offset + 8] = (byte) ((rgb >> 0x10) & 0xff);
                            buffer[offset + 9] = (byte) ((rgb >> 8) & 0xff);
                            buffer[offset + 10] = (byte) (rgb & 0xff);
                            buffer[offset + 11] = 0xff;
                            break;

                        case BorderLineStyle.Indexed:
                            buffer[offset + 4] = 1;
                            Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset + 8, 4);
                            break;

                        case BorderLineStyle.Theme:
                            buffer[offset + 4] = 3;
                            // Amount is scaled to a signed 16-bit value and truncated, so 0.5
                            // becomes 16383.
                            Array.Copy(BitConverter.GetBytes((short) (color.Amount() * 32767.0)), 0, buffer, offset + 6, 2);
                            Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset + 8, 4);
                            break;
                    }
                    offset += 20;
                    break;

                case FieldKind.Gradient:
                    // WriteGradient overwrites the kind byte already at offset and returns the
                    // offset just past the whole gradient block.
                    offset = WriteGradient(buffer, offset, (GradientFill) entry.Value);
                    break;

                case FieldKind.FontScheme:
                    buffer[offset + 2] = 5;
                    buffer[offset + 4] = (byte) entry.Value;
                    offset += 5;
                    break;

                case FieldKind.Indent:
                    buffer[offset + 2] = 6;
                    Array.Copy(BitConverter.GetBytes((short) entry.Value), 0, buffer, offset + 4, 2);
                    offset += 6;
                    break;
            }
        }
        return offset;
    }

    private static int WriteGradient(byte[] buffer, int offset, GradientFill fill) {
        // Block header: byte 6 at +0 and the block length, 52 + 22 per stop, at +2; the body
        // starts 4 bytes in.
        buffer[offset] = 6;
        Array.Copy(BitConverter.GetBytes((ushort) (0x34 + (0x16 * fill.Stops().Count))), 0, buffer, offset + 2, 2);
        offset += 4;
        // Body byte 0 is 0 for non-path fills and 1 for path fills; bytes 4 to 11 hold the angle
        // only in the non-path case.
        if (fill.Mode() != FillMode2.Path) {
            buffer[offset] = 0;
            double angle = fill.Angle();
            Array.Copy(BitConverter.GetBytes(angle), 0, buffer, offset + 4, 8);
            offset += 12;
            // With no PathRect the four rectangle doubles stay zero; otherwise each edge is
            // divided by 100000, so 50000 is stored as 0.5.
            if (fill.PathRect() != null) {
                Array.Copy(BitConverter.GetBytes(fill.PathRect().Left / 100000.0), 0, buffer, offset, 8);
                Array.Copy(BitConverter.GetBytes(fill.PathRect().Right / 100000.0), 0, buffer, offset + 8, 8);
                Array.Copy(BitConverter.GetBytes(fill.PathRect().Top / 100000.0), 0, buffer, offset + 0x10, 8);
                Array.Copy(BitConverter.GetBytes(fill.PathRect().Bottom / 100000.0), 0, buffer, offset + 0x18, 8);
            }
        } else {
            buffer[offset] = 1;
            offset += 12;
            Array.Copy(BitConverter.GetBytes(fill.PathFill().Left / 100000.0), 0, buffer, offset, 8);
            Array.Copy(BitConverter.GetBytes(fill.PathFill().Right / 100000.0), 0, buffer, offset + 8, 8);
            Array.Copy(BitConverter.GetBytes(fill.PathFill().Top / 100000.0), 0, buffer, offset + 0x10, 8);
            Array.Copy(BitConverter.GetBytes(fill.PathFill().Bottom / 100000.0), 0, buffer, offset + 0x18, 8);
        }
        // Both branches reach this point 16 bytes into the block; after the 32-byte rectangle the
        // 4-byte stop count completes the 52 fixed bytes.
        offset += 0x20;
        Array.Copy(BitConverter.GetBytes(fill.Stops().Count), 0, buffer, offset, 4);
        offset += 4;
        for (int index = 0; index < fill.Stops().Count; index++) {
            ColorSettings stop = fill.Stops().GetItem(index);
            int rgb = stop.colorOptions.Rgb();
            switch (stop.colorOptions.Kind()) {
                case BorderLineStyle.None:
                case BorderLineStyle.Auto:
                    buffer[offset] = 0;
                    break;

                case BorderLineStyle.Rgb:
                    // RGB stops are stored with their low and high bytes swapped, so 0x112233
                    // becomes 0x332211; other kinds write Rgb() unchanged.
                    int low = rgb & 0xff;
                    int middle = (rgb & 0xff00) >> 8;
                    int high = (rgb & 0xff0000) >> 0x10;
                    rgb = ((low << 0x10) + (middle << 8)) + high;
                    buffer[offset] = 2;
                    break;

                case BorderLineStyle.Indexed:
                    buffer[offset] = 1;
                    break;

                case BorderLineStyle.Theme:
                    buffer[offset] = 3;
                    break;
            }
            Array.Copy(BitConverter.GetBytes(rgb), 0, buffer, offset + 2, 4);
            // Each 22-byte stop holds the kind byte at +0, the colour int at +2, Scale divided by
            // 100 as a double at +6 (50 gives 0.5) and Amount as a double at +14.
            Array.Copy(BitConverter.GetBytes(stop.GetScale() / 100.0), 0, buffer, offset + 6, 8);
            Array.Copy(BitConverter.GetBytes(stop.colorOptions.Amount()), 0, buffer, offset + 14, 8);
            offset += 22;
        }
        return offset;
    }
}
