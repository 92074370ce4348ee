/*
 * Packs a number into four bytes and unpacks it again, using the two low bits of the first byte as
 * flags. Flag value 2 marks a 30-bit signed integer stored shifted left by two; otherwise the
 * bytes are the high half of a double whose low bits are zero. Flag value 1 means the decoded
 * number is divided by 100. The encoders try four forms in order (truncated double, integer,
 * truncated double of value×100, integer of value×100) and use the first that fits exactly, while
 * the Is methods test without writing and the Decode methods reverse the packing. Indexing bytes
 * 4–7 as the high half assumes BitConverter's little-endian layout.
 */
using System;

internal class ScaledValueCodec
{
    /// <summary>
    /// True for -536870911 through 536870911, which lies inside the signed 30-bit range (2^29 is
    /// 536870912) left once two flag bits occupy the low end of an int.
    /// </summary>
    internal static bool IsWithinSmallRange(int value)
    {
        if (value >= -536870911)
        {
            return value <= 536870911;
        }
        return false;
    }

    internal static bool IsEncodedSmallInt(byte[] data, int offset)
    {
        // Bytes 0–3 zero and the low two bits of byte 4 zero mean the double's low 34 bits are
        // zero, so its high 32 bits can be stored as they are, with room for the flags.
        if ((data[offset + 4] & 3) == 0
            && data[offset] == 0
            && data[offset + 1] == 0
            && data[offset + 2] == 0
            && data[offset + 3] == 0)
        {
            return true;
        }

        // Otherwise the value times 100 is tested, first as a truncated double, then as a whole
        // number below 536870911 in magnitude.
        double scaled = BitConverter.ToDouble(data, offset) * 100d;
        byte[] scaledBytes = BitConverter.GetBytes(scaled);
        if ((scaledBytes[4] & 3) == 0
            && scaledBytes[0] == 0
            && scaledBytes[1] == 0
            && scaledBytes[2] == 0
            && scaledBytes[3] == 0)
        {
            return true;
        }

        if (!(Math.Abs(scaled - (int)scaled) < double.Epsilon))
        {
            return false;
        }
        if (Math.Abs((int)scaled) >= 536870911)
        {
            return false;
        }
        return true;
    }

    internal static bool IsEncodableSmallDouble(double value)
    {
        bool result;
        // Any exception thrown by the checks below yields false.
        try
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if ((bytes[4] & 3) == 0
                && bytes[0] == 0
                && bytes[1] == 0
                && bytes[2] == 0
                && bytes[3] == 0)
            {
                result = true;
            }
            else if (Math.Abs(value - (int)value) < double.Epsilon
                && Math.Abs((int)value) < 536870911)
            {
                result = true;
            }
            else
            {
                double scaled = value * 100d;
                bytes = BitConverter.GetBytes(scaled);
                if ((bytes[4] & 3) == 0
                    && bytes[0] == 0
                    && bytes[1] == 0
                    && bytes[2] == 0
                    && bytes[3] == 0)
                {
                    result = true;
                }
                else if (!(Math.Abs(scaled - (int)scaled) < double.Epsilon))
                {
                    result = false;
                }
                else if (Math.Abs((int)scaled) >= 536870911)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
        }
        catch (Exception)
        {
            result = false;
        }
        return result;
    }

    internal static double DecodeScaledValue(byte[] data, int offset)
    {
        double value;
        // With flag 2 clear, the four bytes become the high half of a zeroed double, and masking
        // with 252 clears the flag bits before reading; for example 01 00 F0 3F becomes 00 00 F0
        // 3F, which is 1.0 before the division below.
        if ((data[offset] & 2) == 0)
        {
            byte[] array = new byte[8];
            Array.Copy(data, offset, array, 4, 4);
            array[4] &= 252;
            value = BitConverter.ToDouble(array, 0);
        }
        else
        {
            // The arithmetic shift drops the flags and keeps the sign: -5 is stored as EE FF FF
            // FF, read as -18, and -18 >> 2 gives -5.
            value = BitConverter.ToInt32(data, offset) >> 2;
        }

        // Flag 1 marks a value stored times 100, so 4B 13 00 00 decodes to 4939 >> 2 = 1234, then
        // to 12.34.
        if ((data[offset] & 1) != 0)
        {
            value /= 100d;
        }
        return value;
    }

