/*
 * Builds packet 351 holding an entry's byte array.
 */
using System;
internal class ByteArrayRecord : PacketBase {
    internal ByteArrayRecord(DocumentEntry A_0) {
        this.hqq = 351;
        int num = 0;

        if (A_0.zmj != null) {
            num = A_0.zmj.Length;
        }
        // The payload is the data length plus 9 bytes. For example, 3 bytes give 12: the length at
        // offsets 1–4, the data at 5–7, and four zero bytes at the end.
        this.hqp = new byte[5 + num + 4];
        if (A_0.zmj != null) {
            Array.Copy(BitConverter.GetBytes(num), 0, this.hqp, 1, 4);
            Array.Copy(A_0.zmj, 0, this.hqp, 5, num);
        }
    }
}
