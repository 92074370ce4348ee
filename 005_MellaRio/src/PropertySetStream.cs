/*
 * Reads and writes a property-set record: a 28-byte header followed by length-prefixed strings.
 * Deserialize parses the header through PropertySetHeader, then reads title and author as ASCII,
 * and reads company, manager and keywords as UTF-16 only when a 32-bit signature equals
 * 1907505652. Bad lengths or markers throw InvalidDataException. Write emits the header, title,
 * comments and author as ASCII, then sixteen zero bytes.
 */
using System;
using System.Text;
using System.IO;

internal partial class PropertySetStream : RecordBase3
{
	private partial class PropertySetHeader : RecordBase3
	{
		/// <summary>
		/// Fixed header size: 4-byte byte order, 4-byte system identifier and 20-byte class id, 4 +
		/// 4 + 20 = 28.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override int __n5feceb66ffc86f38d952786c()
		{
			return 28;
		}

		internal PropertySetHeader()
		{
			this.byteOrder = (-131071);
			this.systemIdentifier = 2563;
			this.classId = new byte[20];
		}

		/// <summary>
		/// Offset is passed by value, so the caller must step past the header itself, as the outer
		/// Deserialize does with the 28-byte size.
		/// </summary>
		internal override void Deserialize(byte[] data, int offset)
		{
			this.byteOrder = RecordBase3.kwl(data, ref offset);
			this.systemIdentifier = RecordBase3.kwl(data, ref offset);
			this.classId = RecordBase3.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
		}

		/// <summary>
		/// Writes the constant byte order and identifier rather than the fields, replaces classId
		/// with the fixed 20-byte table, and returns the offset left by the last helper.
		/// </summary>
		internal override int __n5feceb66ffc86f38d952786c(byte[] data, int offset)
		{
			RecordBase3.__n5feceb66ffc86f38d952786c(data, ref offset, -131071);
			RecordBase3.__n5feceb66ffc86f38d952786c(data, ref offset, 2563);
			this.classId = new byte[]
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
			RecordBase3.__n5feceb66ffc86f38d952786c(data, ref offset, this.classId);
			return offset;
		}

		/// <summary>
		/// BitConverter emits the integers in the machine's byte order; a null classId becomes 20
		/// zero bytes, keeping the header at 28 bytes.
		/// </summary>
		internal void Write(CompoundFileStream stream)
		{
			byte[] bytes = BitConverter.GetBytes(this.byteOrder);
			stream.Write(bytes, 0, 4);
			bytes = BitConverter.GetBytes(this.systemIdentifier);
			stream.Write(bytes, 0, 4);
			if (this.classId != null)
			{
				stream.Write(this.classId, 0, 20);
			}
			else
			{
				stream.Write(new byte[20], 0, 20);
			}
		}
	}

