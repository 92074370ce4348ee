/*
 * Reads and writes a binary name record: a 28-byte header made of two integers and a 20-byte
 * block, followed by length-prefixed strings. Parse walks the buffer with a moving offset. It
 * reads ASCII fields first and, only when the flags word equals the constructor default, a further
 * set of UTF-16 fields. ReadBounded guards each variable-length read. Write emits the header, the
 * name, description and label strings, and sixteen zero bytes.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class NameRecord : BinaryRecordBase
{
	internal override int Size
	{
		get
		{
			// When no length has been recorded, Size falls back to 93; Parse replaces it with the
			// length of the parsed buffer.
			if (this.length == 0)
			{
				this.length = 93;
			}
			return this.length;
		}
	}

	internal string Name
	{
		get
		{
			return this.name;
		}
	}

	internal string Label
	{
		get
		{
			return this.label;
		}
	}

	internal NameRecord(DataStream stream)
	{
		this.name = string.Empty;
		this.description = string.Empty;
		this.label = string.Empty;
		this.flags = 1907505652u;
		this.comment = string.Empty;
		this.unicodeText = string.Empty;
		this.notes = string.Empty;
		// The whole stream is buffered and passed to ReadHeader at offset 0; Parse is not called
		// here.
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		this.ReadHeader(array, 0);
	}

	internal NameRecord()
	{
		this.name = string.Empty;
		this.description = string.Empty;
		this.label = string.Empty;
		this.flags = 1907505652u;
		this.comment = string.Empty;
		this.unicodeText = string.Empty;
		this.notes = string.Empty;
		// Write dereferences header, so a record built this way can be written straight away.
		this.header = new NameRecord.RecordHeader();
		this.name = RecordTableEnumerator.b("ᓪࣃ᛽࿱㉵", 3);
	}

	internal override void Parse(byte[] data, int offset)
	{
		this.length = data.Length;
		int size = 0;
		ASCIIEncoding asciiencoding = new ASCIIEncoding();
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		this.header = new NameRecord.RecordHeader();
		this.header.ReadHeader(data, offset);
		// The header takes 28 bytes, so the first length prefix starts at offset + 28.
		offset += this.header.Size;
		size = BinaryRecordBase.ReadInt32(data, ref offset);
		if (size > 0)
		{
			byte[] array = NameRecord.ReadBounded(data, size, ref offset);
			this.name = asciiencoding.GetString(array);
		}
		uint marker = BinaryRecordBase.ReadUInt32(data, ref offset);
		if (size > 0)
		{
			// After a non-empty name, a marker of 0xFFFFFFFF or 0xFFFFFFFE makes the next 4 bytes
			// replace the name. Any other marker above 400 rejects the data, and markers up to 400
			// consume nothing more.
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				byte[] array = NameRecord.ReadBounded(data, 4, ref offset);
				this.name = asciiencoding.GetString(array);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", 0));
			}
		}
		size = BinaryRecordBase.ReadInt32(data, ref offset);
		// A label is read only for lengths 1 to 40; otherwise it stays empty.
		if (size > 0 && size <= 40)
		{
			byte[] array = NameRecord.ReadBounded(data, size, ref offset);
			this.label = asciiencoding.GetString(array);
		}
		this.flags = BinaryRecordBase.ReadUInt32(data, ref offset);
		// Any flags value other than the default ends parsing here, which leaves comment,
		// unicodeText and notes empty.
		if (this.flags != 1907505652u)
		{
			return;
		}
		size = BinaryRecordBase.ReadInt32(data, ref offset);
		if (size > 0)
		{
			byte[] array = NameRecord.ReadBounded(data, size, ref offset);
			this.comment = unicodeEncoding.GetString(array);
		}
		marker = BinaryRecordBase.ReadUInt32(data, ref offset);
		// Unlike the name marker, this one is checked even when the comment was empty, and its 4
		// bytes decode as UTF-16, giving two characters.
		if (marker > 0u)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				byte[] array = NameRecord.ReadBounded(data, 4, ref offset);
				this.unicodeText = unicodeEncoding.GetString(array);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", 0));
			}
		}
		size = BinaryRecordBase.ReadInt32(data, ref offset);
		if (size > 0 && size <= 40)
		{
			byte[] array = NameRecord.ReadBounded(data, size, ref offset);
			this.notes = unicodeEncoding.GetString(array);
		}
	}

	private static byte[] ReadBounded(byte[] data, int size, ref int offset)
	{
		// Example: with 50 bytes, offset 40 and size 12, only 10 bytes remain, so this throws
		// instead of reading past the end.
		if (offset < 0 || offset > data.Length || size > data.Length - offset)
		{
			throw new InvalidDataException(RecordTableEnumerator.b("", 0));
		}
		return BinaryRecordBase.ReadBytes(data, size, ref offset);
	}

	internal void Write(RecordWriter2 writer)
	{
		this.header.Write(writer);
		this.WriteString(writer, this.name);
		this.WriteString(writer, this.description);
		this.WriteString(writer, this.label);
		// Four 4-byte zero blocks, 16 bytes in all, follow the three strings.
		this.WritePadding(writer, 4);
		this.WritePadding(writer, 4);
		this.WritePadding(writer, 4);
		this.WritePadding(writer, 4);
	}

	private void WritePadding(RecordWriter2 writer, int count)
	{
		writer.Write(new byte[count], 0, count);
	}

	private void WriteString(RecordWriter2 writer, string value)
	{
		byte[] array = new byte[4];
		ASCIIEncoding asciiencoding = new ASCIIEncoding();
		int num = 0;
		byte[] array2 = asciiencoding.GetBytes(value);
		// The prefix counts encoded bytes, not characters; an empty string writes only a zero
		// prefix.
		BinaryRecordBase.WriteInt32(array, ref num, array2.Length);
		writer.Write(array, 0, array.Length);
		if (array2.Length > 0)
		{
			writer.Write(array2, 0, array2.Length);
		}
	}

	internal int length;

	private NameRecord.RecordHeader header;

	internal uint flags;

	internal string name;

	internal string description;

	internal string label;

	internal string comment;

	internal string unicodeText;

	internal string notes;

	private class RecordHeader : BinaryRecordBase
	{
		internal override int Size
		{
			get
			{
				// 4 + 4 + 20 bytes: two integers and the 20-byte block.
				return 28;
			}
		}

		internal RecordHeader()
		{
			this.majorVersion = -131071;
			this.minorVersion = 2563;
			this.guid = new byte[20];
		}

		internal override void ReadHeader(byte[] data, int offset)
		{
			this.majorVersion = BinaryRecordBase.ReadInt32(data, ref offset);
			this.minorVersion = BinaryRecordBase.ReadInt32(data, ref offset);
			this.guid = BinaryRecordBase.ReadBytes(data, 20, ref offset);
		}

		internal override int Serialize(byte[] data, int offset)
		{
			// Fixed values are written rather than the current fields, and guid is replaced by the
			// fixed table below.
			BinaryRecordBase.WriteInt32(data, ref offset, -131071);
			BinaryRecordBase.WriteInt32(data, ref offset, 2563);
			this.guid = new byte[]
			{
				255,
				255,
				255,
				255,
				101,
				202,
				1,
				184,
				252,
				161,
				208,
				17,
				133,
				173,
				68,
				69,
				83,
				84,
				0,
				0
			};
			BinaryRecordBase.WriteBytes(data, ref offset, this.guid);
			return offset;
		}

		internal void Write(RecordWriter2 writer)
		{
			// BitConverter uses the machine's byte order, whereas reads go through
			// BinaryRecordBase.
			byte[] bytes = BitConverter.GetBytes(this.majorVersion);
			writer.Write(bytes, 0, 4);
			bytes = BitConverter.GetBytes(this.minorVersion);
			writer.Write(bytes, 0, 4);
			// A missing guid is written as 20 zero bytes, so the header stays 28 bytes long.
			if (this.guid == null)
			{
				byte[] buffer = new byte[20];
				writer.Write(buffer, 0, 20);
				return;
			}
			writer.Write(this.guid, 0, 20);
		}

		internal int majorVersion;

		internal int minorVersion;

		internal byte[] guid;
	}
}
