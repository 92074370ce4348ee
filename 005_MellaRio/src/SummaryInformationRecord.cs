/*
 * Reads and writes a summary block made of a 28-byte format identifier followed by length-prefixed
 * strings. Parse walks one byte array with a running offset. It fills the ASCII title and
 * keywords, and then, only if a fixed signature matches, a UTF-16 name, value and extra string.
 * Bad lengths or headers raise InvalidDataException. Write sends the identifier, three ASCII
 * strings and sixteen zero bytes to an OutputStream, so the UTF-16 fields that Parse reads are not
 * written back. The parameterless constructor builds a default identifier and title for writing.
 */
using System;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

#region SummaryInformationRecord
internal class SummaryInformationRecord : SerializableRecord
{
	#region FormatIdentifier
	private class FormatIdentifier : SerializableRecord
	{
		#region Fields
		internal int byteOrder;
		internal int formatVersion;
		internal byte[] classId;
		#endregion

		#region Constructors
		internal FormatIdentifier()
		{
			byteOrder = -131071;
			formatVersion = 2563;
			classId = new byte[20];
		}
		#endregion

		#region Methods
		internal override void ReadFields(byte[] data, int offset)
		{
			byteOrder = SerializableRecord.jjr(data, ref offset);
			formatVersion = SerializableRecord.jjr(data, ref offset);
			// The two ints and the 20-byte id add up to the 28 bytes reported as this record's
			// size.
			classId = SerializableRecord.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
		}

		internal override int __n5feceb66ffc86f38d952786c(Byte[] data, int offset)
		{
			// Writes the fixed constants rather than the current fields, and replaces classId with
			// a fixed 20-byte table before writing it.
			SerializableRecord.__n5feceb66ffc86f38d952786c(data, ref offset, -131071);
			SerializableRecord.__n5feceb66ffc86f38d952786c(data, ref offset, 2563);

			classId = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };

			SerializableRecord.__n5feceb66ffc86f38d952786c(data, ref offset, classId);

			return offset;
		}

		internal void Write(OutputStream stream)
		{
			// BitConverter uses the machine's byte order, so these bytes match the serializer's
			// output only on a matching platform.
			byte[] buffer = BitConverter.GetBytes(byteOrder);
			stream.Write(buffer, 0, 4);

			buffer = BitConverter.GetBytes(formatVersion);
			stream.Write(buffer, 0, 4);

			// A null id still takes up 20 zero bytes, which keeps the block at 28 bytes.
			if (classId == null)
			{
				stream.Write(new byte[20], 0, 20);
			}
			else
			{
				stream.Write(classId, 0, 20);
			}
		}
		#endregion

