/*
 * Builds a 20-byte fixed part followed by the UTF-16 text of asln and then aslo. The size is grown
 * by two bytes per character before allocation, so both strings fit. A null string adds nothing
 * and leaves its count byte at zero.
 */
using System;
using System.Text;

internal class StringPacket : BiffRecord3
{

    internal StringPacket(SheetList list)
        : base()
    {
        int num;
        fwg(0x88E);
        fwc(20);
        if (list.asln() != null)
        {
            this.fwc((short)(this.fwb() + (list.asln().Length * 2)));
        }
        if (list.aslo() != null)
        {
            this.fwc((short)(this.fwb() + (list.aslo().Length * 2)));
        }
        this.buffer = new byte[this.fwb()];
        // 0x8E and 0x08 are 0x88E in little-endian order.
        this.buffer[0] = 0x8e;
        this.buffer[1] = 8;
        this.buffer[12] = 0x91;
        num = 20;
        if (list.asln() != null)
        {
            // Only the low byte of the character count is stored, so 300 characters is recorded as
            // 44.
            this.buffer[0x10] = (byte)list.asln().Length;
            byte[] bytes = Encoding.Unicode.GetBytes(list.asln());
            System.Array.Copy(bytes, 0, this.buffer, num, bytes.Length);
            num += bytes.Length;
        }
        if (list.aslo() != null)
        {
            this.buffer[0x12] = (byte)list.aslo().Length;
            byte[] bytes = Encoding.Unicode.GetBytes(list.aslo());
            System.Array.Copy(bytes, 0, this.buffer, num, bytes.Length);
            num += bytes.Length;
        }
    }
}
