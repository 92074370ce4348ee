/// <summary>
/// Type-85 record with a 2-byte payload holding value, where 0 becomes 8.
/// </summary>
internal class ValueRecord : RecordBase2 {
    internal ValueRecord(ushort value) {
        if (value == 0) {
            value = 8;
        }

        RecordType((short)85);
        DataSize(2);
        RecordData = System.BitConverter.GetBytes(value);
    }
}
