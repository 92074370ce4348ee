/*
 * Keeps a record's code, length and bytes without interpreting them, reading them from a stream or
 * a reader and reporting the stored length as the data size. The static constructor creates a
 * single shared instance, which SharedInstance returns.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.Unknown)]
internal class RawBiffRecord : RawDataRecord, ICloneable
{
	private static readonly BiffRecordRaw m_sampleExcelMacroRecord;

	private byte[] m_raw;

	public static BiffRecordRaw SharedInstance()
	{
		return m_sampleExcelMacroRecord;
	}

	public RawBiffRecord()
	{
	}

	public RawBiffRecord(System.IO.Stream iStream, out int iCurPos)
		: base(iStream, out iCurPos)
	{
	}

	/// <summary>
	/// Reads a two-byte code, a two-byte length and then that many data bytes. iCurPos gets only
	/// the data length, not the four header bytes.
	/// </summary>
	public RawBiffRecord(System.IO.BinaryReader iReader, out int iCurPos)
	{
		m_iCode = iReader.ReadInt16();
		m_iLength = iReader.ReadUInt16();
		RecordBytes = new byte[m_iLength];
		iReader.BaseStream.Read(RecordBytes, 0, m_iLength);
		iCurPos = m_iLength;
	}

	public RawBiffRecord(int iCode)
		: base(iCode)
	{
	}

	public override bool RequiresDataArray()
	{
		return true;
	}

	public int GetCode()
	{
		return RecordCode;
	}

	public void SetCode(int value)
	{
		m_iCode = value;
	}

	public int GetLength()
	{
		return m_iLength;
	}

	public void SetLength(int value)
	{
		m_iLength = value;
	}

	/// <summary>
	/// Copies RecordBytes into m_raw, which Clone then copies in full when it is set.
	/// </summary>
	public override void SyncLength()
	{
		m_raw = new byte[RecordBytes.Length];
		RecordBytes.CopyTo(m_raw, 0);
	}

	public override void ApplyExcelVersion(ExcelVersion version)
	{
	}

	public override int GetDataSize(ExcelVersion version)
	{
		return m_iLength;
	}

	public new object Clone()
	{
		RawBiffRecord attr = (RawBiffRecord)base.Clone();
		if (m_raw != null)
		{
			attr.m_raw = CloneHelper.CloneByteArray(m_raw);
		}
		return attr;
	}

	static RawBiffRecord()
	{
		m_sampleExcelMacroRecord = new RawBiffRecord();
	}
}
