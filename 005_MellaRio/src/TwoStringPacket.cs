/// <summary>
/// Type-644 packet: a 4-byte code from ValueFormatter for the entry's Type, followed by the Key and
/// Text strings.
/// </summary>
internal class TwoStringPacket : TaggedPayload
{
 internal TwoStringPacket(NodeEntry2 entry)
 {
  typeCode = 644;
  int a = entry.Key.Length;
  int b = entry.Text.Length;
  // The 12 fixed bytes cover the code and the two strings' overhead. Example: Key "ab" and Text
  // "xyz" give 12+4+6 = 22 bytes.
  payload = new byte[12 + a * 2 + b * 2];
  System.Array.Copy(System.BitConverter.GetBytes(ValueFormatter.GetCode(entry.Type)), 0, payload, 0, 4);
  int c = 4;
  PacketSerializer.WriteString(payload, ref c, entry.Key);
  PacketSerializer.WriteString(payload, ref c, entry.Text);
 }
}
