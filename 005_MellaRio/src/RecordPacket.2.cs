/*
 * Lays out a record payload in fwd: three 16-bit values, then, for non-empty text, a character
 * count, a one-byte flag and the bytes AddressValidator.azzm returns. WriteOpcode later patches
 * bytes 2-3, so WriteRecord must allocate fwd first.
 */
using System;

internal partial class RecordPacket : PacketBase {
    internal RecordPacket() {
        fwl((short)0x0204);
    }

    internal void WriteRecord(ushort firstValue, ushort secondValue, ushort thirdValue, string text) {
        byte[] encoded;
        // Empty text still gets the 9-byte size, so bytes 6 to 8 stay zero.
        if (text.Equals("")) {
            fwh((short)9);
            fwd = new byte[fwg()];
            System.Array.Copy(System.BitConverter.GetBytes(firstValue), 0, fwd, 0, 2);
            System.Array.Copy(System.BitConverter.GetBytes(secondValue), 0, fwd, 2, 2);
            System.Array.Copy(System.BitConverter.GetBytes(thirdValue), 0, fwd, 4, 2);
            return;
        }
        encoded = AddressValidator.azzm(text);
        fwh((short)(9 + encoded.Length));
        fwd = new byte[fwg()];
        System.Array.Copy(System.BitConverter.GetBytes(firstValue), 0, fwd, 0, 2);
        System.Array.Copy(System.BitConverter.GetBytes(secondValue), 0, fwd, 2, 2);
        System.Array.Copy(System.BitConverter.GetBytes(thirdValue), 0, fwd, 4, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, fwd, 6, 2);
        // Byte 8 is 1 when the encoded byte count differs from the character count, e.g. 3
        // characters giving 6 bytes yields a 15-byte record.
        if (text.Length != encoded.Length) {
            fwd[8] = 1;
        }
        System.Array.Copy(encoded, 0, fwd, 9, encoded.Length);
    }

    internal void WriteOpcode(ushort opcode) {
        System.Array.Copy(System.BitConverter.GetBytes(opcode), 0, fwd, 2, 2);
    }
}
