/*
 * Builds fixed-layout byte packets into the inherited fxw array. Each builder method first passes
 * a length to fya, then fills fxw with that many bytes, and every layout here starts with 0x51, 8.
 * BuildNamePacket is the only one with variable length: it appends a UTF-16 name after a 0x18-byte
 * header. BuildPacketForOpcode picks a preset layout by number, and its flag chooses between
 * variants.
 */
using System;

internal class PacketBuilder : PacketBase
{
    internal PacketBuilder()
    {
        this.fye((short)0x851);
    }

    /// <summary>
    /// Only the listed offsets are set; the other four of the ten bytes stay zero from array
    /// allocation.
    /// </summary>
    internal void BuildHeaderPacket()
    {
        this.fya((short)10);
        this.fxw = new byte[10];
        this.fxw[0] = 0x51;
        this.fxw[1] = 8;
        this.fxw[4] = 38;
        this.fxw[5] = 0x10;
        this.fxw[6] = 2;
        this.fxw[8] = 9;
    }

    internal void BuildNamePacket(CellData3 A_0)
    {
        // Encoding.Unicode is UTF-16 little-endian, two bytes per character, so a five-character
        // name gives 10 bytes and a count of 10 + 0x18 = 34.
        byte[] buffer = System.Text.Encoding.Unicode.GetBytes(A_0.GetFontName());
        short count = (short)(buffer.Length + 0x18);
        this.fya(count);
        this.fxw = new byte[this.fxz()];
        this.fxw[0] = 0x51;
        this.fxw[1] = 8;
        this.fxw[4] = 0x31;
        // Writes the array length minus 8 as a little-endian ushort at offsets 6–7; for the
        // 34-byte example that is 26, stored as bytes 26, 0.
        Array.Copy(BitConverter.GetBytes((ushort)(this.fxz() - 8)), 0, this.fxw, 6, 2);
        this.fxw[8] = 200;
        this.fxw[10] = 1;
        this.fxw[12] = 0xff;
        this.fxw[13] = 0x7f;
        this.fxw[14] = 0xbc;
        this.fxw[15] = 2;
        this.fxw[0x13] = 2;
        // Stores the character count, not the byte count; the byte cast keeps only the low 8 bits,
        // so names over 255 characters wrap.
        this.fxw[0x16] = (byte)A_0.GetFontName().Length;
        this.fxw[0x17] = 1;
        // The name bytes fill exactly the space after the 0x18-byte header, because the array was
        // sized as name bytes plus 0x18.
        Array.Copy(buffer, 0, this.fxw, 0x18, buffer.Length);
    }

    /// <summary>
    /// A_0 values without a case, such as 7, fall through without calling fya or touching fxw.
    /// </summary>
    internal void BuildPacketForOpcode(int A_0, bool A_1)
    {
        switch (A_0)
        {
            case 1:
                this.fya(40);
                if (A_1)
                {
                    this.fxw = new byte[] { 
                        0x51, 8, 0, 0, 0x25, 0x10, 0x20, 0, 2, 2, 1, 0, 0, 0, 0, 0, 0x3f, 0, 0, 0, 
                        0xeb, 1, 0, 0, 120, 0, 0, 0, 3, 2, 0, 0, 0x91, 4, 0x4d, 0, 
                        0x80, 0x16, 0xfe, 0
                    };
                }
                else
                {
                    this.fxw = new byte[] { 
                        0x51, 8, 0, 0, 0x25, 0x10, 0x20, 0, 2, 2, 1, 0, 0, 0, 0, 0, 0xd6, 0xff, 0xff, 0xff, 
                        0xb9, 0xff, 0xff, 0xff, 0, 0, 0, 0, 0, 0, 0, 0, 0xd1, 0, 0x4d, 0, 
                        0x80, 0x16, 0, 0
                    };
                }
                return;

            case 2:
                this.fya(8);
                this.fxw = new byte[] { 0x51, 8, 0, 0, 0x33, 0x10, 0, 0 };
                return;

            case 3:
                this.fya(0x1c);
                this.fxw = new byte[0x1c];
                this.fxw[0] = 0x51;
                this.fxw[1] = 8;
                this.fxw[4] = 0x4f;
                this.fxw[5] = 0x10;
                this.fxw[6] = 0x14;
                this.fxw[8] = 2;
                this.fxw[10] = 2;
                // When A_1 is false, bytes 0x14 and 0x18 stay zero.
                if (A_1)
                {
                    this.fxw[0x14] = 0x13;
                    this.fxw[0x18] = 0x14;
                }
                return;

            case 4:
                this.fya(0x10);
                this.fxw = new byte[0x10];
                this.fxw[0] = 0x51;
                this.fxw[1] = 8;
                this.fxw[4] = 0x51;
                this.fxw[5] = 0x10;
                this.fxw[6] = 8;
                this.fxw[9] = 1;
                return;

            case 5:
                this.fya(14);
                this.fxw = new byte[14];
                this.fxw[0] = 0x51;
                this.fxw[1] = 8;
                this.fxw[4] = 0x27;
                this.fxw[5] = 0x10;
                this.fxw[6] = 6;
                this.fxw[8] = 12;
                return;

            case 6:
                this.fya(8);
                this.fxw = new byte[8];
                this.fxw[0] = 0x51;
                this.fxw[1] = 8;
                this.fxw[4] = 0x34;
                this.fxw[5] = 0x10;
                return;

            case 10:
                this.fya(0x1c);
                // Offset 6 holds 0x14, which is 28 minus 8, matching the length rule
                // BuildNamePacket computes for its offsets 6–7.
                this.fxw = new byte[] { 
                    0x51, 8, 0, 0, 0x31, 0, 0x14, 0, 200, 0, 1, 0, 0xff, 0x7f, 0xbc, 2, 
                    0, 0, 0, 0, 0x86, 0, 2, 1, 0x8b, 0x5b, 0x53, 0x4f
                };
                return;

            case 11:
                this.fya((short)0x12);
                this.fxw = new byte[] { 
                    0x51, 8, 0, 0, 0x60, 0x10, 10, 0, 0xf9, 0x24, 5, 10, 200, 0, 1, 0, 
                    5, 0
                };
                return;
        }
    }
}
