using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// Sub record representing section of records from OBJ class defined structure
/// <para>Document reference:
/// Microsoft Office Excel Binary File Format (.xls) Structure Specification
/// Version 20090526
/// </para>
/// </summary>
[CLSCompliant(false)]
internal class ObjSubRecordBytes : ObjSubRecord, ICloneable
{
	#region Fields

	private byte[] m_arrRawData;

	#endregion

	#region Properties

	/// <summary>
	/// Returns raw data of the sub record
	/// </summary>
	public byte[] GetRawBytes()
	{
		return m_arrRawData;
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Creates new ObjSubRecordBytes
	/// </summary>
	/// <param name="type">Reference to OBJ</param>
	/// <param name="dataLength">Data Length</param>
	/// <param name="data">String Data</param>
	[CLSCompliant(false)]
	public ObjSubRecordBytes(TObjSubRecordType type, ushort dataLength, byte[] data)
		: base(type, dataLength, data)
	{
	}

	#endregion

	#region Implementaion

	/// <summary>
	/// Parses data
	/// </summary>
	/// <param name="data">Array with beginning stored</param>
	protected override void SetRawBytes(byte[] data)
	{
		// Keeps its own copy so later changes to the caller's buffer do not alter what is written
		// back.
		m_arrRawData = (byte[])data.Clone();
	}

	#endregion

	#region Public

	/// <summary>
	/// Updates Stream data
	/// </summary>
	/// <param name="records">BIFF Records</param>
	/// <param name="iOffset">Offset</param>
	public override void WriteRecord(DataProvider records, int iOffset)
	{
		records.WriteInt16(iOffset, (short)(int)Type);
		iOffset += 2;
		// The length field is the size of the raw array, so the header and
		// GetRecordSize match the bytes written.
		records.WriteInt16(iOffset, (short)m_arrRawData.Length);
		iOffset += 2;
		records.WriteBytes(iOffset, m_arrRawData, 0, m_arrRawData.Length);
	}

	public override object Clone()
	{
		ObjSubRecordBytes record = (ObjSubRecordBytes)base.Clone();
		// Gives the clone its own array so that writing to one copy never changes the other.
		record.m_arrRawData = ArrayCopier.CloneArray(m_arrRawData);
		return record;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// Four bytes of type and length header plus the raw data bytes, matching the
		// length written in WriteRecord.
		return 4 + m_arrRawData.Length;
	}

	#endregion
}
