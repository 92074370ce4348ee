/*
 * Decodes and encodes a binary properties block made of a fixed header, then length-prefixed ASCII
 * fields, then length-prefixed UTF-16 fields that are read only when a signature matches. Read
 * passes one offset through the array and each helper advances it, so the fields must be read in
 * this order. Write emits the header, three ASCII strings and zero padding. Both constructors
 * start every string field empty.
 */
using System.IO;
using System.Text;

internal partial class DocumentProperties : BinaryCodec
{
	/// <summary>
	/// Falls back to 93 until Read stores the input length.
	/// </summary>
	internal override int Size
	{
		get
		{
			if (length == 0)
			{
				length = 93;
			}
			return length;
		}
	}

	internal string Name
	{
		get
		{
			return name;
		}
	}

	internal string Comment
	{
		get
		{
			return comment;
		}
	}

	internal DocumentProperties(InputStream stream)
	{
		name = string.Empty;
		author = string.Empty;
		comment = string.Empty;
		signature = 0x71B239F4u;
		nameWide = string.Empty;
		titleWide = string.Empty;
		commentWide = string.Empty;
		// Buffers stream.Length bytes and parses them from offset zero.
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		Read(array, 0);
	}

	internal DocumentProperties()
	{
		name = string.Empty;
		author = string.Empty;
		comment = string.Empty;
		signature = 0x71B239F4u;
		nameWide = string.Empty;
		titleWide = string.Empty;
		commentWide = string.Empty;
		int key = 0xe;
		header = new HeaderBlock();
		name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("૸\u0aee", key);
	}

	internal override void Read(byte[] data, int offset)
	{
		int key = 17;
		length = data.Length;
		int size = 0;
		ASCIIEncoding asciiEncoding = new ASCIIEncoding();
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		header = new HeaderBlock();
		header.Read(data, offset);
		// The header is a fixed 28 bytes, so the fields start 28 bytes past offset.
		offset += header.Size;

		size = ReadInt32(data, ref offset);
		if (size > 0)
		{
			// Throws before copying when the length overruns the buffer, e.g. size 10 at offset 90
			// of 93 bytes.
			CheckLength(data, offset, size);
			name = asciiEncoding.GetString(ReadBytes(data, size, ref offset));
		}
		uint marker = ReadUInt32(data, ref offset);
		// The marker is always read but is checked only after a non-empty name: either sentinel
		// replaces the name with the next 4 bytes, and any value above 400 aborts.
		if (size > 0)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				name = asciiEncoding.GetString(ReadBytes(data, 4, ref offset));
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("૳\uaeef\u0ab1\uaef3\u0ab5\u0ab7ઈ\uaeea\uaeedଏ\uae1c\uac12ଔ \u0e22ଜ", key));
			}
		}

		size = ReadInt32(data, ref offset);
		// A length outside 1 to 40 leaves the comment empty and consumes no text bytes.
		if (size > 0 && size <= 40)
		{
			comment = asciiEncoding.GetString(ReadBytes(data, size, ref offset));
		}

		// On any other signature the wide fields keep their empty defaults.
		signature = ReadUInt32(data, ref offset);
		if (signature != 0x71B239F4u)
		{
			return;
		}

		size = ReadInt32(data, ref offset);
		if (size > 0)
		{
			CheckLength(data, offset, size);
			nameWide = unicodeEncoding.GetString(ReadBytes(data, size, ref offset));
		}
		marker = ReadUInt32(data, ref offset);
		if (marker > 0u)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				titleWide = unicodeEncoding.GetString(ReadBytes(data, 4, ref offset));
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("걀\uc962겎\uac90겒겔걖\ub258긚긜걟\uc9a4", key));
			}
		}

		size = ReadInt32(data, ref offset);
		if (size > 0 && size <= 40)
		{
			commentWide = unicodeEncoding.GetString(ReadBytes(data, size, ref offset));
		}
	}

	internal void Write(OutputStream stream)
	{
		int padding = 4;
		header.Write(stream);
		WriteString(stream, name);
		WriteString(stream, author);
		WriteString(stream, comment);
		WritePadding(stream, padding);
		WritePadding(stream, padding);
		WritePadding(stream, padding);
		WritePadding(stream, padding);
	}

	private static void CheckLength(byte[] data, int offset, int size)
	{
		// Comparing size with data.Length - offset avoids overflow in offset + size.
		if (offset < 0 || offset > data.Length || size > data.Length - offset)
		{
			throw new InvalidDataException();
		}
	}

	private void WritePadding(OutputStream stream, int count)
	{
		byte[] buffer = new byte[count];
		stream.Write(buffer, 0, count);
	}

	private void WriteString(OutputStream stream, string value)
	{
		// Each string is a 4-byte length followed by its ASCII bytes, so an empty string writes 4
		// bytes.
		byte[] lengthBytes = new byte[4];
		ASCIIEncoding asciiEncoding = new ASCIIEncoding();
		int position = 0;
		byte[] bytes = asciiEncoding.GetBytes(value);
		WriteInt32(lengthBytes, ref position, bytes.Length);
		stream.Write(lengthBytes, 0, lengthBytes.Length);
		if (bytes.Length > 0)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
