/*
 * Decodes and encodes a summary record: a fixed 28-byte header, then length-prefixed ASCII
 * strings, then, only when a marker value matches the default in jgr, UTF-16 strings. Parse walks
 * one shared offset through the buffer, and each field read moves it forward. WriteTo emits the
 * header, three ASCII strings and 16 zero bytes. It never writes the UTF-16 fields.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DocumentSummary : FieldCodec
{
	/// <summary>
	/// Reports a byte size. Parse stores the whole input length here, and before that a zero value
	/// is replaced by 93 on the first call.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int __n5feceb66ffc86f38d952786c()
	{
		if(this.jgm == 0)
		{
			this.jgm = 93;
		}
		return jgm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Title()
	{
		return jgo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Author()
	{
		return jgq;
	}

	/// <summary>
	/// Reads the whole stream into one buffer and decodes it from offset 0. Every string field is
	/// set to empty first, so a field that the data never fills stays empty rather than null.
	/// </summary>
	internal DocumentSummary(SourceStream stream) {
		this.jgo = string.Empty;
		this.jgp = string.Empty;
		this.jgq = string.Empty;
		this.jgr = 1907505652U;
		this.jgs = string.Empty;
		this.jgt = string.Empty;
		this.jgu = string.Empty;
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		this.ReadFrom(array, 0);
	}

	/// <summary>
	/// Builds a summary with a default header, so WriteTo has a header to emit without any parsing.
	/// </summary>
	internal DocumentSummary() {
		this.jgo = string.Empty;
		this.jgp = string.Empty;
		this.jgq = string.Empty;
		this.jgr = 1907505652U;
		this.jgs = string.Empty;
		this.jgt = string.Empty;
		this.jgu = string.Empty;
		int num = 1;
		this.jgn = new PropertySetHeader();
		this.jgo = RecordTableEnumerator.b("", num);
	}

	internal override void Parse(byte[] data, int offset) {
		// The size reported later is the whole buffer length, not the number of bytes consumed.
		this.jgm = data.Length;
		int num = 0;
		byte[] array;
		ASCIIEncoding ascii = new ASCIIEncoding();
		UnicodeEncoding unicode = new UnicodeEncoding();
		this.jgn = new PropertySetHeader();
		this.jgn.ReadFrom(data, offset);
		// The header takes 4 + 4 + 20 bytes, so the first string length sits right after it.
		offset += this.jgn.__n5feceb66ffc86f38d952786c();
		num = FieldCodec.jgg(data, ref offset);
		if(num > 0)
		{
			// Rejects a declared length longer than the bytes that remain. For example, a length
			// of 50 at offset 40 of a 60-byte buffer throws.
			CheckLength(data, offset, num);
			array = FieldCodec.__n5feceb66ffc86f38d952786c(data, num, ref offset);
			this.jgo = ascii.GetString(array);
		}
		uint marker = FieldCodec.__n5feceb66ffc86f38d952786c(data, ref offset);
		if(num > 0)
		{
			// Either of the two top uint values means a 4-byte inline value follows and replaces
			// the ASCII text. Any other value above 400 aborts parsing.
			if(marker == uint.MaxValue || marker == 4294967294U)
			{
				array = FieldCodec.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				this.jgo = ascii.GetString(array);
			}
			else if(marker > 400U)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", 12));
			}
		}
		num = FieldCodec.jgg(data, ref offset);
		// A length outside 1 to 40 is skipped without consuming any bytes.
		if(num > 0 && num <= 40)
		{
			array = FieldCodec.__n5feceb66ffc86f38d952786c(data, num, ref offset);
			this.jgq = ascii.GetString(array);
		}
		this.jgr = FieldCodec.__n5feceb66ffc86f38d952786c(data, ref offset);
		// Any other value ends parsing here, so the three UTF-16 fields stay empty.
		if(this.jgr != 1907505652U)
		{
			return;
		}
		num = FieldCodec.jgg(data, ref offset);
		if(num > 0)
		{
			CheckLength(data, offset, num);
			array = FieldCodec.__n5feceb66ffc86f38d952786c(data, num, ref offset);
			// UnicodeEncoding decodes UTF-16 little-endian at two bytes per character, so a length
			// of 10 yields 5 characters.
			this.jgs = unicode.GetString(array);
		}
		marker = FieldCodec.__n5feceb66ffc86f38d952786c(data, ref offset);
		// Uses the same marker rule as the ASCII string, but applies it whenever the marker is
		// non-zero.
		if(marker > 0U)
		{
			if(marker == uint.MaxValue || marker == 4294967294U)
			{
				array = FieldCodec.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
				this.jgt = unicode.GetString(array);
			}
			else if(marker > 400U)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("", 12));
			}
		}
		num = FieldCodec.jgg(data, ref offset);
		if(num > 0 && num <= 40)
		{
			array = FieldCodec.__n5feceb66ffc86f38d952786c(data, num, ref offset);
			this.jgu = unicode.GetString(array);
		}
	}

	internal override int __n5feceb66ffc86f38d952786c(byte[] buffer, int offset) {
		throw new NotImplementedException(RecordTableEnumerator.b("", 18));
	}

	/// <summary>
	/// Four separate 4-byte zero blocks follow the strings, so the output ends in 16 zero bytes.
	/// </summary>
	internal void WriteTo(TargetStream stream) {
		int a = 4;
		this.jgn.WriteTo(stream);
		this.WriteString(stream, this.jgo);
		this.WriteString(stream, this.jgp);
		this.WriteString(stream, this.jgq);
		this.WritePadding(stream, a);
		this.WritePadding(stream, a);
		this.WritePadding(stream, a);
		this.WritePadding(stream, a);
	}

	private static void CheckLength(byte[] data, int offset, int length) {
		if(length > data.Length - offset)
		{
			throw new InvalidDataException(RecordTableEnumerator.b("", 12));
		}
	}

	private void WritePadding(TargetStream stream, int count) {
		byte[] buffer = new byte[count];
		stream.Write(buffer, 0, count);
	}

	/// <summary>
	/// For "Ab" this writes a 4-byte prefix holding 2, then 0x41 0x62. ASCIIEncoding turns
	/// non-ASCII characters into '?'.
	/// </summary>
	private void WriteString(TargetStream stream, string value) {
		byte[] array = new byte[4];
		ASCIIEncoding encoding = new ASCIIEncoding();
		int num = 0;
		byte[] array2 = encoding.GetBytes(value);
		FieldCodec.__n5feceb66ffc86f38d952786c(array, ref num, array2.Length);
		stream.Write(array, 0, array.Length);
		if(array2.Length > 0)
		{
			stream.Write(array2, 0, array2.Length);
		}
	}

	private partial class PropertySetHeader : FieldCodec
	{
		/// <summary>
		/// Two 4-byte integers plus a 20-byte block.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override int __n5feceb66ffc86f38d952786c()
		{
			return 28;
		}

		internal PropertySetHeader() {
			this.jgz = -131071;
			this.jha = 2563;
			this.jhb = new byte[20];
		}

		/// <summary>
		/// Reads the same 28-byte layout that WriteTo emits.
		/// </summary>
		internal override void ReadFrom(byte[] data, int offset) {
			this.jgz = FieldCodec.jgg(data, ref offset);
			this.jha = FieldCodec.jgg(data, ref offset);
			this.jhb = FieldCodec.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
		}

		/// <summary>
		/// Writes constants rather than the fields read in, and replaces jhb with a fixed block. It
		/// returns the offset just past the 28 bytes.
		/// </summary>
		internal override int __n5feceb66ffc86f38d952786c(byte[] buffer, int offset)
		{
			FieldCodec.__n5feceb66ffc86f38d952786c(buffer, ref offset, -131071);
			FieldCodec.__n5feceb66ffc86f38d952786c(buffer, ref offset, 2563);
			this.jhb = new byte[]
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
			FieldCodec.__n5feceb66ffc86f38d952786c(buffer, ref offset, this.jhb);
			return offset;
		}

		internal void WriteTo(TargetStream stream) {
			// BitConverter uses the machine's byte order.
			byte[] bytes = BitConverter.GetBytes(this.jgz);
			stream.Write(bytes, 0, 4);
			bytes = BitConverter.GetBytes(this.jha);
			stream.Write(bytes, 0, 4);
			// A header with no block still writes 20 zero bytes, so the size stays 28.
			if(this.jhb == null)
			{
				stream.Write(new byte[20], 0, 20);
				return;
			}
			stream.Write(this.jhb, 0, 20);
		}
	}
}
