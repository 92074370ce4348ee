using System;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;

internal class KeyedByteTransform
{
    byte[] key;

    public KeyedByteTransform(string password)
    {
        if (password == null || password.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 14));

        if (password.Length > 15)
            throw new ArgumentException(RecordTableEnumerator.b("", 14));

        key = BuildKey(password, ComputeChecksum(password));
    }

    #region API
    /// <summary>
    /// Transforms the specified part of byte array (xor with key, then rotate right)
    /// </summary>
    /// <param name="position"> Actual position in overall table</param>
    public byte[] Transform(byte[] data, int position, short blockSize)
    {
        // calculate real pivot
        byte pivot = (byte)((position + blockSize) & 15);

        byte[] output = new byte[blockSize];

        // for each byte in this block
        for (int i = 0; i < blockSize; i++)
        {
            // xor with key and rotate bits
            byte temp = (byte)(data[i] ^ key[pivot]);
            byte last = (byte)(temp << (8 - 3));
            temp >>= 3;
            temp |= last;

            // write to result
            output[i] = temp;

            // move the pivot to the next key byte
            pivot += 1;

            // wrap over key length
            pivot %= 16;
        }

        return output;
    }
    #endregion

    #region API
    /// <summary>
    /// Reverses the transform of the specified part of byte array (rotate left, then xor with key)
    /// </summary>
    /// <param name="position"> Actual position in overall table</param>
    public byte[] InverseTransform(byte[] data, int position, short blockSize)
    {
        // calculate real pivot
        byte pivot = (byte)((position + blockSize) & 15);

        byte[] output = new byte[blockSize];

        // for each byte in this block
        for (int i = 0; i < blockSize; i++)
        {
            // rotate bits
            byte temp = data[i];
            byte last = (byte)(temp >> (8 - 3));
            temp <<= 3;
            temp |= last;

            // xor with key and write to result
            output[i] = (byte)(temp ^ key[pivot]);

            // move the pivot to the next key byte
            pivot += 1;

            // wrap over key length
            pivot %= 16;
        }

        return output;
    }
    #endregion

    #region API
    public static bool VerifyPasswordHash(string password, ushort passwordHash, ushort checksum)
    {
        // calculate checksum
        ushort actualChecksum = ComputeChecksum(password);
        if (actualChecksum != checksum)
            return false;

        // calculate password hash
        ushort actualHash = ComputePasswordHash(password);
        if (actualHash != passwordHash)
            return false;

        return true;
    }
    #endregion

    #region API
    public static ushort ComputePasswordHash(string password)
    {
        ushort hash = 0x0000;
        int index = 0;

        // for each character in the password...
        foreach (char ch in password)
        {
            ushort temp = ch;

            // rotate the low 15 bits left by the character position, keeping the high bit
            ushort highBit = (ushort)(temp & 0x8000);
            index = index + 1;
            int shift = index % 15;
            temp &= 0x7FFF;
            ushort last = (ushort)(temp >> (15 - shift));
            temp = (ushort)((ushort)(temp << shift) | last);
            temp &= 0x7FFF;
            temp |= highBit;

            // combine into result
            hash ^= temp;
        }

        // xor with the number of characters in the password
        hash ^= (ushort)password.Length;

        // xor with 0xCE4B
        hash ^= 0xCE4B;

        return hash;
    }
    #endregion

    #region API
    public static ushort ComputeChecksum(string password)
    {
        ushort result = 0x0000;
        ushort first = 0x8000;
        ushort second = 0xFFFF;

        // count the password for the loop
        int len = password.Length;

        // from the end characters of password to the start repeat
        for (int i = 0; i < len; i++)
        {
            // take one character from the end of password
            ushort temp = password[len - 1 - i];

            // clear the high order bits
            temp &= 0x7F;

            // for each bit of the character
            for (int j = 0; j < 8; j++)
            {
                // rotate the first register one bit to left
                ushort last = (ushort)(first >> 15);
                first <<= 1;
                first |= last;
                if (last != 0)
                {
                    first ^= 0x1021;
                }

                // rotate the second register one bit to left
                last = (ushort)(second >> 15);
                second <<= 1;
                second |= last;
                if (last != 0)
                {
                    second ^= 0x1021;
                }

                // if the bit is set...
                if ((temp & (1 << j)) != 0)
                {
                    result ^= first;
                }
            }
        }

        // combine both registers
        return (ushort)(result ^ second);
    }
    #endregion

    #region help subs and methods...
    static byte[] BuildKey(string password, ushort checksum)
    {
        // count the password
        int len = password.Length;

        byte low, high;
        byte[] result = new byte[16];

        int counter = 0;
        for (; counter < len; counter++)
        {
            result[counter] = (byte)password[counter];
        }

        // fill the rest with pad bytes
        byte[] pad = new byte[] { 0xBB, 0xFF, 0xFF, 0xBA, 0xFF, 0xFF, 0xB9, 0x80, 0x00, 0xBE, 0x0F, 0x00, 0xBF, 0x0F, 0x00 };
        for (counter = len; counter < 16; counter++)
        {
            result[counter] = pad[counter - len];
        }

        // xor with the checksum bytes
        low = (byte)checksum;
        high = (byte)(checksum >> 8);

        for (counter = 0; counter < 16; counter += 2)
        {
            result[counter] ^= low;
            result[counter + 1] ^= high;
        }

        // rotate the bits of key
        for (counter = 0; counter < 16; counter++)
        {
            byte last = (byte)(result[counter] >> (8 - 2));
            result[counter] <<= 2;
            result[counter] |= last;
        }

        return result;
    }
    #endregion
}
