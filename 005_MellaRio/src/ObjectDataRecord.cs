internal class ObjectDataRecord : TaggedPayload
{
    internal ObjectDataRecord(BlobBuffer buffer)
    {
        typeCode = 426;
        int length = buffer.aeej().Length;
        payload = new byte[17 + length];
        PacketSerializer.WriteScreenRegion(buffer.aeeg(), payload, 0);
        System.Array.Copy(buffer.aeej(), 0, payload, 17, length);
    }
}
