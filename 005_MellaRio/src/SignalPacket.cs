/*
 * Fills the first ten bytes of a fresh buffer from a layout item and four arguments. The buffer is
 * created in WriteSignalLevels, not in the constructor, so that method must run before the buffer
 * is read.
 */
using System;
using System.Text;

internal class SignalPacket : BiffRecord3
{
    internal SignalPacket()
        : base()
    {
        fwg(0x7D);
        fwc(12);
    }

    internal void WriteSignalLevels(LayoutItem item, int unused, int offset, int first, int second)
    {
        double level;
        int scaled;
        int index;
        byte flags;
        this.buffer = new byte[this.fwb()];
        System.Array.Copy(BitConverter.GetBytes(first), 0, this.buffer, 0, 2);
        System.Array.Copy(BitConverter.GetBytes(second), 0, this.buffer, 2, 2);
        level = item.wzk();
        // The cap keeps level*256 at or below 65280.
        if (level > 255.0)
        {
            level = 255.0;
        }
        // Levels of 1 or more add offset after scaling: level 2 with offset 10 gives 522. Smaller
        // levels scale by 256+offset: 0.5 with offset 10 gives 133.
        if (level >= 1.0)
        {
            scaled = (ushort)((level * 256.0) + offset + 0.5);
        }
        else
        {
            scaled = (ushort)((level * (256.0 + offset)) + 0.5);
        }
        System.Array.Copy(BitConverter.GetBytes(scaled), 0, this.buffer, 4, 2);
        index = 15;
        if (item.wzp() != -1)
        {
            index = item.wzp();
        }
        System.Array.Copy(BitConverter.GetBytes(index), 0, this.buffer, 6, 2);
        // Bit 1 is always set, and wzq and wzu add bits 0 and 2.
        flags = 2;
        if (item.wzq())
            flags |= 1;
        if (item.wzu())
            flags |= 4;
        this.buffer[8] = flags;
        flags = item.wzn();
        if (item.wzt())
            flags |= 0x10;
        this.buffer[9] = flags;
    }
}
