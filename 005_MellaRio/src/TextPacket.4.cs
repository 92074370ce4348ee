/// <summary>
/// Builds a type-551 record whose data holds the given text.
/// </summary>
internal class TextPacket : MessageBase
{
	internal TextPacket(string text)
	{
		RecordType = 551;
		// For example, "hi" gives 4 + 2*2 = 8 bytes.
		Data = new byte[4 + text.Length * 2];
		int offset = 0;
		BinaryHelper.WriteString(Data, ref offset, text);
	}
}
