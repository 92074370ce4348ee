/*
 * Serializes a defined name into a type-35 record in fxw: an 8-byte header, then the name bytes,
 * then any trailing bytes from axuf. The record size is set first, through fya and read back
 * through fxz, so that the buffer can be allocated.
 */
using System;

internal class BinaryDataRecordWriter : PacketBase {
    internal BinaryDataRecordWriter() {
        base.fye((short)35);
    }
    internal void WriteExtendedRecord(DefinedName name) {
        byte[] nameBytes;
        if (!name.axug()) {
            nameBytes = NameValidator2.bbjg(name.axuc());
        }
        else {
            nameBytes = new byte[] { (byte)name.axtv };
        }
        base.fya((short)(8 + nameBytes.Length));
        if (name.axuf() != null) {
            base.fya((short)(base.fxz() + (short)name.axuf().Length));
        }
        this.fxw = new byte[(int)this.fxz()];
        Array.Copy(BitConverter.GetBytes(name.axue()), 0, this.fxw, 0, 2);
        Array.Copy(BitConverter.GetBytes(name.axtz()), 0, this.fxw, 2, 4);
        if (name.axug()) {
            this.fxw[6] = 1;
        }
        else {
            this.fxw[6] = (byte)name.axuc().Length;
            // This byte is 1 when encoding changed the byte count and 0 otherwise; for example, 3
            // characters that encode to 6 bytes give 1 and a size of 8+6=14.
            this.fxw[7] = (byte)(nameBytes.Length == name.axuc().Length ? 0 : 1);
        }
        Array.Copy(nameBytes, 0, this.fxw, 8, nameBytes.Length);
        if (name.axuf() != null) {
            Array.Copy(name.axuf(), 0, this.fxw, 8 + nameBytes.Length, name.axuf().Length);
        }
    }
}