		#region Properties
		internal override int __n5feceb66ffc86f38d952786c()
		{
			return 28;
		}
		#endregion
	}
	#endregion

	#region Fields

	private string title = string.Empty;

	private string subject = string.Empty;

	private string keywords = string.Empty;

	/// <summary>
	/// Starts at the value Parse requires before it reads the UTF-16 section.
	/// </summary>
	private uint signature = 1907505652u;

	private string unicodeName = string.Empty;

	private string unicodeValue = string.Empty;

	private string unicodeExtra = string.Empty;

	private SummaryInformationRecord.FormatIdentifier formatIdentifier;
	#endregion

	#region Properties

	internal override Int32 __n5feceb66ffc86f38d952786c()
	{
		// With nothing parsed yet, the size falls back to 93; after Parse it equals the length of
		// the parsed array.
		if (jjx == 0)
		{
			jjx = 93;
		}

		return jjx;
	}

	internal String GetTitle()
	{
		return title;
	}

	internal string GetKeywords()
	{
		return keywords;
	}
	#endregion

	#region Constructors
	internal SummaryInformationRecord(InputStream stream)
	{
		// Loads the whole stream into memory so that parsing can work on a single array from
		// offset zero.
		byte[] data = new byte[stream.Length];
		stream.Read(data, 0, data.Length);

		ReadFields(data, 0);
	}

	internal SummaryInformationRecord()
	{
		int charCount = 17;

		formatIdentifier = new SummaryInformationRecord.FormatIdentifier();
		title = RecordTableEnumerator.b("쌯㈱瀳㜵愷䌹Ĭ턮듰닲쉯왱鶳⾵户삹밻킽俿찁텃쭅Ĳ앶", charCount);
	}
	#endregion

	#region Methods
	internal override void Parse(byte[] data, Int32 offset)
	{
		jjx = data.Length;
		Int32 strLen = 0;

		ASCIIEncoding ascii = new ASCIIEncoding();
		UnicodeEncoding uni = new UnicodeEncoding();

		formatIdentifier = new SummaryInformationRecord.FormatIdentifier();
		formatIdentifier.ReadFields(data, offset);
		// ReadFields takes offset by value, so the caller moves past the identifier itself, for
		// example from 0 to 28.
		offset += formatIdentifier.__n5feceb66ffc86f38d952786c();

		strLen = jjr(data, ref offset);
		if (strLen > 0)
		{
			// Guards the read against the bytes left; if 68 bytes remain and strLen is 80, parsing
			// stops with an exception.
			if (strLen > data.Length - offset)
			{
				throw new InvalidDataException();
			}

			byte[] asciiTitle = __n5feceb66ffc86f38d952786c(data, strLen, ref offset);
			title = ascii.GetString(asciiTitle);
		}

		uint header = __n5feceb66ffc86f38d952786c(data, ref offset);
		if (strLen > 0)
		{
			// Either marker pulls in four more bytes that replace the title. Values from 1 to 400
			// are accepted without reading more, and larger values are rejected.
			if (header == uint.MaxValue || header == 0xFFFFFFFEu)
			{
				byte[] bt = __n5feceb66ffc86f38d952786c(data, 4, ref offset);
				title = ascii.GetString(bt);
			}
			else if (header > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("瑤ଶ쉸", 11));
			}
		}

		strLen = jjr(data, ref offset);
		// Keywords outside 1 to 40 bytes are skipped without advancing the offset, so the next
		// read starts right after the length.
		if (strLen > 0 && strLen <= 40)
		{
			byte[] asciiStr = __n5feceb66ffc86f38d952786c(data, strLen, ref offset);
			keywords = ascii.GetString(asciiStr);
		}

		signature = __n5feceb66ffc86f38d952786c(data, ref offset);
		// On a mismatch the method returns early, the UTF-16 fields keep their empty defaults, and
		// signature keeps the value that was read.
		if (signature != 1907505652u)
		{
			return;
		}

		strLen = jjr(data, ref offset);
		if (strLen > 0)
		{
			if (strLen > data.Length - offset)
			{
				throw new InvalidDataException();
			}

			byte[] uniStr = __n5feceb66ffc86f38d952786c(data, strLen, ref offset);
			unicodeName = uni.GetString(uniStr);
		}

		header = __n5feceb66ffc86f38d952786c(data, ref offset);
		// Unlike the ASCII section, this check runs on the header itself, whatever the name length
		// was.
		if (header != 0u)
		{
			if (header == uint.MaxValue || header == 0xFFFFFFFEu)
			{
				byte[] bt = __n5feceb66ffc86f38d952786c(data, 4, ref offset);
				unicodeValue = uni.GetString(bt);
			}
			else if (header > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("瑤ଶ쉸", 11));
			}
		}

		strLen = jjr(data, ref offset);
		if (strLen > 0 && strLen <= 40)
		{
			byte[] uniStr = __n5feceb66ffc86f38d952786c(data, strLen, ref offset);
			unicodeExtra = uni.GetString(uniStr);
		}
	}

	internal override Int32 __n5feceb66ffc86f38d952786c(byte[] data, int offset)
	{
		throw new NotImplementedException(RecordTableEnumerator.b("", 11));
	}

	internal void Write(OutputStream stream)
	{
		// After the strings come four 4-byte zero blocks, 16 bytes in total.
		int stringlength = 4;

		formatIdentifier.Write(stream);
		WriteString(stream, title);
		WriteString(stream, subject);
		WriteString(stream, keywords);
		WritePadding(stream, stringlength);
		WritePadding(stream, stringlength);
		WritePadding(stream, stringlength);
		WritePadding(stream, stringlength);
	}

	private void WritePadding(OutputStream stream, int length)
	{
		byte[] bt = new byte[length];
		stream.Write(bt, 0, length);
	}

	private void WriteString(OutputStream stream, string value)
	{
		byte[] bt = new byte[4];
		ASCIIEncoding ascii = new ASCIIEncoding();
		int index = 0;

		byte[] strBuff = ascii.GetBytes(value);
		// Puts the byte count in the 4-byte prefix. For example, "Ab" becomes a prefix holding 2
		// followed by 2 bytes, 6 bytes in all.
		__n5feceb66ffc86f38d952786c(bt, ref index, strBuff.Length);

		stream.Write(bt, 0, bt.Length);

		// An empty string writes only its zero-length prefix.
		if (strBuff.Length > 0)
		{
			stream.Write(strBuff, 0, strBuff.Length);
		}
	}
	#endregion
}
#endregion
