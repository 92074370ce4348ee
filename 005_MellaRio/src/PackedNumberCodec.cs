/*
 * Encodes a double into four bytes and decodes it back, choosing among four forms flagged by the
 * two low bits of the first byte. Flag value 2 marks a signed integer stored shifted left by two,
 * flag value 1 marks a value multiplied by 100 before storing, and with flag 2 clear the four
 * bytes are the top half of a double whose low half is zero. The pack methods try, in order, the
 * raw top half, the exact integer, then those same two forms of the value times 100. CanPackDouble
 * and IsValidPackedBytes run these tests without writing, and the unpack methods reverse them.
 * Byte positions follow BitConverter's order, so the layout reads as described on little-endian
 * machines.
 */
using System;

internal partial class PackedNumberCodec
{
    /// <summary>
    /// 536870911 is 2^29 - 1, the largest magnitude that still fits in an int after the left shift
    /// by two used for the integer form.
    /// </summary>
    internal static bool IsInPackedIntRange(int value)
    {
        return value >= -536870911 && value <= 536870911;
    }

    internal static bool IsValidPackedBytes(byte[] data, int offset)
    {
        // Bytes 0 to 3 are the low half of the double at offset. When they are zero and byte 4 has
        // both low bits clear, the top half can stand alone and leave those two bits free for
        // flags.
        if (data[offset] == 0 && data[offset + 1] == 0 && data[offset + 2] == 0 && data[offset + 3] == 0 && (data[offset + 4] & 3) == 0)
        {
            return true;
        }

        // Otherwise the value times 100 is tested. For example, 1.23 becomes 123.0, whose low half
        // is zero.
        double num = BitConverter.ToDouble(data, offset) * 100.0;
        byte[] bytes = BitConverter.GetBytes(num);
        if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0 && (bytes[4] & 3) == 0)
        {
            return true;
        }

        // This is the exact integer test: the value minus its truncation must be zero, and the
        // magnitude must fit the shifted range.
        if (Math.Abs(num - (double)(int)num) < double.Epsilon && Math.Abs((int)num) < 536870911)
        {
            return true;
        }

