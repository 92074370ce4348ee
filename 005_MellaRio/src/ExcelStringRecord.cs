/*
 * Reads and writes a binary record made of a fixed 28-byte header followed by length-prefixed
 * strings: an ASCII group and, when a marker word equals a constant, a UTF-16 group. The buffer
 * constructor copies the buffer's contents into an array and hands it to Parse, which moves one
 * offset forward through the header, strings and markers in a fixed order. Serialize writes the
 * header, three ASCII strings with 4-byte length prefixes, then 16 zero bytes. The parameterless
 * constructor builds a default header and user-type text for writing.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExcelStringRecord : BinaryRecord
{
	#region Fields
	/// <summary>
	/// Parse compares the word after the ASCII group with this value; any other value ends parsing
	/// and leaves the Unicode fields at their defaults.
	/// </summary>
	const uint UnicodeMarkerValue = 1907505652u;
	/// <summary>
	/// Stays zero until Parse stores the input length; RecordSize reports 93 while it is zero.
	/// </summary>
	int m_recordSize;
	CompObjHeader m_header;
	string m_ansiUserType;
	string m_ansiClipboardFormat;
	string m_reserved1;
	uint m_unicodeMarker;
	string m_unicodeUserType;
	string m_unicodeClipboardFormat;
	string m_reserved2;
	#endregion

	#region Properties
	internal override int RecordSize
	{
		get
		{
			if (m_recordSize == 0)
				m_recordSize = 93;
			return m_recordSize;
		}
	}

	/// <summary>
	/// Returns the ASCII user-type text, which stays empty unless Parse read a positive length or a
	/// marker-selected value, or the parameterless constructor set it.
	/// </summary>
	internal string GetPrimaryText()
	{
		return m_ansiUserType;
	}

	/// <summary>
	/// Returns the third ASCII string, which Parse fills only when its length prefix is 1 to 40.
	/// </summary>
	internal string GetSecondaryText()
	{
		return m_reserved1;
	}
	#endregion

	#region Constructor
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="buffer"></param>
	internal ExcelStringRecord(ContentBuffer buffer)
	{
		m_ansiUserType = string.Empty;
		m_ansiClipboardFormat = string.Empty;
		m_reserved1 = string.Empty;
		m_unicodeMarker = UnicodeMarkerValue;
		m_unicodeUserType = string.Empty;
		m_unicodeClipboardFormat = string.Empty;
		m_reserved2 = string.Empty;
		// The whole buffer is read into a new array, so Parse always starts at index zero of the
		// record.
		byte[] data = new byte[buffer.Length];
		buffer.Read(data, 0, data.Length);
		Parse(data, 0);
	}

	internal ExcelStringRecord()
	{
		m_ansiUserType = string.Empty;
		m_ansiClipboardFormat = string.Empty;
		m_reserved1 = string.Empty;
		m_unicodeMarker = UnicodeMarkerValue;
		m_unicodeUserType = string.Empty;
		m_unicodeClipboardFormat = string.Empty;
		m_reserved2 = string.Empty;

		int recordsize = 8;
		// The new header keeps its constructor defaults, including zeroed class data, and
		// Serialize later writes them out.
		m_header = new CompObjHeader();
		m_ansiUserType = RecordTableEnumerator.DecodeString("Spire for xls", recordsize);
	}
	#endregion

	#region Methods
	/// <summary>
	/// Parse the Data
	/// </summary>
	/// <param name="data"></param>
	/// <param name="Offset"></param>
	internal override void Parse(byte[] data, int Offset)
	{
		int messageKey = 8;
		// The size is the full array length, even when Offset is nonzero or trailing bytes are
		// never consumed.
		m_recordSize = data.Length;
		int length = 0;
		ASCIIEncoding TheEncoding = new ASCIIEncoding();
		UnicodeEncoding le = new UnicodeEncoding();
		m_header = new CompObjHeader();
		m_header.Parse(data, Offset);
		// The header always takes 28 bytes, so the first length prefix is read at Offset plus 28.
		Offset += m_header.RecordSize;

		length = ReadInt32(data, ref Offset);
		// A length larger than the remaining bytes throws. For example, with a 100-byte array the
		// offset is 32 after this prefix, so 68 is accepted and 70 throws. A length of zero or
		// less skips the string.
		if (length > data.Length - Offset)
			throw new InvalidDataException(RecordTableEnumerator.DecodeString("", messageKey));
		if (length > 0)
			m_ansiUserType = TheEncoding.GetString(ReadBytes(data, length, ref Offset));

		// A zero marker reads nothing more. Either of the two highest uint values reads a 4-byte
		// value. Values from 1 to 400 read nothing more, and values above 400 throw.
		uint marker = ReadUInt32(data, ref Offset);
		if (marker > 0)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
				m_ansiUserType = TheEncoding.GetString(ReadBytes(data, 4, ref Offset));
			else if (marker > 400u)
				throw new InvalidDataException(RecordTableEnumerator.DecodeString("", messageKey));
		}

		length = ReadInt32(data, ref Offset);
		// A length outside 1 to 40 consumes no string bytes, so the next read starts right after
		// the prefix.
		if (length > 0 && length <= 40)
			m_reserved1 = TheEncoding.GetString(ReadBytes(data, length, ref Offset));

		m_unicodeMarker = ReadUInt32(data, ref Offset);
		if (m_unicodeMarker != UnicodeMarkerValue)
			return;

		length = ReadInt32(data, ref Offset);
		if (length > data.Length - Offset)
			throw new InvalidDataException(RecordTableEnumerator.DecodeString("", messageKey));
		// The length counts bytes and the decoding is UTF-16 little-endian, so a length of 10
		// yields five characters.
		if (length > 0)
			m_unicodeUserType = le.GetString(ReadBytes(data, length, ref Offset));

		marker = ReadUInt32(data, ref Offset);
		if (marker > 0)
		{
			if (marker == uint.MaxValue || marker == 4294967294u)
				m_unicodeClipboardFormat = le.GetString(ReadBytes(data, 4, ref Offset));
			else if (marker > 400u)
				throw new InvalidDataException(RecordTableEnumerator.DecodeString("", messageKey));
		}

		length = ReadInt32(data, ref Offset);
		if (length > 0 && length <= 40)
			m_reserved2 = le.GetString(ReadBytes(data, length, ref Offset));
	}

	/// <summary>
	/// Write the record to the stream
	/// </summary>
	/// <param name="stream"></param>
	internal void Serialize(WriteStream stream)
	{
		int reservedLength = 4;
		// Output holds only the header and the ASCII group; none of the Unicode fields read by
		// Parse are written.
		m_header.Serialize(stream);
		WriteString(stream, m_ansiUserType);
		WriteString(stream, m_ansiClipboardFormat);
		WriteString(stream, m_reserved1);
		WriteZeros(stream, reservedLength);
		WriteZeros(stream, reservedLength);
		WriteZeros(stream, reservedLength);
		WriteZeros(stream, reservedLength);
	}

	private void WriteZeros(WriteStream stream, int count)
	{
		byte[] buffer = new byte[count];
		stream.Write(buffer, 0, count);
	}

	private void WriteString(WriteStream stream, string value)
	{
		byte[] lengthBytes = new byte[4];
		ASCIIEncoding asciiEncoding = new ASCIIEncoding();
		int offset = 0;
		byte[] bytes = asciiEncoding.GetBytes(value);
		// An empty string produces only its four-byte zero prefix.
		WriteInt32(lengthBytes, ref offset, bytes.Length);
		stream.Write(lengthBytes, 0, lengthBytes.Length);
		if (bytes.Length > 0)
			stream.Write(bytes, 0, bytes.Length);
	}
	#endregion

	/// <summary>
	/// Holds two 32-bit integers and 20 bytes of class data, 28 bytes in all.
	/// </summary>
	private class CompObjHeader : BinaryRecord
	{
		#region Fields
		int m_reserved;
		int m_version;
		byte[] m_classData;
		#endregion

		#region Properties
		internal override int RecordSize
		{
			get { return 28; }
		}
		#endregion

		#region Constructor
		internal CompObjHeader()
		{
			m_reserved = -131071;
			m_version = 2563;
			m_classData = new byte[20];
		}
		#endregion

		#region Methods
		internal override void Parse(byte[] data, int Offset)
		{
			m_reserved = ReadInt32(data, ref Offset);
			m_version = ReadInt32(data, ref Offset);
			// The offset is not returned, so callers advance by RecordSize themselves.
			m_classData = ReadBytes(data, 20, ref Offset);
		}

		internal override int WriteHeader(byte[] data, int Offset)
		{
			// Writes constant values rather than the parsed fields, and it replaces m_classData
			// with a fixed table before copying it.
			WriteInt32(data, ref Offset, -131071);
			WriteInt32(data, ref Offset, 2563);
			m_classData = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
			WriteBytes(data, ref Offset, m_classData);
			return Offset;
		}

		internal void Serialize(WriteStream stream)
		{
			// Writes the current fields, so a parsed header is written back as read; null class
			// data becomes 20 zero bytes.
			byte[] buffer = BitConverter.GetBytes(m_reserved);
			stream.Write(buffer, 0, 4);
			buffer = BitConverter.GetBytes(m_version);
			stream.Write(buffer, 0, 4);
			if (m_classData == null)
			{
				stream.Write(new byte[20], 0, 20);
				return;
			}
			stream.Write(m_classData, 0, 20);
		}
		#endregion
	}
}
