/*
 * Decodes a byte array of operand and operator records into a Hashtable keyed by operator code.
 * Parse calls ReadEntry until the cursor reaches the end; each call either appends one decoded
 * operand to the pending list or, on an operator byte, stores that list under the operator's key
 * and starts a new list. Operands that follow the last operator never reach the returned table.
 */
using System;
using System.Collections;
using System.Text;
using Spire.Presentation.Collections;

internal class DictionaryParser
{
    /// <summary>
    /// Nibble codes used inside a real-number operand; nibbles 0 to 9 are plain digits.
    /// </summary>
    private const short DecimalPoint = 10;
    private const short PositiveExponent = 11;
    private const short NegativeExponent = 12;
    private const short Reserved = 13;
    private const short MinusSign = 14;
    private const short EndOfNumber = 15;

    private readonly byte[] data;
    private int position;
    private readonly Hashtable entries;
    /// <summary>
    /// Operands gathered since the last operator; each operator keeps this list and a new one
    /// replaces it, so stored lists are never shared.
    /// </summary>
    private ArrayList operands = new ArrayList();

    internal DictionaryParser(byte[] data)
    {
        this.data = data;
        this.entries = new Hashtable();
    }

    internal Hashtable Parse()
    {
        while (this.position < this.data.Length)
            this.ReadEntry();
        return this.entries;
    }

    private void ReadEntry()
    {
        // Bytes of the current record, read one at a time only after the earlier bytes have ruled
        // out shorter forms.
        byte[] array = new byte[5];
        array[0] = this.ReadByte();

        if ((int)array[0] <= 21)
        {
            // Byte 12 escapes to a two-byte operator keyed 1200 plus the next byte, e.g. 12 then 7
            // gives 1207, apart from one-byte keys 0 to 21; Hashtable.Add throws on a repeated
            // operator.
            if ((int)array[0] == 12)
            {
                this.entries.Add(1200 + this.ReadByte(), this.operands);
            }
            else
            {
                this.entries.Add((int)array[0], this.operands);
            }
            this.operands = new ArrayList();
            return;
        }

        if ((int)array[0] == 30)
        {
            this.operands.Add(this.ReadReal());
            return;
        }

        // One-byte integer: 32 to 246 maps to -107 to 107, e.g. 139 gives 0.
        if ((int)array[0] >= 32 && (int)array[0] <= 246)
        {
            this.operands.Add((int)array[0] - 139);
            return;
        }

        array[1] = this.ReadByte();
        // Two-byte positive form, range 108 to 1131: e.g. 248 then 10 gives 1*256+10+108 = 374.
        if ((int)array[0] >= 247 && (int)array[0] <= 250)
        {
            this.operands.Add(((int)array[0] - 247) * 256 + (int)array[1] + 108);
            return;
        }

        // Negative mirror: 251 then 0 gives -108; 254 then 255 gives -768-255-108 = -1131.
        if ((int)array[0] >= 251 && (int)array[0] <= 254)
        {
            this.operands.Add(-1 * ((int)array[0] - 251) * 256 - (int)array[1] - 108);
            return;
        }

        array[2] = this.ReadByte();
        // Signed 16-bit big-endian value boxed as short, unlike the int boxes of the other forms,
        // so 0xFF 0xFF reads as -1.
        if ((int)array[0] == 28)
        {
            this.operands.Add((short)((int)array[1] << 8 | (int)array[2]));
            return;
        }

        array[3] = this.ReadByte();
        array[4] = this.ReadByte();
        // Only 29, a 32-bit big-endian integer, remains; bytes 22 to 27, 31 and 255 throw here
        // after four more bytes were consumed.
        if ((int)array[0] != 29)
        {
            throw new ArgumentException(AnimationEffectCollection.b("", 11));
        }
        this.operands.Add((int)array[1] << 24 | (int)array[2] << 16 | (int)array[3] << 8 | (int)array[4]);
    }

    private double ReadReal()
    {
        bool done = false;
        StringBuilder builder = new StringBuilder();
        while (!done)
        {
            // Each byte holds two nibbles, high first; e.g. 0x1A yields digit 1 then the
            // decimal-point code.
            short value = this.ReadByte();
            short[] nibbles = new short[2];
            nibbles[0] = (short)((value & 240) >> 4);
            nibbles[1] = (short)(value & 15);
            for (int i = 0; i < 2; i++)
            {
                if (nibbles[i] >= 0 && nibbles[i] <= 9)
                {
                    builder.Append(nibbles[i]);
                    continue;
                }
                switch (nibbles[i])
                {
                    case DecimalPoint:
                        builder.Append(AnimationEffectCollection.b("", 0));
                        break;
                    case PositiveExponent:
                        builder.Append(AnimationEffectCollection.b("", 0));
                        break;
                    case NegativeExponent:
                        builder.Append(AnimationEffectCollection.b("", 0));
                        break;
                    case Reserved:
                        throw new ArgumentException(AnimationEffectCollection.b("", 0));
                    case MinusSign:
                        builder.Append(AnimationEffectCollection.b("", 0));
                        break;
                    // Ends the outer loop, but the for loop still finishes the current byte, so a
                    // low nibble after a high end code is also handled.
                    case EndOfNumber:
                        done = true;
                        break;
                }
            }
        }
        // The text built from digits and symbol strings is converted by TextUtil.ParseDouble.
        return TextUtil.ParseDouble(builder.ToString());
    }

    private byte ReadByte()
    {
        // Post-increment advances the shared cursor; reading past the end throws
        // IndexOutOfRangeException.
        return this.data[this.position++];
    }
}
