/// <summary>
/// Type-632 packet whose payload holds one string, sized at 4 bytes plus two per character.
/// </summary>
internal class StringCommand : TaggedPayload
{
 internal StringCommand(string text)
 {
  typeCode = 632;
  payload = new byte[4 + text.Length * 2];
  int a = 0;
  PacketSerializer.WriteString(payload, ref a, text);
 }
}
