/*
 * Packs a double into one 4-byte word and unpacks it again, using the two lowest bits of the first
 * byte as flags: bit 1 marks a 30-bit shifted integer, bit 0 marks a value stored times 100.
 * Encoding tries, in order, the double's high half (when the low half is zero), a shifted integer,
 * then the same two forms for value*100. EncodeTo, Transcode and Encode share this cascade, and
 * DecodeAt and DecodeInt undo it. The byte positions assume BitConverter's machine byte order.
 */
using System;

internal class NumberCodec
{
    /// <summary>
    /// 2^29-1, so a value shifted left by two still fits in a signed 32-bit int.
    /// </summary>
    private const int Int29Limit = 536870911;
    private const double EncodableLimit = 1.7976931348623156E+306;

    /// <summary>
    /// WriteWord adds these flags to a byte whose low two bits are already zero, so adding equals
    /// OR.
    /// </summary>
    private const int FlagScaled = 1;
    private const int FlagInteger = 2;

    internal static bool IsInt29Range(int value)
    {
        return value >= -Int29Limit && value <= Int29Limit;
    }

    /// <summary>
    /// Only HasZeroLowBits on the raw bytes and on value*100 decide; the integer form is tested
    /// only on the scaled value.
    /// </summary>
    internal static bool IsWellFormedAt(byte[] data, int offset)
    {
        if (HasZeroLowBits(data, offset))
        {
            return true;
        }

        // The scaled double is rebuilt from 8 bytes at offset, so data must hold offset+8 bytes.
        double scaled = BitConverter.ToDouble(data, offset) * 100d;
        if (HasZeroLowBits(BitConverter.GetBytes(scaled), 0))
        {
            return true;
        }

        return IsSmallInteger(scaled);
    }

    /// <summary>
    /// Any exception from the checks yields false.
    /// </summary>
    internal static bool IsRepresentable(double value)
    {
        try
        {
            if (HasZeroLowBits(BitConverter.GetBytes(value), 0))
            {
                return true;
            }

            if (IsSmallInteger(value))
            {
                return true;
            }

            double scaled = value * 100d;
            if (HasZeroLowBits(BitConverter.GetBytes(scaled), 0))
            {
                return true;
            }

            return IsSmallInteger(scaled);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Reads one 4-byte word; the integer flag chooses shift or double, and the scaled flag then
    /// divides by 100.
    /// </summary>
    internal static double DecodeAt(byte[] data, int offset)
    {
        double result;
        if ((data[offset] & FlagInteger) != 0)
        {
            // The arithmetic shift drops both flag bits and keeps the sign.
            result = BitConverter.ToInt32(data, offset) >> 2;
        }
        else
        {
            byte[] bytes = new byte[8];
            Array.Copy(data, offset, bytes, 4, 4);
            // Clears the flag bits so the word becomes the double's high half again, with a zero
            // low half.
            bytes[4] &= 252;
            result = BitConverter.ToDouble(bytes, 0);
        }

        if ((data[offset] & FlagScaled) != 0)
        {
            result /= 100d;
        }

        return result;
    }

    /// <summary>
    /// Same decoding as DecodeAt, taking the word as an int; for example 22 has the integer flag,
    /// and 22 &gt;&gt; 2 gives 5.
    /// </summary>
    internal static double DecodeInt(int value)
    {
        double result;
        if ((value & FlagInteger) != 0)
        {
            result = value >> 2;
        }
        else
        {
            // Clears both flag bits; 22 would become 20.
            int high = value - (value & 3);
            byte[] bytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(high), 0, bytes, 4, 4);
            result = BitConverter.ToDouble(bytes, 0);
        }

        if ((value & FlagScaled) != 0)
        {
            result /= 100d;
        }

        return result;
    }

    /// <summary>
    /// On no match nothing is written and buffer keeps its old bytes.
    /// </summary>
    internal static void EncodeTo(double value, byte[] buffer, int offset)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        if (HasZeroLowBits(bytes, 0))
        {
            WriteWord(bytes, 4, 0, buffer, offset);
            return;
        }

        if (IsSmallInteger(value))
        {
            WriteWord(BitConverter.GetBytes((int)value << 2), 0, FlagInteger, buffer, offset);
            return;
        }

        // Keeps value*100 finite before trying the scaled forms.
        if (value > EncodableLimit || value < -EncodableLimit)
        {
            return;
        }

        double scaled = value * 100d;
        bytes = BitConverter.GetBytes(scaled);
        if (HasZeroLowBits(bytes, 0))
        {
            WriteWord(bytes, 4, FlagScaled, buffer, offset);
            return;
        }

        if (IsSmallInteger(scaled))
        {
            WriteWord(BitConverter.GetBytes((int)scaled << 2), 0, FlagInteger | FlagScaled, buffer, offset);
        }
    }

