/*
 * Decodes a byte array into a Hashtable that maps integer operator keys to ArrayLists of operands.
 * ReadTable calls ProcessData until the index passes the end of the array. Each call reads one
 * token with GetByte and either appends a number to the pending list or, for a byte of 21 or less,
 * stores that list under the key and starts a new one. Operands read after the last operator are
 * never stored.
 */
#region Using Directives

using System.Collections;
using System;

#endregion

/// <summary>
/// Reads a table of operand lists keyed by operator from a byte array.
/// </summary>
internal class RecordTableReader2
{
    private const short Offset = 10;
    private const short Float = Offset + 1;
    private const short Float2 = Float + 1;
    private const short Int32 = Float2 + 1;
    private const short String = Int32 + 1;
    private const short Int16 = String + 1;
    private readonly byte[] bytes;
    private int currentIndex;
    private readonly Hashtable hashtable;
    /// <summary>
    /// Holds the operands collected since the last operator byte; it is replaced, not cleared,
    /// after each store, so every stored list stays distinct.
    /// </summary>
    private ArrayList arrList = new ArrayList();

    internal RecordTableReader2(byte[] arrBytes)
    {
        this.bytes = arrBytes;
        this.hashtable = new Hashtable();
    }

    internal Hashtable ReadTable()
    {
        // A token cut off at the end of the array makes GetByte throw IndexOutOfRangeException
        // instead of ending the loop.
        while (currentIndex < bytes.Length)
        {
            ProcessData();
        }

        return hashtable;
    }

    private void ProcessData()
    {
        byte[] buffer = new byte[5];

        buffer[0] = GetByte();

        if (buffer[0] <= 21)
        {
            if (buffer[0] == 12)
            {
                // A 12 takes the next byte as a second key byte, so 12 followed by 5 gives key
                // 1205; Hashtable.Add throws if the key is already present.
                hashtable.Add(1200 + GetByte(), arrList);
            }
            else
            {
                hashtable.Add((int)buffer[0], arrList);
            }

            arrList = new ArrayList();
            return;
        }

        if (buffer[0] == 30)
        {
            arrList.Add(ReadRational());
            return;
        }

        if (buffer[0] >= 32 && buffer[0] <= 246)
        {
            // One-byte form: 139 gives 0, 32 gives -107 and 246 gives 107.
            arrList.Add(buffer[0] - 139);
            return;
        }

        buffer[1] = GetByte();

        if (buffer[0] >= 247 && buffer[0] <= 250)
        {
            // Two-byte positive form: 247,0 gives 108 and 250,255 gives 1131.
            arrList.Add(((buffer[0] - 247) * 256) + buffer[1] + 108);
            return;
        }

        if (buffer[0] >= 251 && buffer[0] <= 254)
        {
            // Negative mirror of the form above: 251,0 gives -108 and 254,255 gives -1131.
            arrList.Add((-1 * (buffer[0] - 251) * 256) - buffer[1] - 108);
            return;
        }

        buffer[2] = GetByte();

        if (buffer[0] == 28)
        {
            // Big-endian 16-bit value, stored as a short rather than an int; the cast keeps the
            // sign, so 0xFF,0xFF gives -1.
            arrList.Add((short)(buffer[1] << 8 | buffer[2]));
            return;
        }

        buffer[3] = GetByte();
        buffer[4] = GetByte();

        if (buffer[0] == 29)
        {
            // Big-endian 32-bit signed value.
            arrList.Add(buffer[1] << 24 | buffer[2] << 16 | buffer[3] << 8 | buffer[4]);
            return;
        }

        // Reached for bytes 22 to 27, 31 and 255, after four further bytes have already been
        // consumed.
        throw new ArgumentException("");
    }

    private double ReadRational()
    {
        bool f = false;

        var b = new System.Text.StringBuilder();

        while (!f)
        {
            // Each byte holds two 4-bit codes, high half first. Codes 0 to 9 append that digit and
            // 13 throws. Code 15 ends the number once both halves of the current byte are handled,
            // and the string then goes to NumberFormatter2.aucd.
            byte byteValue = GetByte();

            var halfBytes = new short[2];

            halfBytes[0] = (short)((byteValue & 0xf0) >> 4); // first half
            halfBytes[1] = (short)(byteValue & 0xf);        // second half

            for (int i = 0; i < 2; i++)
            {
                short digit = halfBytes[i];

                if (digit >= 0 && digit <= 9)
                {
                    b.Append(digit);
                    continue;
                }

                switch (digit)
                {
                    case 10:
                        b.Append("");
                        break;

                    case 11:
                        b.Append("");
                        break;

                    case 12:
                        b.Append("");
                        break;

                    case 13:
                        throw new ArgumentException("");

                    case 14:
                        b.Append("");
                        break;

                    case 15:
                        f = true;
                        break;
                }
            }
        }

        return NumberFormatter2.aucd(b.ToString());
    }

    private byte GetByte()
    {
        return bytes[currentIndex++];
    }
}
