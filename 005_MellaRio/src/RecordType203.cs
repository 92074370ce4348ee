/*
 * Holds a 2-byte record with a single unsigned 16-bit error code. ParseStructure reads the code at
 * pos, and InfillInternalData writes it at iOffset and sets the stored length to 2. Size members
 * report the constant 2. The explicit IValueHolder implementation exposes the code as a boxed
 * object.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.PivotError)]
[CLSCompliant(false)]
internal class RecordType203 : BiffRecordRaw, IValueHolder, IRecordStorage
{
	#region Consts
	private const int DEF_RECORD_SIZE = 2;
	#endregion
	#region Variables
	[BiffField(0, 2)]
	private ushort m_keyOfPivotError;
	#endregion

	public RecordType203()
	{
	}

	public RecordType203(Stream iStream, out int iLength)
		: base(iStream, out iLength)
	{
	}

	public RecordType203(int recordSize)
		: base(recordSize)
	{
	}

	#region PublicProperties

	public ushort ErrorCode
	{
		get { return m_keyOfPivotError; }
		set { m_keyOfPivotError = value; }
	}

	public override int FixedLength
	{
		// The record body never varies, so the fixed length equals DEF_RECORD_SIZE.
		get { return DEF_RECORD_SIZE; }
	}

	public override int Value
	{
		get { return DEF_RECORD_SIZE; }
	}

	#endregion

	#region PublicMethods

	public override void ParseStructure(DataProvider iReader, int pos, int iLimit,
		ExcelVersion version)
	{
		m_keyOfPivotError = iReader.ReadUInt16(pos + 0);
	}

	public override void InfillInternalData(DataProvider iWriter, int iOffset, ExcelVersion version)
	{
		iWriter.WriteUInt16(iOffset, m_keyOfPivotError);
		m_iLength = DEF_RECORD_SIZE;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// Literal 2, kept equal to DEF_RECORD_SIZE by hand.
		return 2;
	}

	int IRecordStorage.GetStoreSize(ExcelVersion version)
	{
		return GetStoreSize(version);
	}

	#endregion

	object IValueHolder.Value
	{
		get { return ErrorCode; }
		// An unboxing cast, so the object must hold a boxed ushort; a boxed int such as 5 throws
		// InvalidCastException.
		set { ErrorCode = (ushort)value; }
	}
}
