/*
 * Converts between ordinary numbers and a 4-byte packed number format whose lowest byte carries
 * two flag bits: bit 1 marks a 30-bit signed integer stored above the flags, and bit 0 means the
 * decoded value must be divided by 100. When bit 1 is clear, the four bytes are the high half of a
 * double whose low 32 bits were zero and whose two lowest remaining bits are reused as the flags.
 * The writers try four encodings in a fixed order (plain double, integer, double ×100, integer
 * ×100), and the readers undo whichever one the flags name.
 */
using System;

internal partial class PackedNumberCodec
{
    /// <summary>
    /// Inclusive ±(2^29 − 1), the largest magnitude whose value shifted left by two still fits in a
    /// signed 32-bit int.
    /// </summary>
    internal static bool IsWithinSafeIntRange(int value)
    {
        return value >= -536870911 && value <= 536870911;
    }

    /// <summary>
    /// Reads an 8-byte double at offset. It is accepted at once if it already fits the
    /// truncated-double form; otherwise acceptance depends only on whether its ×100 value fits the
    /// truncated-double or integer form.
    /// </summary>
    internal static bool IsCanonicalPackedBytes(byte[] data, int offset)
    {
        if ((data[offset + 4] & 3) != 0
            || data[offset + 3] != 0
            || data[offset + 2] != 0
            || data[offset + 1] != 0
            || data[offset] != 0)
        {
            double num = BitConverter.ToDouble(data, offset) * 100.0;
            byte[] bytes = BitConverter.GetBytes(num);
            if ((bytes[4] & 3) == 0 && bytes[3] == 0 && bytes[2] == 0 && bytes[1] == 0 && bytes[0] == 0)
            {
                return true;
            }
            return Math.Abs(num - (int)num) < double.Epsilon && Math.Abs((int)num) < 536870911;
        }
        return true;
    }

    /// <summary>
    /// Runs the same fit checks, in the same order, as the writers, so true means those writers
    /// will produce a value; any exception along the way yields false.
    /// </summary>
    internal static bool CanPackDouble(double value)
    {
        try
        {
            byte[] array = new byte[8];
            array = BitConverter.GetBytes(value);
            // Low 32 bits zero and the two lowest bits of byte 4 zero means the top four bytes
            // alone hold the double exactly, e.g. 1.5 (0x3FF8000000000000).
            if ((array[4] & 3) == 0
                && array[3] == 0
                && array[2] == 0
                && array[1] == 0
                && array[0] == 0)
            {
                return true;
            }
            // The magnitude limit keeps (int)value << 2 inside 32 bits.
            if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
            {
                return true;
            }
            double num = value * 100.0;
            array = BitConverter.GetBytes(num);
            if ((array[4] & 3) == 0
                && (array[3] == 0)
                && (array[2] == 0)
                && (array[1] == 0)
                && (array[0] == 0))
            {
                return true;
            }
            return Math.Abs(num - (int)num) < double.Epsilon && Math.Abs((int)num) < 536870911;
        }
        catch (Exception)
        {
            return false;
        }
    }

    internal static double ReadPackedDouble(byte[] data, int offset)
    {
        double result;
        // Bit 1 set: the four bytes are an integer, and the arithmetic shift drops the flags while
        // keeping the sign.
        if ((data[offset] & 2) != 0)
        {
            result = BitConverter.ToInt32(data, offset) >> 2;
        }
        else
        {
            byte[] array = new byte[8];
            // The four bytes become the high half of an otherwise zeroed double; masking with 252
            // clears the two flag bits before conversion.
            Array.Copy(data, offset, array, 4, 4);
            array[4] &= 252;
            result = BitConverter.ToDouble(array, 0);
        }
        // The divide-by-100 flag applies to both forms, so it is handled after either branch.
        if ((data[offset] & 1) != 0)
        {
            result /= 100.0;
        }
        return result;
    }

    /// <summary>
    /// Same decoding as ReadPackedDouble, starting from the 4 bytes already read as an int.
    /// </summary>
    internal static double DecodePackedInt(int packed)
    {
        double result;
        if ((packed & 2) != 0)
        {
            result = packed >> 2;
        }
        else
        {
            // Subtracting the low two bits clears the flags, e.g. 0x3FF80001 becomes 0x3FF80000.
            int value = packed - (packed & 3);
            byte[] array = new byte[8];
            Array.Copy(BitConverter.GetBytes(value), 0, array, 4, 4);
            result = BitConverter.ToDouble(array, 0);
        }
        if ((packed & 1) != 0)
        {
            result /= 100.0;
        }
        return result;
    }

