/// <summary>
/// Type-551 record holding one string, sized four bytes plus two per character.
/// </summary>
internal class UnicodeStringRecord : TaggedPayload
{
	internal UnicodeStringRecord(string itemType)
	{
		this.typeCode = 551;

		this.payload = new byte[4 + 2 * itemType.Length];
		int offset = 0;
		PacketSerializer.WriteString(this.payload, ref offset, itemType);
	}
}
