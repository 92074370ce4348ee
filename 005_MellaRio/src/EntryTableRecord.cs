/// <summary>
/// Writes a kind-461 record holding the table's record count, followed by its bounds list.
/// </summary>
internal class EntryTableRecord : SerializableRecord {
    internal EntryTableRecord() {
        Kind = 461;
    }
    internal void WriteEntryTable(RecordTable table) {
        // The payload is twelve bytes plus sixteen per list entry, so three entries give 60 bytes.
        int size = 12 + table.bbeb.Count * 16;
        Payload = new byte[size];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(table.RecordCount()), 0, (System.Array)Payload, 0, 4);
        BinarySerializer.WriteBoundsList(table.bbeb, Payload, 8);
    }
}
