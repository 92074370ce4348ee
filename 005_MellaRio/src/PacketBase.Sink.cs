/// <summary>
/// PacketBase written to a <see cref="ByteSink"/>, as a BIFF8 record: a two-byte type, a two-byte
/// length, then the data. The record classes that write themselves in another way override one of
/// these; the writers call whichever name their version used, so each name below is the same step.
/// </summary>
internal partial class PacketBase
{
    internal short GetRecordType() { return (short)recordCode; }
    internal short fyy() { return (short)recordCode; }

    internal virtual void Write(ByteSink sink) { WriteRecordTo(sink); }
    internal virtual void WriteTo(ByteSink sink) { WriteRecordTo(sink); }
    internal virtual void WriteChunks(ByteSink sink) { WriteRecordTo(sink); }
    internal virtual void WriteRecord(ByteSink sink) { WriteRecordTo(sink); }
    internal virtual void VisitChildren(ByteSink sink) { WriteRecordTo(sink); }
    internal virtual void Serialize(ByteSink sink) { WriteRecordTo(sink); }
    internal virtual void __n5feceb66ffc86f38d952786c(ByteSink sink) { WriteRecordTo(sink); }

    private void WriteRecordTo(ByteSink sink)
    {
        sink.abrc((short)recordCode);
        sink.abrc((short)recordLength);
        int count = recordData == null ? 0 : System.Math.Min(recordLength, recordData.Length);
        if (count > 0)
        {
            sink.abrc(recordData, count);
        }
        for (int i = count; i < recordLength; i++)
        {
            sink.abrc((byte)0);
        }
    }
}
