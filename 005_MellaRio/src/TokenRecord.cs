/*
 * Builds a record with a two-byte body: WriteValue stores value.ᜀ() cast to ushort in machine byte
 * order, and SetMode sets byte 0 to 25 for four ArrowType values.
 */
using System;
using System.Text;

internal class TokenRecord : BiffRecord {
    internal TokenRecord() {
        ᜁ((short)4107);
        ᜂ(2);
        epp = new byte[2];
    }
    internal void WriteValue(ValueSource value) {
        Array.Copy(BitConverter.GetBytes((ushort)value.ᜀ()), 0, epp, 0, 2);
    }
    /// <summary>
    /// Because both methods write byte 0, whichever runs last decides it.
    /// </summary>
    internal void SetMode(ArrowType type) {
        switch (type) {
            case ArrowType.ᜣ:
            case ArrowType.ᜤ:
            case ArrowType.ᜯ:
            case ArrowType.ᜰ:
                epp[0] = 25;
                break;
        }
    }
}
