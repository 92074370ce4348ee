/*
 * Fills a 4-byte payload from sheet context state on construction, after calling foq with 4164 and
 * fom with 4.
 */
using System;

internal class ImageHeaderRecord : PacketBase {
    internal long ExtentLength;
    internal ImageHeaderRecord(SheetContext context) {
        foq((short)4164);
        fom(4);
        ReadHeader(context);
    }

    internal void ReadHeader(SheetContext context)
    {
        this.foi = new byte[4];
        int flags = context.qsu();
        // The value 24 is OR-ed in if either qot or qoy is false, and 1 if qqu holds more than one
        // item. From a base of 0, both conditions give 25, stored in the first two bytes in
        // platform byte order.
        if (!context.qtn().qot() || !context.qtn().qoy())
            flags |= 24;
        if (context.qqu.Count > 1)
            flags |= 1;
        System.Array.Copy((System.Array) BitConverter.GetBytes((ushort) flags), 0, (System.Array) this.foi, 0, 2);
        // The low byte of the flags is written back to the context.
        context.qsq((byte) flags);
        // Byte 2 becomes 1 or 2 depending on the record flag, and byte 3 stays zero.
        switch (context.qsv())
        {
            case RecordFlag.qnz:
                this.foi[2] = (byte) 1;
                break;
            case RecordFlag.qoa:
                this.foi[2] = (byte) 2;
                break;
        }
    }
}
