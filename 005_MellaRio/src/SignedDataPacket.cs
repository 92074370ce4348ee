/// <summary>
/// Builds a type-427 payload: a 16-byte screen region at offset 0, followed by the buffer's raw
/// bytes.
/// </summary>
internal class SignedDataPacket : TaggedPayload
{
 internal SignedDataPacket(BlobBuffer buffer)
 {
  typeCode = 427;
  int a = buffer.GetData().Length;
  payload = new byte[16 + a];
  PacketSerializer.WriteScreenRegion(buffer.GetRegion(), payload, 0);
  System.Array.Copy(buffer.GetData(), 0, payload, 16, a);
 }
}
