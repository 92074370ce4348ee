/// <summary>
/// Writes the axux() string as a record of kind 361, sized as 4 bytes plus 2 per char.
/// </summary>
internal class StringArrayChunk : SerializableRecord
{
    internal StringArrayChunk(ExternalName name)
    {
        Kind = 361;
        int length = name.axux().Length;
        Payload = new byte[4 + length * 2];
        int offset = 0;
        BinarySerializer.WriteString(Payload, ref offset, name.axux());
    }
}
