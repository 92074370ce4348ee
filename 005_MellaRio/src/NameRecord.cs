/*
 * Builds a record with code 0x85 that carries a name, choosing one byte or two per character. The
 * constructor computes the name bytes and length up front. Serializing then writes fyy(), fyu(),
 * the stream position, the options and those bytes, in that order.
 */
using System;
using System.Text;

internal class NameRecord : PacketBase
{
    private int streamPosition;
    private short options;

    internal NameRecord(short options, string name, BlockKind3 blockKind)
    {
        this.fyz((short)0x85);
        this.streamPosition = 0;
        this.options = options;
        this.fyq = blockKind;
        byte[] bytes = Encoding.Unicode.GetBytes(name);
        bool needsUnicode = false;
        // A nonzero high byte (odd index) or a low byte above 0x7f forces two-byte storage. For
        // example, "Sheet1" passes as one byte per character, but "É" (low byte 0xC9) does not.
        for (int i = 0; i < bytes.Length; i++)
        {
            if ((i % 2) != 0)
            {
                if (bytes[i] != 0)
                {
                    needsUnicode = true;
                    break;
                }
                continue;
            }
            if (bytes[i] > 0x7f)
            {
                needsUnicode = true;
                break;
            }
        }
        if (needsUnicode)
        {
            // The layout is a count byte, a flag byte of 1 and the UTF-16 bytes. The 8 in the
            // length covers the 4-byte stream position, the 2-byte options and these two header
            // bytes.
            this.fyr = new byte[(2 * name.Length) + 2];
            this.fyr[0] = (byte)name.Length;
            this.fyr[1] = 1;
            Array.Copy(bytes, 0, this.fyr, 2, bytes.Length);
            this.fyv((short)(8 + (2 * name.Length)));
        }
        else
        {
            this.fyr = new byte[name.Length + 2];
            this.fyr[0] = (byte)name.Length;
            byte[] dest = new byte[name.Length];
            this.fyr[1] = 0;

            for (int i = 0; i < dest.Length; i++)
            {
                // Keeps only each unit's low byte, which the scan proved holds the whole
                // character: "Sheet1" gives 8 payload bytes and a length of 14.
                dest[i] = bytes[2 * i];
            }
            Array.Copy(dest, 0, this.fyr, 2, dest.Length);
            this.fyv((short)(8 + name.Length));
        }
    }

    internal override void __n5feceb66ffc86f38d952786c(ByteSink sink)
    {
        sink.abrc(this.fyy());
        sink.abrc(this.fyu());
        sink.abrc(this.streamPosition);
        sink.abrc(this.options);
        sink.abrc(this.fyr);
    }
}
