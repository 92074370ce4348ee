/*
 * Reads a content record from a byte buffer. The header block comes first, then length-prefixed
 * ASCII strings, then a signature; only when the signature matches a fixed value does a second
 * group of UTF-16 strings follow. Both constructors set the text fields to empty before anything
 * else, so any field the data skips stays empty rather than null. WriteTo writes only the header,
 * three ASCII strings and sixteen zero bytes.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.IO;
using System.Text;

internal partial class ContentRecord : spr1077
{
	internal override int DataSize
	{
		get
		{
			// Before any Parse, totalLength is zero and a default size of 93 is reported. After
			// Parse it holds the length of the parsed buffer.
			if (totalLength == 0)
			{
				totalLength = 93;
			}
			return totalLength;
		}
	}

	internal string PrimaryText
	{
		get
		{
			return primaryText;
		}
	}

	internal string SecondaryText
	{
		get
		{
			return secondaryText;
		}
	}

	internal ContentRecord(PackageStream stream)
	{
		primaryText = string.Empty;
		spareText = string.Empty;
		secondaryText = string.Empty;
		signature = 1907505652u;
		unicodeTitle = string.Empty;
		unicodeName = string.Empty;
		unicodeComment = string.Empty;
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		Parse(array, 0);
	}

	internal ContentRecord()
	{
		primaryText = string.Empty;
		spareText = string.Empty;
		secondaryText = string.Empty;
		signature = 1907505652u;
		unicodeTitle = string.Empty;
		unicodeName = string.Empty;
		unicodeComment = string.Empty;
		int num = 6;
		header = new HeaderBlock();
		primaryText = RecordTableEnumerator.b("", num);
	}

	internal override void Parse(byte[] data, int offset)
	{
		int messageId = 9;
		totalLength = data.Length;
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		header = new HeaderBlock();
		header.Parse(data, offset);
		// header.Parse gets offset by value, so the 28 header bytes have to be skipped here before
		// the first length is read.
		offset += header.DataSize;

		int length = spr1077.lek(data, ref offset);
		if (length > 0)
		{
			// A length larger than the bytes that remain is rejected. For example, length 50 with
			// only 30 bytes left after offset throws.
			if (length > data.Length - offset)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", messageId));
			}
			byte[] textBytes = spr1077.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			primaryText = aSCIIEncoding.GetString(textBytes);
		}
		uint marker = spr1077.__n5feceb66ffc86f38d952786c(data, ref offset);
		if (length > 0)
		{
			// Two marker values select a 4-byte replacement text. Any other marker up to 400 is
			// accepted and ignored.
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				byte[] markerBytes = spr1077.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				primaryText = aSCIIEncoding.GetString(markerBytes);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", messageId));
			}
		}

		length = spr1077.lek(data, ref offset);
		// A length outside 1 to 40 reads no text bytes and leaves secondaryText empty.
		if (length > 0 && length <= 40)
		{
			byte[] textBytes = spr1077.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			secondaryText = aSCIIEncoding.GetString(textBytes);
		}

		signature = spr1077.__n5feceb66ffc86f38d952786c(data, ref offset);
		if (signature != 1907505652u)
		{
			// With any other signature, parsing stops here and the UTF-16 fields keep their empty
			// defaults.
			return;
		}

		length = spr1077.lek(data, ref offset);
		if (length > 0)
		{
			if (length > data.Length - offset)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", messageId));
			}
			byte[] textBytes = spr1077.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			// UnicodeEncoding decodes little-endian UTF-16 at two bytes per character, so a length
			// of 8 gives four characters.
			unicodeTitle = unicodeEncoding.GetString(textBytes);
		}
		marker = spr1077.__n5feceb66ffc86f38d952786c(data, ref offset);
		if (marker != 0u)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				byte[] markerBytes = spr1077.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				unicodeName = unicodeEncoding.GetString(markerBytes);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", messageId));
			}
		}

		length = spr1077.lek(data, ref offset);
		if (length > 0 && length <= 40)
		{
			byte[] textBytes = spr1077.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			unicodeComment = unicodeEncoding.GetString(textBytes);
		}
	}

	internal void WriteTo(spr7280 writer)
	{
		int num = 4;
		header.WriteTo(writer);
		WriteAnsiString(writer, primaryText);
		WriteAnsiString(writer, spareText);
		WriteAnsiString(writer, secondaryText);
		// Four 4-byte zero blocks follow the strings, sixteen bytes in all.
		WritePadding(writer, num);
		WritePadding(writer, num);
		WritePadding(writer, num);
		WritePadding(writer, num);
	}

	private void WritePadding(spr7280 writer, int count)
	{
		byte[] buffer = new byte[count];
		writer.Write(buffer, 0, count);
	}

	private void WriteAnsiString(spr7280 writer, string text)
	{
		byte[] array = new byte[4];
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		int num = 0;
		byte[] array2 = aSCIIEncoding.GetBytes(text);
		// The byte count goes into the 4-byte prefix. For "abc" the prefix holds 3 and is followed
		// by three bytes, seven in total.
		spr1077.__n5feceb66ffc86f38d952786c(array, ref num, array2.Length);
		writer.Write(array, 0, array.Length);
		if (array2.Length > 0)
		{
			writer.Write(array2, 0, array2.Length);
		}
	}
}
