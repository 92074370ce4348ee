/// <summary>
/// Lays out one string-cell payload: row, column, an optional flag, id, character count, a byte
/// fixed at 1, then the text as UTF-16, with the size passed to fwc and read back through fwb.
/// </summary>
internal class StringRecordBuilder : BiffRecord3 {
    internal StringRecordBuilder() {
        fwg((short)28);
    }
    internal void WriteStringRecord(ushort row, byte column, ushort id, bool visible, string text) {
        byte[] array = System.Text.Encoding.Unicode.GetBytes(text);
        // The size is 12 plus the text bytes; for "ab" (4 bytes) the buffer is 16 bytes, but the
        // text fills offsets 11 to 14, so byte 15 stays zero.
        fwc((short)(12 + array.Length));
        buffer = new byte[(int)fwb()];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)buffer, 0, 2);
        buffer[2] = column;
        if (visible) {
            buffer[4] = 2;
        }
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(id), 0, (System.Array)buffer, 6, 2);
        // This count is in UTF-16 code units (string Length), not bytes.
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)text.Length), 0, (System.Array)buffer, 8, 2);
        buffer[10] = 1;
        System.Array.Copy((System.Array)array, 0, (System.Array)buffer, 11, array.Length);
    }
}
