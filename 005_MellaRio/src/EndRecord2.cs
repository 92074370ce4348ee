/*
 * A record with no payload. MaxRecordSize is zero, InfillInternalData resets the length to zero,
 * and SyncLength only calls ApplyFields.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.End)]
internal class EndRecord2 : RawDataRecord
{

	#region Public Properties

	public override int MaxRecordSize
	{
		get { return 0; }
	}

	#endregion

	#region Constructors

	public EndRecord2()
	{ 
	}

    public EndRecord2(Stream arrBuffer, out int iOffset)
		: base(arrBuffer, out iOffset)
	{ 
	}

	public EndRecord2(int iRecordCode)
		: base(iRecordCode)
	{ 
	}

	#endregion

	#region Public Methods

	public override void SyncLength()
	{
		ApplyFields();
	}

	public override void InfillInternalData(ExcelVersion version)
	{
		m_iLength = 0;
	}

	#endregion
}