	/// <summary>
	/// Returns the length of the last deserialized buffer; before any Deserialize, or after an
	/// empty buffer, kwr is 0 and falls back to 93.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int __n5feceb66ffc86f38d952786c()
	{
		if (this.kwr == 0)
		{
			this.kwr = 93;
		}
		return this.kwr;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Title()
	{
		return this.title;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Author()
	{
		return this.author;
	}

	internal PropertySetStream(InputStream input)
	{
		this.title = string.Empty;
		this.comments = string.Empty;
		this.author = string.Empty;
		this.signature = 1907505652u;
		this.company = string.Empty;
		this.manager = string.Empty;
		this.keywords = string.Empty;
		// The whole input is buffered first and then parsed from offset 0.
		byte[] array = new byte[input.Length];
		input.Read(array, 0, array.Length);
		this.Deserialize(array, 0);
	}

	internal PropertySetStream()
	{
		this.title = string.Empty;
		this.comments = string.Empty;
		this.author = string.Empty;
		this.signature = 1907505652u;
		this.company = string.Empty;
		this.manager = string.Empty;
		this.keywords = string.Empty;
		// A fresh header lets Write run without a prior Deserialize.
		this.header = new PropertySetStream.PropertySetHeader();
		this.title = "3.8.1.6040";
	}

	internal override void Deserialize(byte[] data, int offset)
	{
		this.kwr = data.Length;
		int length = 0;
		ASCIIEncoding asciiEncoding = new ASCIIEncoding();
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		this.header = new PropertySetStream.PropertySetHeader();
		this.header.Deserialize(data, offset);
		offset += this.header.__n5feceb66ffc86f38d952786c();
		// Offset goes by ref through each helper, so every read starts where the previous one left
		// it; a zero or negative title length skips the title.
		length = RecordBase3.kwl(data, ref offset);
		if (length > 0)
		{
			PropertySetStream.CheckLength(data, offset, length);
			byte[] bytes = RecordBase3.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			this.title = asciiEncoding.GetString(bytes);
		}
		// The marker counts only when a title was read: either of the two highest values replaces
		// title with the next 4 bytes, values above 400 are rejected, and any other value is
		// ignored.
		uint marker = RecordBase3.__n5feceb66ffc86f38d952786c(data, ref offset);
		if (length > 0)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				byte[] bytes = RecordBase3.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				this.title = asciiEncoding.GetString(bytes);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException("3.8.1.6040");
			}
		}
		length = RecordBase3.kwl(data, ref offset);
		// Author is read only for lengths 1 to 40; other lengths leave it empty and consume no
		// bytes, so the signature is read straight after the length field.
		if (length > 0 && length <= 40)
		{
			PropertySetStream.CheckLength(data, offset, length);
			byte[] bytes3 = RecordBase3.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			this.author = asciiEncoding.GetString(bytes3);
		}
		this.signature = RecordBase3.__n5feceb66ffc86f38d952786c(data, ref offset);
		// On a mismatch parsing stops, leaving company, manager and keywords empty while signature
		// keeps the value read.
		if (this.signature != 1907505652u)
		{
			return;
		}
		length = RecordBase3.kwl(data, ref offset);
		if (length > 0)
		{
			PropertySetStream.CheckLength(data, offset, length);
			byte[] bytes2 = RecordBase3.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			this.company = unicodeEncoding.GetString(bytes2);
		}
		marker = RecordBase3.__n5feceb66ffc86f38d952786c(data, ref offset);
		// Unlike the title marker, this one is checked whenever it is nonzero, and its 4 bytes
		// decode as UTF-16, which gives two characters.
		if (marker != 0u)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
			{
				byte[] bytes = RecordBase3.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				this.manager = unicodeEncoding.GetString(bytes);
			}
			else if (marker > 400u)
			{
				throw new InvalidDataException("3.8.1.6040");
			}
		}
		length = RecordBase3.kwl(data, ref offset);
		if (length > 0 && length <= 40)
		{
			PropertySetStream.CheckLength(data, offset, length);
			byte[] bytes2 = RecordBase3.__n5feceb66ffc86f38d952786c(data, length, ref offset);
			this.keywords = unicodeEncoding.GetString(bytes2);
		}
	}

	internal void Write(CompoundFileStream stream)
	{
		// For title "abc" with empty comments and author the output is 28 + 7 + 4 + 4 + 16 = 59
		// bytes; company, manager and keywords are not written.
		int padding = 4;
		this.header.Write(stream);
		this.WriteString(stream, this.title);
		this.WriteString(stream, this.comments);
		this.WriteString(stream, this.author);
		this.WritePadding(stream, padding);
		this.WritePadding(stream, padding);
		this.WritePadding(stream, padding);
		this.WritePadding(stream, padding);
	}

	private static void CheckLength(byte[] data, int offset, int length)
	{
		// Comparing length with the remaining bytes avoids the int overflow of offset + length;
		// for example 10 bytes, offset 8 and length 3 throws because 3 > 2.
		if (offset < 0 || offset > data.Length || length > data.Length - offset)
		{
			throw new InvalidDataException("3.8.1.6040");
		}
	}

	private void WritePadding(CompoundFileStream stream, int count)
	{
		byte[] array = new byte[count];
		stream.Write(array, 0, count);
	}

	private void WriteString(CompoundFileStream stream, string value)
	{
		byte[] array = new byte[4];
		ASCIIEncoding asciiEncoding = new ASCIIEncoding();
		int position = 0;
		// Non-ASCII characters encode as '?', and the prefix is the encoded byte count; an empty
		// string writes only the 4-byte prefix.
		byte[] bytes = asciiEncoding.GetBytes(value);
		RecordBase3.__n5feceb66ffc86f38d952786c(array, ref position, bytes.Length);
		stream.Write(array, 0, array.Length);
		if (bytes.Length > 0)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
