/*
 * Holds one title string for a BIFF record. The title is parsed from the raw record bytes after
 * they change and written back as a string with a 16-bit length prefix. The record size is
 * computed from the title's length.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.CodeName)]
[CLSCompliant(false)]
internal class StringRecord2 : RawDataRecord
{
	#region Variables
	private string m_strTitle;
	#endregion

	#region Properties
	public string Title
	{
		get{ return m_strTitle;}
		set{ m_strTitle = value;}
	}
	#endregion

	#region Constructors
	public StringRecord2():base() {}

	public StringRecord2( Stream stream, out int iLength )
		: base( stream, out iLength ) {}

	public StringRecord2( int iRecord ) : base( iRecord ) {}
	#endregion

	#region Methods
	public override void OnDataChanged()
	{
		int nBytes = 0;

		if ( this.Length <= 0 )
			return;

		SetFieldValues();

		int iCount = ReadUInt16( 0 );
		m_strTitle = ReadString( 2, iCount, out nBytes );

		// The record length must equal 3 plus the bytes ReadString consumed. Any extra or missing
		// bytes make parsing fail with an exception.
		if ( 3 + nBytes != this.Length )
			throw new RecordFormatException( RecordTableEnumerator.b( "", 2 ) );
	}

	public override void Serialize ( ExcelVersion version )
	{
		this.m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

		if ( m_iLength > 0 )
		{
			Data = new Byte [m_iLength] ;
			WriteUInt16LengthString(0, m_strTitle);
		}
	}

	public override int GetRecordSize2(ExcelVersion version)
	{
		int length = (m_strTitle == null) ? 0 : m_strTitle.Length;

		if (length == 0)
		{
			return 0;
		}

		// For "Ab" this gives 3 + 2 * 2 = 7 bytes. A null or empty title gives 0, and then
		// Serialize allocates no data.
		return 3 + m_strTitle.Length * 2;
	}
	#endregion
}
