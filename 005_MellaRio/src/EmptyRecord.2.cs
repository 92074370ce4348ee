/// <summary>
/// Type-10 record with no payload, so it writes only a 4-byte header.
/// </summary>
internal class EmptyRecord : RecordBase2 {
    internal EmptyRecord() {
        RecordType((short)10);
        DataSize(0);
    }
}
