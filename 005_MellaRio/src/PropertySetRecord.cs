/*
 * Reads a binary property record of a fixed 28-byte header followed by length-prefixed strings,
 * and writes a simplified form of it back. The stream constructor copies the whole stream into an
 * array and parses it from offset 0. Parse walks one index forward through Int32 lengths, UInt32
 * markers and string bytes, stopping early unless the revision field matches a set value.
 * PrepareData writes the nested header, then three strings, then zero padding.
 */
using System;
using System.Text;
using System.IO;

internal class PropertySetRecord : BinaryRecord
{
	#region Fields

	/// <summary>
	/// Number of bytes handed to Parse; zero until Parse runs, and Length then reports 93.
	/// </summary>
	private int iLength;
	private PropertySetHeader m_prefixData;
	private string m_strFrtHeaderType;
	private string m_strFrtOldHeaderSkip;
	private string m_strFrtUserName;
	private uint m_lRevisionNumber;
	private string m_strOldUserName;
	private string m_strNewUserName;
	private string m_strFrtChangingRevision;

	#endregion

	#region Fuction
	internal PropertySetRecord(DataStream iStream)
	{

        m_strFrtHeaderType = string.Empty;
        m_strFrtOldHeaderSkip = string.Empty;
        m_strFrtUserName = string.Empty;
        // This is the same value Parse requires before it reads the trailing UTF-16 fields.
        m_lRevisionNumber = 0x71B239F4;
        m_strOldUserName = string.Empty;
        m_strNewUserName = string.Empty;
        m_strFrtChangingRevision = string.Empty;

		// The stream is read in one call from offset 0, so the stream must hold exactly one
		// record.
		byte[] bBytes = new byte[iStream.Length];
		iStream.Read(bBytes, 0, bBytes.Length);
		Parse(bBytes, 0);
	}

	internal PropertySetRecord()
	{
        m_strFrtHeaderType = string.Empty;
        m_strFrtOldHeaderSkip = string.Empty;
        m_strFrtUserName = string.Empty;
        m_lRevisionNumber = 0x71B239F4;
        m_strOldUserName = string.Empty;
        m_strNewUserName = string.Empty;
        m_strFrtChangingRevision = string.Empty;

		// The default header holds a preset byte order, a preset version and 20 zero reserved
		// bytes.
		m_prefixData = new PropertySetHeader();
		m_strFrtHeaderType = "";
	}

	#endregion

	#region Properties

	internal override int Length
	{
		get
		{
			if (iLength == 0)
				iLength = 93;
			return iLength;
		}
	}

	internal string GetTitle()
	{
		return m_strFrtHeaderType;
	}

	internal string GetAuthor()
	{
		return m_strFrtUserName;
	}

	#endregion

	#region Methods
	/// <summary>
	/// Any field not present in the data keeps its empty-string default.
	/// </summary>
	internal override void Parse(byte[] bytes, int index)
	{
		iLength = bytes.Length;
		int iDataLength = 0;
		ASCIIEncoding attAS = new ASCIIEncoding();
		UnicodeEncoding unicode = new UnicodeEncoding();
		m_prefixData = new PropertySetHeader();

		m_prefixData.ReadFields(bytes, index);
		// The header consumes 28 bytes.
		index += m_prefixData.Length;

		iDataLength = BinaryRecord.ReadInt32(bytes, ref index);
		if (iDataLength > 0)
		{
			// For example, with a 100-byte array, index 32 and a declared length of 80, 80 exceeds
			// the 68 bytes left and it throws.
			CheckDataLength(bytes, index, iDataLength);
			byte[] typeData = BinaryRecord.ReadBytes(bytes, iDataLength, ref index);
			m_strFrtHeaderType = attAS.GetString(typeData);
		}

		uint uMarker = BinaryRecord.ReadUInt32(bytes, ref index);
		if (iDataLength > 0)
		{
			// The two marker values pull in 4 more bytes that replace the type string. Other
			// values from 1 to 400 consume nothing further, and larger values throw.
			if (uMarker == uint.MaxValue || uMarker == 0xFFFFFFFE)
			{
				byte[] formatData = BinaryRecord.ReadBytes(bytes, 4, ref index);
				m_strFrtHeaderType = attAS.GetString(formatData);
			}
			else if (uMarker > 400)
			{
				throw new InvalidDataException("Unknown FRTREFHEADER type: ");
			}
		}

		iDataLength = BinaryRecord.ReadInt32(bytes, ref index);
		// Lengths outside 1 to 40 read no bytes, so the index stays just after the length field.
		if (iDataLength > 0 && iDataLength <= 40)
		{
			byte[] userData = BinaryRecord.ReadBytes(bytes, iDataLength, ref index);
			m_strFrtUserName = attAS.GetString(userData);
		}

		m_lRevisionNumber = BinaryRecord.ReadUInt32(bytes, ref index);
		// Any other value ends parsing here and leaves the last four strings empty.
		if (m_lRevisionNumber != 0x71B239F4)
			return;

		iDataLength = BinaryRecord.ReadInt32(bytes, ref index);
		if (iDataLength > 0)
		{
			CheckDataLength(bytes, index, iDataLength);
			byte[] oldUserData = BinaryRecord.ReadBytes(bytes, iDataLength, ref index);
			// From here on, strings decode as UTF-16 little-endian, two bytes per character.
			m_strOldUserName = unicode.GetString(oldUserData);
		}

		uMarker = BinaryRecord.ReadUInt32(bytes, ref index);
		// A zero marker adds no bytes.
		if (uMarker != 0)
		{
			if (uMarker == uint.MaxValue || uMarker == 0xFFFFFFFE)
			{
				byte[] newUserData = BinaryRecord.ReadBytes(bytes, 4, ref index);
				m_strNewUserName = unicode.GetString(newUserData);
			}
			else if (uMarker > 400)
			{
				throw new InvalidDataException("Unknown FRTREFHEADER type: ");
			}
		}

		iDataLength = BinaryRecord.ReadInt32(bytes, ref index);
		if (iDataLength > 0 && iDataLength <= 40)
		{
			byte[] revisionData = BinaryRecord.ReadBytes(bytes, iDataLength, ref index);
			m_strFrtChangingRevision = unicode.GetString(revisionData);
		}
    }