        return false;
    }

    internal static bool CanPackDouble(double value)
    {
        // The checks run in the same order as in PackDoubleInto, so true means one of its four
        // branches will write. Any exception reports false.
        try
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0 && (bytes[4] & 3) == 0)
            {
                return true;
            }

            if (Math.Abs(value - (double)(int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
            {
                return true;
            }

            double num = value * 100.0;
            bytes = BitConverter.GetBytes(num);
            if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0 && (bytes[4] & 3) == 0)
            {
                return true;
            }

            if (Math.Abs(num - (double)(int)num) < double.Epsilon && Math.Abs((int)num) < 536870911)
            {
                return true;
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    internal static double UnpackDouble(byte[] data, int offset)
    {
        double num;
        // Flag value 2 means the four bytes are an int, and the arithmetic right shift drops the
        // flags but keeps the sign. For example, bytes 0E 00 00 00 give 14 >> 2 = 3.
        if ((data[offset] & 2) != 0)
        {
            num = BitConverter.ToInt32(data, offset) >> 2;
        }
        else
        {
            // The four bytes become the high half of an eight-byte buffer whose low half stays
            // zero. Masking byte 4 with 252 clears the flag bits before the double is read.
            byte[] array = new byte[8];
            Array.Copy(data, offset, array, 4, 4);
            array[4] &= 252;
            num = BitConverter.ToDouble(array, 0);
        }

        // Flag value 1 undoes the times-100 scaling applied when packing.
        if ((data[offset] & 1) != 0)
        {
            num /= 100.0;
        }

        return num;
    }

    internal static double UnpackInt(int packed)
    {
        double num;
        if ((packed & 2) != 0)
        {
            num = packed >> 2;
        }
        else
        {
            // Subtracting the two low bits clears the flags. The int's bytes then become the top
            // half of the double, as in UnpackDouble.
            int value = packed - (packed & 3);
            byte[] array = new byte[8];
            Array.Copy(BitConverter.GetBytes(value), 0, array, 4, 4);
            num = BitConverter.ToDouble(array, 0);
        }

        if ((packed & 1) != 0)
        {
            num /= 100.0;
        }

        return num;
    }

    internal static void PackDoubleInto(double value, byte[] target, int offset)
    {
        byte[] array = BitConverter.GetBytes(value);
        // In the raw form the top half is written unchanged, and its first byte already has both
        // flag bits clear. For 5.0 the written bytes are 00 00 14 40.
        if (array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0 && (array[4] & 3) == 0)
        {
            target[offset] = array[4];
            target[offset + 1] = array[5];
            target[offset + 2] = array[6];
            target[offset + 3] = array[7];
            return;
        }

        if (Math.Abs(value - (double)(int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
        {
            // In the integer form the value is shifted left by two and flag 2 is added to the
            // lowest byte. That byte has zero low bits after the shift, so the addition never
            // carries.
            int packed = (int)value << 2;
            array = BitConverter.GetBytes(packed);
            target[offset] = (byte)(array[0] + 2);
            target[offset + 1] = array[1];
            target[offset + 2] = array[2];
            target[offset + 3] = array[3];
            return;
        }

        // Past these bounds, multiplying by 100 would reach the edge of double's range. In that
        // case nothing is written and target keeps its old bytes.
        if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
        {
            return;
        }

        double num = value * 100.0;
        array = BitConverter.GetBytes(num);
        if (array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0 && (array[4] & 3) == 0)
        {
            // Byte 4 has both low bits clear here, so adding 1 sets only the scaled flag.
            target[offset] = (byte)(array[4] + 1);
            target[offset + 1] = array[5];
            target[offset + 2] = array[6];
            target[offset + 3] = array[7];
            return;
        }

        if (Math.Abs(num - (double)(int)num) < double.Epsilon && Math.Abs((int)num) < 536870911)
        {
            array = BitConverter.GetBytes((int)num << 2);
            // Adding 3 sets both flags for the scaled integer form. If this last test also fails,
            // target is left unchanged.
            target[offset] = (byte)(array[0] + 3);
            target[offset + 1] = array[1];
            target[offset + 2] = array[2];
            target[offset + 3] = array[3];
        }
    }

    internal static void CopyPackedValue(bool isDouble, byte[] source, int sourceOffset, byte[] target, int targetOffset)
    {
        byte[] bytes;
        if (!isDouble)
        {
            // A non-double source is a four-byte int, packed straight into the integer form. The
            // shift keeps the value intact only within the range IsInPackedIntRange accepts.
            bytes = BitConverter.GetBytes(BitConverter.ToInt32(source, sourceOffset) << 2);
            target[targetOffset] = (byte)(bytes[0] + 2);
            target[targetOffset + 1] = bytes[1];
            target[targetOffset + 2] = bytes[2];
            target[targetOffset + 3] = bytes[3];
            return;
        }

        // Otherwise source holds an eight-byte double, which goes through the same four tests as
        // in PackDoubleInto.
        if (source[sourceOffset] == 0 && source[sourceOffset + 1] == 0 && source[sourceOffset + 2] == 0 && source[sourceOffset + 3] == 0 && (source[sourceOffset + 4] & 3) == 0)
        {
            target[targetOffset] = source[sourceOffset + 4];
            target[targetOffset + 1] = source[sourceOffset + 5];
            target[targetOffset + 2] = source[sourceOffset + 6];
            target[targetOffset + 3] = source[sourceOffset + 7];
            return;
        }

        double num = BitConverter.ToDouble(source, sourceOffset);
        if (Math.Abs(num - (double)(int)num) < double.Epsilon && Math.Abs((int)num) < 536870911)
        {
            int value = (int)num << 2;
            bytes = BitConverter.GetBytes(value);
            target[targetOffset] = (byte)(bytes[0] + 2);
            target[targetOffset + 1] = bytes[1];
            target[targetOffset + 2] = bytes[2];
            target[targetOffset + 3] = bytes[3];
            return;
        }

        double scaled = num * 100.0;
        bytes = BitConverter.GetBytes(scaled);
        if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0 && (bytes[4] & 3) == 0)
        {
            target[targetOffset] = (byte)(bytes[4] + 1);
            target[targetOffset + 1] = bytes[5];
            target[targetOffset + 2] = bytes[6];
            target[targetOffset + 3] = bytes[7];
            return;
        }

        if (Math.Abs(scaled - (double)(int)scaled) < double.Epsilon && Math.Abs((int)scaled) < 536870911)
        {
            bytes = BitConverter.GetBytes((int)scaled << 2);
            target[targetOffset] = (byte)(bytes[0] + 3);
            target[targetOffset + 1] = bytes[1];
            target[targetOffset + 2] = bytes[2];
            target[targetOffset + 3] = bytes[3];
        }
    }

    internal static byte[] PackDoubleToBytes(double value)
    {
        byte[] array = BitConverter.GetBytes(value);
        // The result is a new four-byte array in the same layout PackDoubleInto writes, or null
        // where that method would write nothing.
        byte[] array2 = new byte[4];
        if (array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0 && (array[4] & 3) == 0)
        {
            array2[0] = array[4];
            array2[1] = array[5];
            array2[2] = array[6];
            array2[3] = array[7];
            return array2;
        }

        if (Math.Abs(value - (double)(int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
        {
            int packed = (int)value << 2;
            array2 = BitConverter.GetBytes(packed);
            array2[0] = (byte)(array2[0] + 2);
            return array2;
        }

        if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
        {
            return null;
        }

        double num = value * 100.0;
        array = BitConverter.GetBytes(num);
        if (array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0 && (array[4] & 3) == 0)
        {
            array2[0] = (byte)(array[4] + 1);
            array2[1] = array[5];
            array2[2] = array[6];
            array2[3] = array[7];
            return array2;
        }

        if (Math.Abs(num - (double)(int)num) < double.Epsilon && Math.Abs((int)num) < 536870911)
        {
            array2 = BitConverter.GetBytes((int)num << 2);
            array2[0] = (byte)(array2[0] + 3);
            return array2;
        }

        return null;
    }
}