    /// <summary>
    /// Writes exactly four bytes at offset if one encoding fits; if none fits, the buffer is left
    /// unchanged.
    /// </summary>
    internal static void WritePackedDouble(double value, byte[] buffer, int offset)
    {
        byte[] array = BitConverter.GetBytes(value);
        if ((array[4] & 3) == 0 && array[3] == 0 && array[2] == 0 && array[1] == 0 && array[0] == 0)
        {
            // Flags stay 00 because the check above guarantees those bits are zero.
            buffer[offset] = array[4];
            buffer[offset + 1] = array[5];
            buffer[offset + 2] = array[6];
            buffer[offset + 3] = array[7];
            return;
        }
        // Example: 123456789 has low mantissa bits set, so it falls through to here and is written
        // as (123456789 << 2) + 2 = 493827158.
        if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
        {
            int num = (int)value << 2;
            array = BitConverter.GetBytes(num);
            // The shift left two zero bits, so adding 2 sets the integer flag without a carry into
            // higher bits.
            buffer[offset] = (byte)(array[0] + 2);
            buffer[offset + 1] = array[1];
            buffer[offset + 2] = array[2];
            buffer[offset + 3] = array[3];
            return;
        }
        // Keeps value * 100 below double.MaxValue so the scaled form cannot overflow to infinity.
        if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
        {
            return;
        }
        double scaled = value * 100.0;
        array = BitConverter.GetBytes(scaled);
        if ((array[4] & 3) == 0 && array[3] == 0 && array[2] == 0 && array[1] == 0 && array[0] == 0)
        {
            // Adding 1 sets the divide-by-100 flag; byte 4's low bits were checked to be zero, so
            // no carry occurs.
            buffer[offset] = (byte)(array[4] + 1);
            buffer[offset + 1] = array[5];
            buffer[offset + 2] = array[6];
            buffer[offset + 3] = array[7];
        }
        else if (Math.Abs(scaled - (int)scaled) < double.Epsilon && Math.Abs((int)scaled) < 536870911)
        {
            array = BitConverter.GetBytes((int)scaled << 2);
            buffer[offset] = (byte)(array[0] + 3);
            buffer[offset + 1] = array[1];
            buffer[offset + 2] = array[2];
            buffer[offset + 3] = array[3];
        }
    }

    /// <summary>
    /// With isDouble, source holds an 8-byte double and goes through the same ladder as
    /// WritePackedDouble, without its magnitude guard; otherwise source holds an int32. The source
    /// parameter is reassigned to scratch arrays, so the caller's array is only read.
    /// </summary>
    internal static void WritePackedValue(bool isDouble, byte[] source, int sourceOffset, byte[] target, int targetOffset)
    {
        if (isDouble)
        {
            // The plain-double test reads the source bytes in place, with no conversion.
            if ((source[sourceOffset + 4] & 3) == 0 && source[sourceOffset + 3] == 0 && source[sourceOffset + 2] == 0 && source[sourceOffset + 1] == 0 && source[sourceOffset] == 0)
            {
                target[targetOffset] = source[sourceOffset + 4];
                target[targetOffset + 1] = source[sourceOffset + 5];
                target[targetOffset + 2] = source[sourceOffset + 6];
                target[targetOffset + 3] = source[sourceOffset + 7];
                return;
            }
            double num = BitConverter.ToDouble(source, sourceOffset);
            if (Math.Abs(num - (int)num) < double.Epsilon && Math.Abs((int)num) < 536870911)
            {
                int shifted = (int)num << 2;
                source = BitConverter.GetBytes(shifted);
                target[targetOffset] = (byte)(source[0] + 2);
                target[targetOffset + 1] = source[1];
                target[targetOffset + 2] = source[2];
                target[targetOffset + 3] = source[3];
                return;
            }
            double scaled = num * 100.0;
            source = BitConverter.GetBytes(scaled);
            if ((source[4] & 3) == 0 && source[3] == 0 && source[2] == 0 && source[1] == 0 && source[0] == 0)
            {
                target[targetOffset] = (byte)(source[4] + 1);
                target[targetOffset + 1] = source[5];
                target[targetOffset + 2] = source[6];
                target[targetOffset + 3] = source[7];
                return;
            }
            if (Math.Abs(scaled - (int)scaled) < double.Epsilon && Math.Abs((int)scaled) < 536870911)
            {
                source = BitConverter.GetBytes((int)scaled << 2);
                target[targetOffset] = (byte)(source[0] + 3);
                target[targetOffset + 1] = source[1];
                target[targetOffset + 2] = source[2];
                target[targetOffset + 3] = source[3];
            }
            return;
        }
        // Int32 input is always written in integer form: shifted left two and flagged with 2.
        source = BitConverter.GetBytes(BitConverter.ToInt32(source, sourceOffset) << 2);
        target[targetOffset] = (byte)(source[0] + 2);
        target[targetOffset + 1] = source[1];
        target[targetOffset + 2] = source[2];
        target[targetOffset + 3] = source[3];
    }

    /// <summary>
    /// Returns a new 4-byte packed array, or null when no encoding fits or the magnitude is too
    /// large to scale.
    /// </summary>
    internal static byte[] ToPackedBytes(double value)
    {
        byte[] array = BitConverter.GetBytes(value);
        byte[] packed = new byte[4];
        if ((array[4] & 3) == 0 && array[2] == 0 && array[3] == 0 && array[1] == 0 && array[0] == 0)
        {
            packed[0] = array[4];
            packed[1] = array[5];
            packed[2] = array[6];
            packed[3] = array[7];
            return packed;
        }
        if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
        {
            int shifted = (int)value << 2;
            packed = BitConverter.GetBytes(shifted);
            // Integer form is returned straight from GetBytes of the shifted value, with the flag
            // added to its low byte.
            packed[0] = (byte)(packed[0] + 2);
            return packed;
        }
        if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
        {
            return null;
        }
        double num = value * 100.0;
        array = BitConverter.GetBytes(num);
        if ((array[4] & 3) == 0 && array[3] == 0 && array[2] == 0 && array[1] == 0 && array[0] == 0)
        {
            packed[0] = (byte)(array[4] + 1);
            packed[1] = array[5];
            packed[2] = array[6];
            packed[3] = array[7];
            return packed;
        }
        if (Math.Abs(num - (int)num) < double.Epsilon && Math.Abs((int)num) < 536870911)
        {
            array = BitConverter.GetBytes((int)num << 2);
            array[0] = (byte)(array[0] + 3);
            return array;
        }
        return null;
    }
}
