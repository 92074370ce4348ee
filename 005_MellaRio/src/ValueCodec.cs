using System;
using System.Text;
using Math = System.Math;

internal partial class ValueCodec
{
    internal static int ReadShortRef(byte[] data, int offset) => BitConverter.ToUInt16(data, offset) & 16383;

    internal static int ReadIntRef(byte[] data, int offset) => BitConverter.ToInt32(data, offset) & 1048575;

    internal static int ResolveSharedRow(byte[] data, int offset, int delta, byte flags)
    {
        if ((flags & 128) != 0)
        {
            int row = BitConverter.ToInt32(data, offset);
            if (row + delta > 1048575)
            {
                return row + delta - 1048576;
            }
            return row + delta;
        }
        return BitConverter.ToInt32(data, offset);
    }

    internal static void WriteIntOffset(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
    {
        if (!absolute && relative)
        {
            int difference = value - baseValue;
            byte[] bytes = BitConverter.GetBytes(difference);
            if (difference < 0)
            {
                bytes[3] = 0;
                bytes[2] &= 15;
            }
            Array.Copy(bytes, 0, data, offset, 4);
        }
        else
            Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 4);
    }

    internal static void WriteShortOffset(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
    {
        byte[] bytes;
        if (!absolute && relative)
            bytes = BitConverter.GetBytes((short)(value - baseValue));
        else
            bytes = BitConverter.GetBytes((short)value);
        data[offset] = bytes[0];
        data[offset + 1] = (byte)(bytes[1] & 63 | data[offset + 1] & 192);
    }

    internal static void WriteShortColumn(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
    {
        byte[] bytes;
        if (!absolute && relative)
            bytes = BitConverter.GetBytes((short)(value - baseValue));
        else
            bytes = BitConverter.GetBytes((short)value);
        data[offset] = bytes[0];
        data[offset + 1] = (byte)(bytes[1] & 63 | data[offset + 1] & 192);
    }

    internal static int ResolveSharedColumn(byte[] data, int offset, int delta, byte flags)
    {
        if ((flags & 64) != 0)
        {
            int column = BitConverter.ToUInt16(data, offset) & 16383;
            if (column + delta > 16383)
            {
                return column + delta - 16384;
            }
            return column + delta;
        }
        return BitConverter.ToUInt16(data, offset) & 16383;
    }
}
