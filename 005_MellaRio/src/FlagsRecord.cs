/// <summary>
/// Builds a six-byte kind-163 record: arjn() in bytes 0 to 3, then a flag byte with 1 for arji()
/// and 2 when arjk() is false.
/// </summary>
internal class FlagsRecord : SerializableRecord {
    internal FlagsRecord(CellEntry4 entry) {
        Kind = 163;
        Payload = new byte[6];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(entry.arjn()), 0, (System.Array)Payload, 0, 4);
        byte flags = 0;
        if (entry.arji()) {
            flags |= 1;
        }
        if (!entry.arjk()) {
            flags |= 2;
        }
        Payload[4] = flags;
    }
}
