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
            int num1 = BitConverter.ToInt32(data, offset);
            if (num1 + delta > 1048575)
            {
                int num3 = num1 + delta - 1048576;
                return num3;
            }
            return num1 + delta;
        }
        return BitConverter.ToInt32(data, offset);
    }

    internal static void WriteIntOffset(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
    {
        if (!absolute && relative)
        {
            int num = value - baseValue;
            byte[] bytes = BitConverter.GetBytes(num);
            if (num < 0)
            {
                bytes[3] = (byte) 0;
                bytes[2] &= (byte) 15;
            }
            Array.Copy(bytes, 0, data, offset, 4);
        }
        else
            Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 4);
    }

    internal static void WriteShortOffset(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
    {
        byte[] numArray1;
        if (!absolute && relative)
            numArray1 = BitConverter.GetBytes((short)(value - baseValue));
        else
            numArray1 = BitConverter.GetBytes((short)value);
        data[offset] = numArray1[0];
        data[offset + 1] = (byte)((int)numArray1[1] & 63 | (int)data[offset + 1] & 192);
    }

    internal static void WriteShortColumn(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
    {
        byte[] numArray1;
        if (!absolute && relative)
            numArray1 = BitConverter.GetBytes((short)(value - baseValue));
        else
            numArray1 = BitConverter.GetBytes((short)value);
        data[offset] = numArray1[0];
        data[offset + 1] = (byte)((int)numArray1[1] & 63 | (int)data[offset + 1] & 192);
    }

    internal static int ResolveSharedColumn(byte[] data, int offset, int delta, byte flags)
    {
        if ((flags & 64) != 0)
        {
            int num1 = BitConverter.ToUInt16(data, offset) & 16383;
            if (num1 + delta > 16383)
            {
                int num3 = num1 + delta - 16384;
                return num3;
            }
            return num1 + delta;
        }
        return BitConverter.ToUInt16(data, offset) & 16383;
    }
}
