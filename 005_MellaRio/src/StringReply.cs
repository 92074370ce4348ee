/// <summary>
/// Type-562 packet whose payload holds one string, sized at 4 bytes plus two per character.
/// </summary>
internal class StringReply : TaggedPayload
{
 internal StringReply(string text)
 {
  typeCode = 562;
  payload = new byte[4 + text.Length * 2];
  int a = 0;
  PacketSerializer.WriteString(payload, ref a, text);
 }
}
