/// <summary>
/// Reads a directory from the reader at the position in header.height: version, entry count and
/// entry size, then one ByteBlock per entry.
/// </summary>
internal class TableDirectory
{
	internal ushort version;

	internal short count;

	private int entrySize;

	internal ByteBlock[] entries;

	internal TableDirectory(RecordReader reader, Header2 header, int valueKind)
	{
		// A null header leaves all fields at their defaults, so entries stays null.
		if (header == null)
		{
			return;
		}
		reader.__n4e07408562bedb8b60ce05c1().Position = header.height;
		version = reader.__n19581e27de7ced00ff1ce50b();
		count = reader.__ne7f6c011776e8db7cd330b54();
		entrySize = reader.__nef2d127de37b942baad06145();
		entries = new ByteBlock[count];
		for (int i = 0; i < count; i++)
		{
			// Each entry is sought at its own offset, so the position never depends on what the
			// previous entry read: height 100, entrySize 12 and i 2 give 132.
			reader.__n4e07408562bedb8b60ce05c1().Position = header.height + 8 + i * entrySize;
			ByteBlock entry = default(ByteBlock);
			entry.qzs = (byte)reader.__n4b227777d4dd1fc61c6f884f();
			entry.qzt = (byte)reader.__n4b227777d4dd1fc61c6f884f();
			entry.qzu = reader.__nd4735e3a265e16eee03f5971(valueKind);
			entries[i] = entry;
		}
	}
}