    /// <summary>
    /// Decodes the same way as DecodeScaledValue, but from four bytes already read into an int.
    /// </summary>
    internal static double DecodeScaledInt(int raw)
    {
        double value;
        if ((raw & 2) == 0)
        {
            // Subtracting the low two bits clears the flags; the int's bytes then fill the
            // double's high half.
            int highBits = raw - (raw & 3);
            byte[] array = new byte[8];
            Array.Copy(BitConverter.GetBytes(highBits), 0, array, 4, 4);
            value = BitConverter.ToDouble(array, 0);
        }
        else
        {
            value = raw >> 2;
        }

        if ((raw & 1) != 0)
        {
            value /= 100d;
        }
        return value;
    }

    internal static void EncodeScaledValue(double value, byte[] buffer, int offset)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        // With the low 34 bits zero, the high half is written unchanged, and its low bits are
        // already 00, the flag pair for a plain double.
        if ((bytes[4] & 3) == 0
            && bytes[0] == 0
            && bytes[1] == 0
            && bytes[2] == 0
            && bytes[3] == 0)
        {
            buffer[offset] = bytes[4];
            buffer[offset + 1] = bytes[5];
            buffer[offset + 2] = bytes[6];
            buffer[offset + 3] = bytes[7];
            return;
        }

        if (Math.Abs(value - (int)value) < double.Epsilon
            && Math.Abs((int)value) < 536870911)
        {
            // Shifting by two leaves the low bits zero, so adding 2 sets the integer flag without
            // carrying into other bits.
            int shifted = (int)value << 2;
            bytes = BitConverter.GetBytes(shifted);
            buffer[offset] = (byte)(bytes[0] + 2);
            buffer[offset + 1] = bytes[1];
            buffer[offset + 2] = bytes[2];
            buffer[offset + 3] = bytes[3];
            return;
        }

        // Values beyond ±1.7976931348623156e306 are turned away before scaling, because
        // multiplying by 100 would go past the double range; the buffer is then left unwritten.
        if (value > 1.7976931348623156e+306)
        {
            return;
        }
        if (value < -1.7976931348623156e+306)
        {
            return;
        }

        double scaled = value * 100d;
        bytes = BitConverter.GetBytes(scaled);
        if ((bytes[4] & 3) == 0
            && bytes[0] == 0
            && bytes[1] == 0
            && bytes[2] == 0
            && bytes[3] == 0)
        {
            // Adding 1 sets the times-100 flag on a truncated double, since byte 4's low bits are
            // known to be zero.
            buffer[offset] = (byte)(bytes[4] + 1);
            buffer[offset + 1] = bytes[5];
            buffer[offset + 2] = bytes[6];
            buffer[offset + 3] = bytes[7];
            return;
        }

        // If neither scaled form fits, the method returns without writing.
        if (!(Math.Abs(scaled - (int)scaled) < double.Epsilon))
        {
            return;
        }
        if (Math.Abs((int)scaled) >= 536870911)
        {
            return;
        }

