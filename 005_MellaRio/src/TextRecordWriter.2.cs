/*
 * Builds a type-49 record from a cell's attributes: a 16-byte fixed part followed by the name in
 * UTF-16. A color that GetColorIndex cannot resolve is reported back in a ByteList that is created
 * only when needed.
 */
using System;

internal class TextRecordWriter : PacketBase {
    internal TextRecordWriter() {
        this.fye((short)49);
    }
    /// <summary>
    /// Returns 32767 when gzn() is true; otherwise gzm maps xpd to an index, with 32767 as its
    /// default, and sets resolved.
    /// </summary>
    private int GetColorIndex(CellData3 cell, out bool resolved) {
        resolved = true;
        if (cell.xpc.gzn()) {
            return 32767;
        }
        return cell.xpc.gzm(cell.xpd, 32767, out resolved);
    }
    internal ByteList BuildRecord(CellData3 cell, Connection connection) {
        ByteList byteList = null;
        byte[] nameBytes = System.Text.Encoding.Unicode.GetBytes(cell.xqi());
        int nameLength = cell.xqi().Length;
        // The size is 16 header bytes plus two per character; for example, 5 characters give 26
        // bytes, with the name at offsets 16 to 25.
        base.fya((short)(16 + 2 * nameLength));
        this.fxw = new byte[(int)this.fxz()];
        // Only the low 8 bits of the character count fit in this byte, though every character is
        // still copied.
        this.fxw[14] = (byte)nameLength;
        this.fxw[15] = 1;
        Array.Copy(nameBytes, 0, this.fxw, 16, 2 * nameLength);
        Array.Copy(BitConverter.GetBytes((short)cell.xqm()), 0, this.fxw, 0, 2);
        ushort flags = 0;
        if (cell.xpx()) {
            flags |= 1;
        }
        if (cell.xpw()) {
            flags |= 2;
        }
        if (cell.xqa()) {
            flags |= 8;
        }
        Array.Copy(BitConverter.GetBytes(flags), 0, this.fxw, 2, 2);
        bool resolved = true;
        int colorIndex = this.GetColorIndex(cell, out resolved);
        if (colorIndex != -1) {
            Array.Copy(BitConverter.GetBytes((ushort)colorIndex), 0, this.fxw, 4, 2);
        }
        else {
            this.fxw[4] = 255;
            this.fxw[5] = 127;
        }
        if (!resolved) {
            if (byteList == null) {
                byteList = new ByteList();
            }
            byteList.ong(FieldTag.Color, cell.xpc);
        }
        Array.Copy(BitConverter.GetBytes((short)cell.xqg()), 0, this.fxw, 6, 2);
        Array.Copy(BitConverter.GetBytes((short)cell.xpu()), 0, this.fxw, 8, 2);
        FillType2 underline = cell.xqh();
        // Values not listed here leave byte 10 at 0 from the array allocation.
        switch (underline) {
            case FillType2.Single: {
                this.fxw[10] = 1;
                break;
            }
            case FillType2.Double: {
                this.fxw[10] = 2;
                break;
            }
            case FillType2.SingleAccounting: {
                this.fxw[10] = 33;
                break;
            }
            case FillType2.DoubleAccounting: {
                this.fxw[10] = 34;
                break;
            }
        }
        this.fxw[11] = cell.xqf();
        this.fxw[12] = cell.xpq();
        this.fxw[13] = 0;
        return byteList;
    }
}
