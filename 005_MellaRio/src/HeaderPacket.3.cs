/// <summary>
/// Packs a CellKey into a six-byte payload: the 16-bit values from ajrq and ajrw, then one flag
/// byte.
/// </summary>
internal class HeaderPacket : BiffRecord3 {
    internal HeaderPacket(CellKey key) {
        fwg((short)4121);
        fwc(6);
        buffer = new byte[6];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)key.ajrq()), 0, (System.Array)buffer, 0, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)key.ajrw()), 0, (System.Array)buffer, 2, 2);
        // The flag byte starts at 2; a true ajrx sets bit 0, and a false ajrs clears bit 1.
        buffer[4] = 2;
        if (key.ajrx()) {
            buffer[4] |= 1;
        }
        if (!key.ajrs()) {
            buffer[4] &= 253;
        }
    }
}
