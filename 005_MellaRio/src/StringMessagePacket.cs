/// <summary>
/// Type-44 packet. WriteCodedString replaces the payload with a 2-byte code followed by the string.
/// </summary>
internal class StringMessagePacket : TaggedPayload
{
 internal StringMessagePacket()
 {
  typeCode = 44;
 }

 internal void WriteCodedString(int code, string text)
 {
  int a = 6 + 2 * text.Length;
  payload = new byte[a];
  // The code is cast to ushort, so only its low 16 bits are kept.
  System.Array.Copy(System.BitConverter.GetBytes((ushort)code), 0, payload, 0, 2);
  int b = 2;
  PacketSerializer.WriteString(payload, ref b, text);
 }
}
