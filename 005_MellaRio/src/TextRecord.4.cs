/*
 * Reads and writes a record made of a 28-byte header block followed by length-prefixed strings.
 * Parse walks a byte array with one moving index: header, ASCII title, a marker word, ASCII
 * subtitle, then a signature. Only if that signature equals DEF_SIGNATURE does it go on to read
 * three UTF-16 fields. Save writes the header, three ASCII strings, each with a 4-byte length
 * prefix, and 16 zero bytes. Each read is checked by CheckLength first, so a length that runs past
 * the buffer throws InvalidDataException.
 */
using System;
using System.IO;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal class TextRecord : RecordBase
{
	#region Constants

	private const uint DEF_SIGNATURE = 1907505652;

	#endregion

	#region Fields

	private int m_iLenght;
	private HeaderBlock m_dtUnknown;
	private string m_strWorkbookTitle = string.Empty;
	private string m_strWorkbookName = string.Empty;
	private string m_strSubtitle = string.Empty;
	private uint m_uSignature = DEF_SIGNATURE;
	private string m_strUnk6 = string.Empty;
	private string m_strUnk7 = string.Empty;
	private string m_strUnkString = string.Empty;

	#endregion

	#region Properties

	internal override int RecordLenght
	{
		get
		{
			// Zero means nothing has been parsed yet, so the default size 93 is reported; after
			// Parse it is the whole input length.
			if (m_iLenght == 0)
				m_iLenght = 93;
			return m_iLenght;
		}
	}

	/// <summary>
	/// Gets title.
	/// </summary>
	internal string Title
	{
		get { return m_strWorkbookTitle; }
	}

	/// <summary>
	/// Gets subtitle.
	/// </summary>
	internal string Subtitle
	{
		get { return m_strSubtitle; }
	}

	#endregion

	#region Constructors

	internal TextRecord(SourceStream stream)
	{
		// The whole remaining stream is buffered and handed to ReadHeader from offset 0.
		byte[] arrData = new byte[stream.Length];
		stream.Read(arrData, 0, arrData.Length);
		this.ReadHeader(arrData, 0);
	}

	internal TextRecord()
	{
		m_dtUnknown = new HeaderBlock();
		m_strWorkbookTitle = RecordTableEnumerator.b("", 19);
	}

	#endregion

	#region Methods

	#region Parse

	internal override void Parse(byte[] arrData, int arrayIndex)
	{
		m_iLenght = arrData.Length;

		int iByteLen = 0;

		ASCIIEncoding enc = new ASCIIEncoding();
		UnicodeEncoding encUni = new UnicodeEncoding();

		m_dtUnknown = new HeaderBlock();
		m_dtUnknown.ReadHeader(arrData, arrayIndex);
		// The index moves past the fixed 28 bytes that HeaderBlock reports.
		arrayIndex += m_dtUnknown.RecordLenght;

		iByteLen = GetIntValue(arrData, ref arrayIndex);
		if (iByteLen > 0)
		{
			CheckLength(arrData, arrayIndex, iByteLen);
			byte[] arrWorkBookTitle = GetSubArray(arrData, iByteLen, ref arrayIndex);
			m_strWorkbookTitle = enc.GetString(arrWorkBookTitle);
		}

		uint iStrLen = GetUIntValue(arrData, ref arrayIndex);
		if (iByteLen > 0)
		{
			// The two largest uint values select a fixed 4-byte string that replaces the title
			// just read; other values above 400 are rejected.
			if (iStrLen == uint.MaxValue || iStrLen == 4294967294)
			{
				CheckLength(arrData, arrayIndex, 4);
				byte[] arrWorkBookTitle = GetSubArray(arrData, 4, ref arrayIndex);
				m_strWorkbookTitle = enc.GetString(arrWorkBookTitle);
			}
			else if (iStrLen > 400)
			{
				throw new InvalidDataException("#0688\t");
			}
		}

		iByteLen = GetIntValue(arrData, ref arrayIndex);
		// Lengths outside 1 to 40 leave the subtitle empty and consume no bytes, so the signature
		// is read straight after the length field.
		if (iByteLen > 0 && iByteLen <= 40)
		{
			CheckLength(arrData, arrayIndex, iByteLen);
			byte[] arrSubtitle = GetSubArray(arrData, iByteLen, ref arrayIndex);
			m_strSubtitle = enc.GetString(arrSubtitle);
		}

		m_uSignature = GetUIntValue(arrData, ref arrayIndex);
		// A different signature ends parsing here, so the three UTF-16 fields keep their empty
		// defaults.
		if (m_uSignature != DEF_SIGNATURE)
			return;

		iByteLen = GetIntValue(arrData, ref arrayIndex);
		if (iByteLen > 0)
		{
			CheckLength(arrData, arrayIndex, iByteLen);
			byte[] arrBin = GetSubArray(arrData, iByteLen, ref arrayIndex);
			m_strUnk6 = encUni.GetString(arrBin);
		}

		iStrLen = GetUIntValue(arrData, ref arrayIndex);
		if (iStrLen > 0)
		{
			if (iStrLen == uint.MaxValue || iStrLen == 4294967294)
			{
				CheckLength(arrData, arrayIndex, 4);
				byte[] arrBin = GetSubArray(arrData, 4, ref arrayIndex);
				m_strUnk7 = encUni.GetString(arrBin);
			}
			else if (iStrLen > 400)
			{
				throw new InvalidDataException("#0690\t");
			}
		}

		iByteLen = GetIntValue(arrData, ref arrayIndex);
		if (iByteLen > 0 && iByteLen <= 40)
		{
			CheckLength(arrData, arrayIndex, iByteLen);
			byte[] arrBin = GetSubArray(arrData, iByteLen, ref arrayIndex);
			m_strUnkString = encUni.GetString(arrBin);
		}
	}

	private static void CheckLength(byte[] arrData, int arrayIndex, int iLength)
	{
		// The remaining space is compared with the length instead of adding index and length,
		// which avoids int overflow. Example: with 10 bytes, index 8 and length 3, 3 > 2 throws.
		if (iLength < 0 || arrayIndex < 0 || arrayIndex > arrData.Length || iLength > arrData.Length - arrayIndex)
			throw new InvalidDataException();
	}
	#endregion

	internal void Save(TargetStream stream)
	{
		m_dtUnknown.Save(stream);

		// WorkbookName is written even though Parse never fills it, so it stays as set elsewhere
		// or empty.
		SaveString(stream, m_strWorkbookTitle);
		SaveString(stream, m_strWorkbookName);
		SaveString(stream, m_strSubtitle);
		// Four 4-byte zero blocks follow the strings, 16 zero bytes in all.
		SaveLength(stream, 4);
		SaveLength(stream, 4);
		SaveLength(stream, 4);
		SaveLength(stream, 4);
	}

	private void SaveLength(TargetStream stream, int value)
	{
		// Writes value zero bytes, not the number value.
		byte[] arrData = new byte[value];
		stream.Write(arrData, 0, value);
	}

	private void SaveString(TargetStream stream, string value)
	{
		byte[] arrLength = new byte[4];
		ASCIIEncoding enc = new ASCIIEncoding();

		int iIndex = 0;
		// ASCIIEncoding replaces characters outside ASCII with '?'. An empty string writes only a
		// zero length prefix.
		byte[] arrData = enc.GetBytes(value);
		SetIntValue(arrLength, ref iIndex, arrData.Length);

		stream.Write(arrLength, 0, arrLength.Length);

		if (arrData.Length > 0)
			stream.Write(arrData, 0, arrData.Length);
	}
	#endregion

	#region Nested type: HeaderBlock

	private class HeaderBlock : RecordBase
	{
		#region Fields

		private int Un1;
		private int Un2;
		private byte[] Unk1;

		#endregion

		#region Properties

		internal override int RecordLenght
		{
			get { return 28; }
		}
		#endregion

		#region Constructors

		internal HeaderBlock()
		{
			// These defaults are the same two values that Serialize always writes.
			Un1 = -131071;
			Un2 = 0x0A03;
			Unk1 = new byte[20];
		}
		#endregion

		#region Methods

		internal override void ReadHeader(byte[] arrData, int iOffset)
		{
			Un1 = GetIntValue(arrData, ref iOffset);
			Un2 = GetIntValue(arrData, ref iOffset);
			Unk1 = GetSubArray(arrData, 20, ref iOffset);
		}

		/// <summary>
		/// Writes the two fixed ints and the fixed 20-byte table whatever ReadHeader loaded, and
		/// also overwrites Unk1. Returns the offset 28 bytes further on.
		/// </summary>
		internal override int Serialize(byte[] arrData, int iOffset)
		{
			SetIntValue(arrData, ref iOffset, -131071);
			SetIntValue(arrData, ref iOffset, 0x0A03);

			Unk1 = new byte[]{  0xFF, 0xFF, 0xFF, 0xFF, 
										0x65, 0xCA, 0x01, 0xB8, 
										0xFC, 0xA1, 0xD0, 0x11,
										0x85, 0xAD, 0x44, 0x45, 
										0x53, 0x54, 0x00, 0x00};
			SetArray(arrData, ref iOffset, Unk1);

			return iOffset;
		}

		internal void Save(TargetStream stream)
		{
			// BitConverter uses the machine's byte order, unlike SetIntValue in Serialize.
			byte[] arrData = BitConverter.GetBytes(Un1);
			stream.Write(arrData, 0, 4);
			arrData = BitConverter.GetBytes(Un2);
			stream.Write(arrData, 0, 4);

			// A null block is written as 20 zero bytes, so the header is always 28 bytes.
			if (Unk1 == null)
			{
				stream.Write(new byte[20], 0, 20);
			}
			else
				stream.Write(Unk1, 0, 20);
		}
		#endregion
	}
	#endregion
}
