/*
 * Fills a 29-byte buffer with seven 4-byte values, five read from the ExpressionParser and two
 * from the Workbook2 that the Workbook3 supplies, followed by one flag byte; the constructor only
 * sets hqv.
 */
using System;

internal class CharacterStatePacket : RecordBase {
    internal CharacterStatePacket() {
        hqv = 0x009e;
    }

    internal void Serialize(Workbook3 workbook) {
        Workbook2 book = workbook.aenb();
        ExpressionParser parser = workbook.aems();
        hqu = new byte[0x001d];
        System.Array.Copy(System.BitConverter.GetBytes(parser.ywf()), 0, hqu, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes(parser.ywi()), 0, hqu, 4, 4);
        System.Array.Copy(System.BitConverter.GetBytes(parser.ywl()), 0, hqu, 8, 4);
        System.Array.Copy(System.BitConverter.GetBytes(parser.yvz()), 0, hqu, 12, 4);
        System.Array.Copy(System.BitConverter.GetBytes(parser.yvb()), 0, hqu, 16, 4);
        System.Array.Copy(System.BitConverter.GetBytes(book.sth()), 0, hqu, 20, 4);
        System.Array.Copy(System.BitConverter.GetBytes(book.ssd()), 0, hqu, 24, 4);
        // Bit 0x40 is always set and bit 0x02 is never set here; for example, if only yvx and yvg
        // return true, the byte becomes 0x40|0x01|0x10 = 0x51.
        int flags = 0x0040;
        if (parser.yvx()) {
            flags |= 0x0001;
        }
        if (parser.yvv()) {
            flags |= 0x0004;
        }
        if (parser.yve()) {
            flags |= 0x0008;
        }
        if (parser.yvg()) {
            flags |= 0x0010;
        }
        if (parser.yvc()) {
            flags |= 0x0020;
        }
        hqu[28] = (byte)flags;
    }
}
