/*
 * Keeps a record of unrecognized type as its raw code, length and bytes, without interpreting
 * them, so it can be copied, cloned and written back as it was read. ApplyVersion does nothing,
 * and the reported length is the stored one for every version.
 */
using System.Runtime.CompilerServices;
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;


/// <summary>
/// Summary description for UnknownBiffRecord.
/// </summary>
[BiffRecordType(TBIFFRecord.Unknown)]
[CLSCompliant(false)]
internal partial class UnknownBiffRecord : BiffRecordBase2, ICloneable
{
	[SpecialName]
	public static BiffRecordRaw GetDefaultRecord()
	{
		return m_defaultRecord;
	}

	public UnknownBiffRecord()
	{
	}

	public UnknownBiffRecord(Stream iStream, out Int32 recordLength):base(iStream,out recordLength)
	{
	}

	/// <summary>
	/// Reads a 2-byte code and a 2-byte unsigned length, then that many data bytes. recordLength
	/// excludes the 4-byte header.
	/// </summary>
	public UnknownBiffRecord(BinaryReader iReader, out int recordLength)
	{
		//Read Code (2 byte)
		m_iCode = iReader.ReadInt16();
		//Read Length (2 byte)
		m_iLength = iReader.ReadUInt16();
		//Read Data
		m_arrRawData = new byte[m_iLength];
		iReader.BaseStream.Read(m_arrRawData, 0, m_iLength);

		recordLength = m_iLength;
	}

	public UnknownBiffRecord(int dataSize):base(dataSize)
	{
	}
	[SpecialName]
	public override bool IsFakeRecord()
	{
		return true;
	}

	[SpecialName]
	public int GetRecordCode()
	{
		return RecordCode;
	}

	[SpecialName]
	public void SetRecordCode(int value)
	{
		m_iCode = value;
	}

	[SpecialName]
	public int GetLength()
	{
		return m_iLength;
	}

	[SpecialName]
	public void SetLength(int value)
	{
		m_iLength = value;
	}

	public override void CopyRawData()
	{
		// Copies the raw bytes into a separate array, so later changes to one array do not affect
		// the other.
		m_arrRecordBytes = new byte [m_arrRawData.Length];
		m_arrRawData.CopyTo(m_arrRecordBytes,0);
	}

	public override void ApplyVersion(ExcelVersion version)
	{
	}

	public override int GetLengthFor(ExcelVersion version)
	{
		return m_iLength;
	}

	public object Clone()
	{
		// When record bytes are present, the clone gets its own copy from ByteArrayUtil.CloneBytes
		// in place of the value the base clone carried over.
		UnknownBiffRecord clone = (UnknownBiffRecord)base.Clone();
		if (m_arrRecordBytes != null)
		{
			clone.m_arrRecordBytes = ByteArrayUtil.CloneBytes(m_arrRecordBytes);
		}
		return clone;
	}

	static UnknownBiffRecord()
	{
		// One shared empty instance is built when the type is first used, and GetDefaultRecord
		// returns it.
		m_defaultRecord = new UnknownBiffRecord();
	}
}
