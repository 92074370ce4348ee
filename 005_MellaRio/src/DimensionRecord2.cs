/// <summary>
/// Builds a three-byte kind-467 record from two cell values cut to their low byte, then 1 when
/// rhb() holds.
/// </summary>
internal class DimensionRecord2 : SerializableRecord {
    internal DimensionRecord2(ArrayCell cell) {
        Kind = 467;
        Payload = new byte[3];
        Payload[0] = (byte)cell.rgz();
        Payload[1] = (byte)cell.rha();
        if (cell.rhb()) {
            Payload[2] = 1;
        }
    }
}
