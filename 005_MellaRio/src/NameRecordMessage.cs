/// <summary>
/// Builds a name record payload. A screen region fills the first 16 bytes, then four strings follow
/// in the order uqs, axbb, axbd, axbc. The base size 0x20 covers those 16 bytes plus a 4-byte
/// prefix for each string, and every character adds two bytes. When uqu is not 2, axbb is skipped
/// and its 4 bytes stay zero.
/// </summary>
internal class NameRecordMessage : TaggedPayload
{
    internal NameRecordMessage()
    {
        base.typeCode = 0x1ee;
    }

    internal void WriteNameRecord(NameSource source)
    {
        int size = 0x20;
        if (source.uqs != null)
        {
            size += source.uqs.Length * 2;
        }
        if (source.uqt.axbc() != null)
        {
            size += source.uqt.axbc().Length * 2;
        }
        if (source.uqt.axbd() != null)
        {
            size += source.uqt.axbd().Length * 2;
        }
        if (source.uqu == 2)
        {
            size += source.uqt.axbb().Length * 2;
        }
        this.payload = new byte[size];
        PacketSerializer.WriteScreenRegion(source.uqt.axba(), this.payload, 0);
        int index = 0x10;
        PacketSerializer.WriteString(this.payload, ref index, source.uqs);
        if (source.uqu == 2)
        {
            PacketSerializer.WriteString(this.payload, ref index, source.uqt.axbb());
        }
        else
        {
            index += 4;
        }
        PacketSerializer.WriteString(this.payload, ref index, source.uqt.axbd());
        PacketSerializer.WriteString(this.payload, ref index, source.uqt.axbc());
    }
}
