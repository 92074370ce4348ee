/*
 * Reads and writes a counted list of strings as a header size, a count, any extra header bytes,
 * then the strings in order. It uses the same layout as BlockList, with strings in place of
 * blocks.
 */
using System.Collections.Generic;
using System.IO;

internal class StringList
{
	private int headerSize = 8;

	private const int DefaultHeaderSize = 8;

	private List<string> strings = new List<string>();

	public List<string> Strings()
	{
		return strings;
	}

	public StringList()
	{
	}

	public StringList(Stream stream)
	{
		byte[] buffer = new byte[4];
		headerSize = BinaryHelper2.smethod_0(stream, buffer);
		int count = BinaryHelper2.smethod_0(stream, buffer);
		if (headerSize != 8)
		{
			// Header bytes beyond the 8 taken by the two ints are skipped; for example, a
			// headerSize of 16 moves ahead 8 bytes.
			stream.Position += headerSize - 8;
		}
		for (int i = 0; i < count; i++)
		{
			string item = BinaryHelper2.smethod_1(stream);
			strings.Add(item);
		}
	}

	public void Save(Stream stream)
	{
		// The default size is written, as no bytes are written for any extra header fields.
		BinaryHelper2.smethod_3(stream, DefaultHeaderSize);
		int count = strings.Count;
		BinaryHelper2.smethod_3(stream, count);
		for (int i = 0; i < count; i++)
		{
			string value = strings[i];
			BinaryHelper2.smethod_4(stream, value);
		}
	}
}
