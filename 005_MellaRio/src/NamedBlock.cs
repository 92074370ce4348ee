/*
 * Reads and writes a named record as a 4-byte size, an entry count, that many TaggedString
 * entries, then the name. Save seeks back to fill in the size once the rest is written, so the
 * stream must be seekable.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class NamedBlock
{
	private string name;

	private List<TaggedString> entries = new List<TaggedString>();

	public List<TaggedString> Entries()
	{
		return entries;
	}

	public string Name()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public NamedBlock()
	{
	}

	public NamedBlock(Stream stream)
	{
		byte[] buffer = new byte[4];
		// The stored size is read and dropped; the record's end comes from parsing its contents.
		BinaryHelper2.smethod_0(stream, buffer);
		int count = BinaryHelper2.smethod_0(stream, buffer);
		for (int i = 0; i < count; i++)
		{
			TaggedString item = new TaggedString(stream);
			entries.Add(item);
		}
		name = BinaryHelper2.smethod_1(stream);
	}

	public void Save(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		long position = stream.Position;
		stream.Position += 4L;
		int count = entries.Count;
		BinaryHelper2.smethod_3(stream, count);
		for (int i = 0; i < count; i++)
		{
			entries[i].Save(stream);
		}
		BinaryHelper2.smethod_4(stream, name);
		long endPosition = stream.Position;
		stream.Position = position;
		// Unlike in EncryptionHeader, this size includes its own 4 bytes; for example, start 0 and
		// end 30 store 30.
		BinaryHelper2.smethod_3(stream, (int)(endPosition - position));
		stream.Position = endPosition;
	}
}
