/*
 * Represents a record with no data: its minimum size and record id are zero, finishing clears any
 * loaded data, and filling internal data sets the length to zero.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Record without data (InterfaceEnd).
/// </summary>
[RecordType(TBIFFRecord.InterfaceEnd)]
[CLSCompliant(false)]
internal class EmptyRecord : BiffRecordBase
{
	public override int MinimumRecordSize
	{
		get { return 0; }
	}

	public override int GetRecordId()
	{
		return 0;
	}

	public EmptyRecord()
	{
	}

	public EmptyRecord( Stream stream, out int itemSize )
		: base( stream, out itemSize )
	{
	}

	public EmptyRecord( int iReserve )
		: base( iReserve )
	{
	}

	public override void Finish()
	{
		ClearData();
	}

	public override void FillInternalData( ExcelVersion version )
	{
		// The length is reset on each fill, so nothing from earlier loads carries over.
		m_iLength = 0;
	}
}
