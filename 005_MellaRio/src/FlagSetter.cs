/*
 * Builds a four-byte packet holding the given byte at offset 2; UpdateFlags ORs 0x04 into byte 0
 * when the record's rld() holds.
 */
using System.Drawing.Drawing2D;

internal class FlagSetter : PacketBase {
    internal FlagSetter(byte value) {
        fye(4146);
        fya(4);
        fxw = new byte[4];
        fxw[2] = value;
    }

    internal void UpdateFlags(RecordBase5 record) {
        if (record.rld()) {
            fxw[0] |= 4;
        }
    }
}