	private static void CheckDataLength(byte[] bytes, int index, int iDataLength)
	{
		// Comparing against the remaining count avoids overflow in index plus length.
		if (iDataLength > bytes.Length - index)
			throw new InvalidDataException("Invalid data length: " + iDataLength);
	}

	internal void PrepareData(DataWriter iStream)
	{
		int iYear = 4;
		// With all strings empty, the output is 28 + 3×4 + 4×4 = 56 bytes.
		m_prefixData.PrepareData(iStream);
        WriteOutLength(iStream, m_strFrtHeaderType);
		WriteOutLength(iStream, m_strFrtOldHeaderSkip);
		WriteOutLength(iStream, m_strFrtUserName);	
		WriteOutLength(iStream, iYear);
		WriteOutLength(iStream, iYear);
		WriteOutLength(iStream, iYear);
		WriteOutLength(iStream, iYear);
	}

	private void WriteOutLength(DataWriter iStream, int iArrayLength)
	{
		// Writes iArrayLength zero bytes.
		byte[] BytesByteData = new byte[iArrayLength];
		iStream.Write(BytesByteData, 0, iArrayLength);
	}

	private void WriteOutLength(DataWriter iStream, string strData)
	{
		byte[] iRecordCodeByte = new byte[4];
		ASCIIEncoding ascii = new ASCIIEncoding();
		int iOffset = 0;
		byte[] ByteData = ascii.GetBytes(strData);
		// For example, "abc" is written as a 4-byte length of 3 and then 3 bytes, while an empty
		// string writes only the length. Non-ASCII characters encode as '?'.
		BinaryRecord.WriteInt32(iRecordCodeByte, ref iOffset, ByteData.Length);
		iStream.Write(iRecordCodeByte, 0, iRecordCodeByte.Length);
		if (ByteData.Length > 0)
			iStream.Write(ByteData, 0, ByteData.Length);
	}

	#endregion

	/// <summary>
	/// The header is two Int32 fields plus 20 reserved bytes, 28 bytes in all.
	/// </summary>
	private class PropertySetHeader : BinaryRecord
	{
		private int m_iByteOrder;
		private int m_iVersion;
		private byte[] m_arrReserved;

		internal PropertySetHeader()
		{
			m_iByteOrder = -131071;
			m_iVersion = 2563;
			m_arrReserved = new byte[20];
		}

		internal override int Length
		{
			get { return 28; }
		}

		internal override void ReadFields(byte[] bytes, int index)
		{
			m_iByteOrder = BinaryRecord.ReadInt32(bytes, ref index);
			m_iVersion = BinaryRecord.ReadInt32(bytes, ref index);
			m_arrReserved = BinaryRecord.ReadBytes(bytes, 20, ref index);
		}

		internal override int Serialize(byte[] bytes, int index)
		{
			// The fixed constants are written regardless of what was read.
			BinaryRecord.WriteInt32(bytes, ref index, -131071);
			BinaryRecord.WriteInt32(bytes, ref index, 2563);
			// The fixed table also replaces the stored reserved bytes, so a later PrepareData
			// writes this table.
			m_arrReserved = new byte[] { 255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0 };
			BinaryRecord.WriteBytes(bytes, ref index, m_arrReserved);
			return index;
		}

		internal void PrepareData(DataWriter iStream)
		{
			// BitConverter emits bytes in the machine's native order.
			byte[] data = BitConverter.GetBytes(m_iByteOrder);
			iStream.Write(data, 0, 4);
			data = BitConverter.GetBytes(m_iVersion);
			iStream.Write(data, 0, 4);
			// Null falls back to zeros, so the header always occupies 28 bytes.
			if (m_arrReserved == null)
			{
				iStream.Write(new byte[20], 0, 20);
				return;
			}
			iStream.Write(m_arrReserved, 0, 20);
		}
	}
}
