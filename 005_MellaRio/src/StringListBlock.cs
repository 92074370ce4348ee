/// <summary>
/// Type-361 payload holding name.axuc() as one string, sized 4 bytes plus 2 per char.
/// </summary>
internal class StringListBlock : TaggedPayload
{
	internal StringListBlock(DefinedName name)
	{
		typeCode = 361;
		int num = name.axuc().Length;
		payload = new byte[4 + num * 2];
		int offset = 0;
		PacketSerializer.WriteString(payload, ref offset, name.axuc());
	}
}
