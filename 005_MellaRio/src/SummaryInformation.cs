/*
 * Reads and writes a summary-information property set. ParseStream reads a PropertySetHeader,
 * skips its fixed 28 bytes, then moves one running offset through title, subject and author in
 * ASCII, a signature, and the same three fields in UTF-16. The UTF-16 fields are read only when
 * the signature equals the constant that both constructors set. EnsureRemaining checks each
 * variable-length read against the end of the record and throws InvalidDataException instead of
 * reading past it. Serialize writes the header, then each ASCII string as a four-byte length
 * followed by its bytes, then blocks of zeros.
 */
using System;

internal partial class SummaryInformation : FieldCodec {
	#region - properties -

	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetSize() {
		// A zero DataLength means no record has been parsed, so the default of 93 is stored and
		// returned. After ParseStream it holds the record's full length.
		if (DataLength == 0) {
			DataLength = 93;
		}
		return DataLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetTitle() {
		return Title;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetAuthor() {
		return Author;
	}

	#endregion

	#region - constructor -

	internal SummaryInformation(SourceStream kvi) {
		Title					= string.Empty;
		Subject					= string.Empty;
		Author					= string.Empty;
		Signature				= 1907505652u;
		UnicodeTitle			= string.Empty;
		UnicodeSubject			= string.Empty;
		UnicodeAuthor			= string.Empty;

		// Copies the whole stream into one array sized from its length, then reads from offset 0.
		var rec = new byte[kvi.Length];
		kvi.Read(rec, 0, rec.Length);

		ReadHeader(rec, 0);
	}

	internal SummaryInformation() {
		Title = string.Empty;
		Subject = string.Empty;
		Author = string.Empty;
		Signature = 1907505652u;
		UnicodeTitle = string.Empty;
		UnicodeSubject = string.Empty;
		UnicodeAuthor = string.Empty;

		// Title starts as eight NUL characters, not empty. The new header supplies its defaults
		// for Serialize.
		int iNameLength		= 8;
		Header				= new PropertySetHeader();
		Title				= new string((char)0, iNameLength);
	}

	#endregion

	internal override void ParseStream(byte[] rec, int iOffset) {
		// Set before parsing so that GetSize reports the real record size instead of the default.
		DataLength		= rec.Length;

		int iNameLength = 0;
		uint iLength	= 0;

		System.Text.ASCIIEncoding		oEncASCII	= new System.Text.ASCIIEncoding();
		System.Text.UnicodeEncoding		oEncUni		= new System.Text.UnicodeEncoding();

		Header			= new PropertySetHeader();
		Header.ReadHeader(rec, iOffset);
		iOffset			+= Header.GetSize();

		// title
		iNameLength		= GetUInt16(rec, ref iOffset);

		// A zero length leaves Title as it was. Any other length is checked against the bytes left
		// before they are consumed.
		if (iNameLength > 0) {
			EnsureRemaining(rec, iOffset, iNameLength);
			byte[] arrNameRaw	= GetBytes(rec, iNameLength, ref iOffset);
			Title				= oEncASCII.GetString(arrNameRaw);
		}

		// subject
		iLength = GetUInt32(rec, ref iOffset);

		if (iNameLength > 0) {
			// A length of all ones, or one less than that, is followed by a fixed four-byte value.
			// Lengths above 400 throw, and lengths up to 400 consume nothing.
			if (iLength == uint.MaxValue || iLength == 4294967294u) {
				EnsureRemaining(rec, iOffset, 4);
				Subject = oEncASCII.GetString(GetBytes(rec, 4, ref iOffset));
			}
			else if (iLength > 400u) {
				throw new System.IO.InvalidDataException("Tried to read record with length > remaining record size");
			}
		}

		// author
		iNameLength = GetUInt16(rec, ref iOffset);

		// Only lengths from 1 to 40 are read. Any other length leaves Author unchanged and does
		// not move the offset.
		if (iNameLength > 0 && iNameLength <= 40) {
			EnsureRemaining(rec, iOffset, iNameLength);
			byte[] rawAuthor	= GetBytes(rec, iNameLength, ref iOffset);
			Author				= oEncASCII.GetString(rawAuthor);
		}

		Signature = GetUInt32(rec, ref iOffset);

		// Any other signature ends parsing, so the three UTF-16 fields keep their constructor
		// values.
		if (Signature != 1907505652u)
			return;

		// unicode title
		iNameLength = GetUInt16(rec, ref iOffset);

		if (iNameLength > 0) {
			EnsureRemaining(rec, iOffset, iNameLength);
			byte[] rawTitle	= GetBytes(rec, iNameLength, ref iOffset);
			// UnicodeEncoding decodes little-endian UTF-16, so the length counts bytes: 6 bytes
			// give three characters.
			UnicodeTitle	= oEncUni.GetString(rawTitle);
		}

		// unicode subject
		iLength = GetUInt32(rec, ref iOffset);

		if (iLength > 0u) {
			if (iLength == uint.MaxValue || iLength == 4294967294u) {
				EnsureRemaining(rec, iOffset, 4);
				UnicodeSubject = oEncUni.GetString(GetBytes(rec, 4, ref iOffset));
			}
			else if (iLength > 400u) {
				throw new System.IO.InvalidDataException("Tried to read record with length > remaining record size");
			}
		}

		// unicode author
		iNameLength = GetUInt16(rec, ref iOffset);

		// Uses the same 1-to-40 byte bound as the ASCII author, which here allows at most 20
		// characters.
		if (iNameLength > 0 && iNameLength <= 40) {
			EnsureRemaining(rec, iOffset, iNameLength);
			byte[] rawRoot	= GetBytes(rec, iNameLength, ref iOffset);
			UnicodeAuthor	= oEncUni.GetString(rawRoot);
		}
	}

	private static void EnsureRemaining(byte[] rec, int iOffset, int iLength) {
		// The offset is checked first so that rec.Length - iOffset cannot be negative. For
		// example, with a 30-byte record at offset 28, a length of 3 throws and a length of 2
		// passes.
		if (iLength < 0 || iOffset < 0 || iOffset > rec.Length || iLength > rec.Length - iOffset) {
			throw new System.IO.InvalidDataException("Tried to read record with length > remaining record size");
		}
	}

	#region - serialization -

	internal void Serialize(OutputStream writer) {
		int iNameLength = 4;

		Header.Serialize(writer);
		Serialize(writer, Title);
		Serialize(writer, Subject);
		Serialize(writer, Author);
		// Each of these four calls goes to the int overload and writes 4 zero bytes, 16 zero bytes
		// in all.
		Serialize(writer, iNameLength);
		Serialize(writer, iNameLength);
		Serialize(writer, iNameLength);
		Serialize(writer, iNameLength);
	}

	private void Serialize(OutputStream writer, int data) {
		// The buffer size comes from data, so data must not be negative.
		var newData = new byte[data];
		writer.Write(newData, 0, data);
	}

	private void Serialize(OutputStream writer, string data) {
		int fileLength			= 0;
		Byte[] fileLengthBytes	= new Byte[4];

		System.Text.ASCIIEncoding ascii1 = new System.Text.ASCIIEncoding();

		byte[] asciiBytes = ascii1.GetBytes(data);
		// SetData fills the four-byte prefix with the byte count. An empty string writes only this
		// prefix.
		SetData(fileLengthBytes, ref fileLength, asciiBytes.Length);

		writer.Write(fileLengthBytes, 0, fileLengthBytes.Length);

		if (asciiBytes.Length > 0)
			writer.Write(asciiBytes, 0, asciiBytes.Length);
	}

	#endregion

	private partial class PropertySetHeader : FieldCodec {
		#region - properties -

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetSize() {
			// Equals the 28 bytes Serialize writes: two four-byte fields and a 20-byte class id.
			return 28;
		}

		#endregion

		#region - constructor -

		internal PropertySetHeader() {
			ByteOrder     = -131071;
			FormatVersion = 2563;
			// A zeroed 20-byte class id keeps the fixed-length write in Serialize within the
			// array's bounds.
			ClassId       = new byte[20];
		}

		#endregion

		internal override void ReadHeader(byte[] rec, int iOffset) {
			ByteOrder		= GetUInt16(rec, ref iOffset);
			FormatVersion	= GetUInt16(rec, ref iOffset);
			EnsureRemaining(rec, iOffset, 20);
			ClassId			= GetBytes(rec, 20, ref iOffset);
		}

		/// <summary>
		/// Writes the two header constants and a fixed class id into rec at iOffset, replaces the
		/// stored ClassId, and returns the offset after them.
		/// </summary>
		internal override int getData(byte[] rec, int iOffset) {
			SetData(rec, ref iOffset, -131071);
			SetData(rec, ref iOffset, 2563);
			ClassId = new byte[] {
										255, 255, 255, 255,
										101, 202, 1, 184,
										252, 161, 208, 17,
										133, 173, 68, 69,
										83, 84, 0, 0
									};
			SetData(rec, ref iOffset, ClassId);

			return iOffset;
		}

		internal void Serialize(OutputStream writer) {
			// Only the first four bytes of each converted value are written.
			byte[] data = BitConverter.GetBytes(ByteOrder);
			writer.Write(data, 0, 4);

			data = BitConverter.GetBytes(FormatVersion);
			writer.Write(data, 0, 4);

			// A null class id is written as 20 zero bytes, so the header stays 28 bytes long.
			if (ClassId == null) {
				writer.Write(new byte[20], 0, 20);
				return;
			}

			writer.Write(ClassId, 0, 20);
		}
	}
}