    /// <summary>
    /// A non-double source is a 4-byte int; other sources are 8-byte doubles run through EncodeTo's
    /// cascade without the range limit.
    /// </summary>
    internal static void Transcode(bool isDouble, byte[] source, int sourceOffset, byte[] target, int targetOffset)
    {
        if (!isDouble)
        {
            // The shift drops the int's top two bits, so only values within IsInt29Range decode
            // back unchanged.
            WriteWord(BitConverter.GetBytes(BitConverter.ToInt32(source, sourceOffset) << 2), 0, FlagInteger, target, targetOffset);
            return;
        }

        if (HasZeroLowBits(source, sourceOffset))
        {
            WriteWord(source, sourceOffset + 4, 0, target, targetOffset);
            return;
        }

        double value = BitConverter.ToDouble(source, sourceOffset);
        if (IsSmallInteger(value))
        {
            WriteWord(BitConverter.GetBytes((int)value << 2), 0, FlagInteger, target, targetOffset);
            return;
        }

        double scaled = value * 100d;
        byte[] bytes = BitConverter.GetBytes(scaled);
        if (HasZeroLowBits(bytes, 0))
        {
            WriteWord(bytes, 4, FlagScaled, target, targetOffset);
            return;
        }

        if (IsSmallInteger(scaled))
        {
            WriteWord(BitConverter.GetBytes((int)scaled << 2), 0, FlagInteger | FlagScaled, target, targetOffset);
        }
    }

    /// <summary>
    /// Same cascade as EncodeTo, but returns a new 4-byte array, or null when no form fits.
    /// </summary>
    internal static byte[] Encode(double value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        byte[] result = new byte[4];
        if (HasZeroLowBits(bytes, 0))
        {
            WriteWord(bytes, 4, 0, result, 0);
            return result;
        }

        if (IsSmallInteger(value))
        {
            WriteWord(BitConverter.GetBytes((int)value << 2), 0, FlagInteger, result, 0);
            return result;
        }

        if (value > EncodableLimit || value < -EncodableLimit)
        {
            return null;
        }

        double scaled = value * 100d;
        bytes = BitConverter.GetBytes(scaled);
        if (HasZeroLowBits(bytes, 0))
        {
            WriteWord(bytes, 4, FlagScaled, result, 0);
            return result;
        }

        if (IsSmallInteger(scaled))
        {
            WriteWord(BitConverter.GetBytes((int)scaled << 2), 0, FlagInteger | FlagScaled, result, 0);
            return result;
        }

        return null;
    }

    /// <summary>
    /// True when the double's low 32 bits are zero and the high half's two lowest bits are free for
    /// flags.
    /// </summary>
    private static bool HasZeroLowBits(byte[] bytes, int offset)
    {
        return (bytes[offset + 4] & 3) == 0
            && bytes[offset] == 0
            && bytes[offset + 1] == 0
            && bytes[offset + 2] == 0
            && bytes[offset + 3] == 0;
    }

    /// <summary>
    /// Demands an exact integer strictly inside ±Int29Limit, so the limit itself is rejected
    /// although IsInt29Range accepts it.
    /// </summary>
    private static bool IsSmallInteger(double value)
    {
        return Math.Abs(value - (int)value) < double.Epsilon
            && Math.Abs((int)value) < Int29Limit;
    }

    /// <summary>
    /// Copies four bytes, adding the flags into the first.
    /// </summary>
    private static void WriteWord(byte[] source, int sourceOffset, int flags, byte[] target, int targetOffset)
    {
        target[targetOffset] = (byte)(source[sourceOffset] + flags);
        target[targetOffset + 1] = source[sourceOffset + 1];
        target[targetOffset + 2] = source[sourceOffset + 2];
        target[targetOffset + 3] = source[sourceOffset + 3];
    }
}