        // Flags 3 mean integer and times 100, so 1234 becomes 4936 + 3 = 4939.
        bytes = BitConverter.GetBytes((int)scaled << 2);
        buffer[offset] = (byte)(bytes[0] + 3);
        buffer[offset + 1] = bytes[1];
        buffer[offset + 2] = bytes[2];
        buffer[offset + 3] = bytes[3];
    }

    /// <summary>
    /// When isDouble is false the source holds a four-byte int that goes straight into integer
    /// form; otherwise eight source bytes are read as a double and run through the same four forms
    /// as EncodeScaledValue, and nothing is written if none fits.
    /// </summary>
    internal static void EncodeOrCopyValue(bool isDouble, byte[] source, int sourceOffset, byte[] target, int targetOffset)
    {
        byte[] bytes;
        if (!isDouble)
        {
            // The shift drops the int's top two bits, so the values accepted by IsWithinSmallRange
            // come back unchanged on decoding.
            bytes = BitConverter.GetBytes(BitConverter.ToInt32(source, sourceOffset) << 2);
            target[targetOffset] = (byte)(bytes[0] + 2);
            target[targetOffset + 1] = bytes[1];
            target[targetOffset + 2] = bytes[2];
            target[targetOffset + 3] = bytes[3];
            return;
        }

        // Tests the source bytes in place rather than converting them, and copies the high half
        // when the low 34 bits are zero.
        if ((source[sourceOffset + 4] & 3) == 0
            && source[sourceOffset] == 0
            && source[sourceOffset + 1] == 0
            && source[sourceOffset + 2] == 0
            && source[sourceOffset + 3] == 0)
        {
            target[targetOffset] = source[sourceOffset + 4];
            target[targetOffset + 1] = source[sourceOffset + 5];
            target[targetOffset + 2] = source[sourceOffset + 6];
            target[targetOffset + 3] = source[sourceOffset + 7];
            return;
        }

        double value = BitConverter.ToDouble(source, sourceOffset);
        if (Math.Abs(value - (int)value) < double.Epsilon
            && Math.Abs((int)value) < 536870911)
        {
            int shifted = (int)value << 2;
            bytes = BitConverter.GetBytes(shifted);
            target[targetOffset] = (byte)(bytes[0] + 2);
            target[targetOffset + 1] = bytes[1];
            target[targetOffset + 2] = bytes[2];
            target[targetOffset + 3] = bytes[3];
            return;
        }

        double scaled = value * 100d;
        bytes = BitConverter.GetBytes(scaled);
        if ((bytes[4] & 3) == 0
            && bytes[0] == 0
            && bytes[1] == 0
            && bytes[2] == 0
            && bytes[3] == 0)
        {
            target[targetOffset] = (byte)(bytes[4] + 1);
            target[targetOffset + 1] = bytes[5];
            target[targetOffset + 2] = bytes[6];
            target[targetOffset + 3] = bytes[7];
            return;
        }

        if (!(Math.Abs(scaled - (int)scaled) < double.Epsilon))
        {
            return;
        }
        if (Math.Abs((int)scaled) >= 536870911)
        {
            return;
        }

        bytes = BitConverter.GetBytes((int)scaled << 2);
        target[targetOffset] = (byte)(bytes[0] + 3);
        target[targetOffset + 1] = bytes[1];
        target[targetOffset + 2] = bytes[2];
        target[targetOffset + 3] = bytes[3];
    }

    /// <summary>
    /// Returns a new four-byte array in the same format as EncodeScaledValue, or null wherever that
    /// method would leave its buffer unwritten.
    /// </summary>
    internal static byte[] EncodeToBytes(double value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        byte[] result = new byte[4];
        if ((bytes[4] & 3) == 0
            && bytes[0] == 0
            && bytes[1] == 0
            && bytes[2] == 0
            && bytes[3] == 0)
        {
            result[0] = bytes[4];
            result[1] = bytes[5];
            result[2] = bytes[6];
            result[3] = bytes[7];
            return result;
        }

        if (Math.Abs(value - (int)value) < double.Epsilon
            && Math.Abs((int)value) < 536870911)
        {
            int shifted = (int)value << 2;
            // BitConverter returns its own four-byte array here, which replaces the one allocated
            // above.
            result = BitConverter.GetBytes(shifted);
            result[0] = (byte)(result[0] + 2);
            return result;
        }

        if (value > 1.7976931348623156e+306)
        {
            return null;
        }
        if (value < -1.7976931348623156e+306)
        {
            return null;
        }

        double scaled = value * 100d;
        bytes = BitConverter.GetBytes(scaled);
        if ((bytes[4] & 3) == 0
            && bytes[0] == 0
            && bytes[1] == 0
            && bytes[2] == 0
            && bytes[3] == 0)
        {
            result[0] = (byte)(bytes[4] + 1);
            result[1] = bytes[5];
            result[2] = bytes[6];
            result[3] = bytes[7];
            return result;
        }

        if (!(Math.Abs(scaled - (int)scaled) < double.Epsilon))
        {
            return null;
        }
        if (Math.Abs((int)scaled) >= 536870911)
        {
            return null;
        }

        result = BitConverter.GetBytes((int)scaled << 2);
        result[0] = (byte)(result[0] + 3);
        return result;
    }
}
