/*
 * Builds a record of type 0xe5 holding a 16-bit range count followed by 8 bytes per cell range.
 * Each entry has Left and Top as 16-bit values at +0 and +2, then the low bytes of Right at +4 and
 * Bottom at +6. The second constructor writes only the ranges from start up to, but not including,
 * end.
 */
using System;

internal class RangePacket : PacketBase {
    internal RangePacket(RangeList ranges) {
        this.SetRecordType(0xe5);
        // The length is 2 plus 8 per range, held as a short; three ranges give 26.
        this.SetLength((short) ((ranges.Count * 8) + 2));
        this.data = new byte[this.GetLength()];
        Array.Copy(BitConverter.GetBytes((short) ranges.Count), this.data, 2);
        for (int index = 0; index < ranges.Count; index++) {
            CellBounds cell = ranges.GetItem(index);
            byte[] sourceArray = BitConverter.GetBytes((ushort) cell.Left);
            Array.Copy(sourceArray, 0, this.data, (8 * index) + 2, 2);
            sourceArray = BitConverter.GetBytes((ushort) cell.Top);
            Array.Copy(sourceArray, 0, this.data, (8 * index) + 4, 2);
            this.data[(8 * index) + 6] = (byte) cell.Right;
            this.data[(8 * index) + 8] = (byte) cell.Bottom;
        }
    }

    internal RangePacket(RangeList ranges, int start, int end) {
        // A start of 3 and an end of 5 select two ranges, for a length of 18; entries are packed
        // from the first slot whatever start is.
        int num = (end - start) * 8;
        this.SetRecordType(0xe5);
        this.SetLength((short) (num + 2));
        this.data = new byte[this.GetLength()];
        Array.Copy(BitConverter.GetBytes((short) (end - start)), this.data, 2);
        for (int index = start; index < end; index++) {
            CellBounds cell = ranges.GetItem(index);
            byte[] sourceArray = BitConverter.GetBytes((ushort) cell.Left);
            Array.Copy(sourceArray, 0, this.data, (8 * (index - start)) + 2, 2);
            sourceArray = BitConverter.GetBytes((ushort) cell.Top);
            Array.Copy(sourceArray, 0, this.data, (8 * (index - start)) + 4, 2);
            this.data[(8 * (index - start)) + 6] = (byte) cell.Right;
            this.data[(8 * (index - start)) + 8] = (byte) cell.Bottom;
        }
    }
}
