/// <summary>
/// Writes a kind-573 record whose 18-byte payload is zero except for the collection's count at
/// bytes 14 to 17.
/// </summary>
internal class CountRecord3 : SerializableRecord {
    internal CountRecord3() {
        Kind = 573;
    }
    internal void WriteCollectionCount(RecordCollection5 collection) {
        Payload = new byte[18];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(collection.Count), 0, (System.Array)Payload, 14, 4);
    }
}
