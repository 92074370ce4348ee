/// <summary>
/// Holds an unsigned id and a signed offset; Write emits the id, then the offset.
/// </summary>
struct Record3
	{
	internal ushort Id;

	internal short Offset;

	internal Record3(ushort id,short offset)
	{
		Id=id;
		Offset=offset;
	}

	internal void Write(ByteWriter writer)
	{
		writer.aknr(Id);
		writer.aknr((int)Offset);
	}
	}
