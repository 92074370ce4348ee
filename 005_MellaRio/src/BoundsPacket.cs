/*
 * Builds a record of type 0x41 with a 10-byte payload. The horizontal split, vertical split, top
 * row and left column go in as 16-bit values in BitConverter's byte order at offsets 0, 2, 4 and
 * 6, and the active pane goes in as one byte at offset 8, so byte 9 stays zero. WriteBounds and
 * WriteViewport write identical bytes from the same Bounds3 fields.
 */
using System;

internal class BoundsPacket : PacketBase {
    internal BoundsPacket() {
        this.SetRecordType(0x41);
    }

    internal void WriteBounds(Bounds3 bounds) {
        this.SetLength(10);
        // The ushort cast keeps only the low 16 bits, so 70000 would be stored as 4464.
        byte[] bytes = BitConverter.GetBytes((ushort) bounds.GetHorizontalSplit());
        this.data = new byte[10];
        Array.Copy(bytes, 0, this.data, 0, 2);
        bytes = BitConverter.GetBytes((ushort) bounds.GetVerticalSplit());
        Array.Copy(bytes, 0, this.data, 2, 2);
        bytes = BitConverter.GetBytes((ushort) bounds.GetTopRow());
        Array.Copy(bytes, 0, this.data, 4, 2);
        bytes = BitConverter.GetBytes((ushort) bounds.GetLeftColumn());
        Array.Copy(bytes, 0, this.data, 6, 2);
        this.data[8] = bounds.GetActivePane();
    }

    internal void WriteViewport(Bounds3 bounds) {
        this.SetLength(10);
        byte[] bytes = BitConverter.GetBytes((ushort) bounds.GetHorizontalSplit());
        this.data = new byte[10];
        Array.Copy(bytes, 0, this.data, 0, 2);
        bytes = BitConverter.GetBytes((ushort) bounds.GetVerticalSplit());
        Array.Copy(bytes, 0, this.data, 2, 2);
        bytes = BitConverter.GetBytes((ushort) bounds.GetTopRow());
        Array.Copy(bytes, 0, this.data, 4, 2);
        bytes = BitConverter.GetBytes((ushort) bounds.GetLeftColumn());
        Array.Copy(bytes, 0, this.data, 6, 2);
        this.data[8] = bounds.GetActivePane();
    }
}
