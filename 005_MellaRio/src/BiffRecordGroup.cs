using System.Collections.Generic;
using System;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Encapsulates a client text box drawing record together with its text records.
/// </summary>
[ClientTextboxAttribute(MsoRecords.msofbtClientTextbox)]
[CLSCompliant(false)]
internal partial class BiffRecordGroup : BiffRecord
{
	/// <summary>
	/// Gets OR sets associated first record
	/// </summary>
	public RecordItem FirstRecord 
	{ 
		get
		{					
			if ( m_lstBiffRecords.Count > 0 )
				return m_lstBiffRecords[0] as RecordItem;
			else
				return null;
		} 
		set
		{
			m_lstBiffRecords.Insert( 0, value );
		} 
	}

	/// <summary>
	/// Gets the text stored in the records that follow the first record.
	/// </summary>
	public string LookupText
	{
		get
		{
			RecordItem first = FirstRecord;
			int iCharsToWrite = ( first != null ) ? first.TextLength : 0;
			int iRecordsCount = m_lstBiffRecords.Count;

			if ( iCharsToWrite == 0 )
				return null;

			if ( iRecordsCount <= 1 )
				return null;

			int iPosition = 0;
			int iRecord = 1;

			while ( iPosition < iCharsToWrite && iRecord < iRecordsCount )
			{
				FaxRecord record = m_lstBiffRecords[iRecord] as FaxRecord;
				if ( record == null )
					break;
				byte[] data = record.Data;
				if ( data == null || data.Length == 0 )
					break;
				bool is16Bit = (data[0] != 0);
				int iRecordLength = record.Length - 1;
				iPosition += (is16Bit) ? iRecordLength / 2 : iRecordLength;
				iRecord++;
			}

			return GetText( 1, iRecord );
		}
	}

	/// <summary>
	/// Joins the text of the records in the given range.
	/// </summary>
	/// <param name="iStartRecord">Index of the first record.</param>
	/// <param name="iEndRecord">Index after the last record.</param>
	/// <returns>Joined text.</returns>
	private string GetText( int iStartRecord, int iEndRecord )
	{
		string result = string.Empty;

		for ( int i = iStartRecord; i < iEndRecord; i++ )
		{
			FaxRecord record = (FaxRecord)m_lstBiffRecords[i];
			byte[] data = record.Data;
			int iRecordLength = record.Length;
			bool is16Bit = (data[0] != 0);
			int iChars = (is16Bit) ? (iRecordLength - 1) / 2 : iRecordLength - 1;
			result += record.GetString( 0, iChars );
		}

		return result;
	}

	/// <summary>
	/// Gets the data of the trailing records joined together.
	/// </summary>
	public byte[] CombinedData
	{
		get
		{
			RecordItem txo = FirstRecord;
			byte[] result = null;
			if ( txo == null )
				return result;

			int iLength = txo.FormattingRunsLength;

			int iRecordsCount = m_lstBiffRecords.Count;
			int iPosition = 0;
			int iCurRecord = iRecordsCount - 1;				

			while ( iPosition < iLength && iCurRecord > 0 )
			{
				BiffRecordRaw record = m_lstBiffRecords[iCurRecord];
				int iRecordLength = record.Length;
				iPosition += iRecordLength;
				iCurRecord--;	
			}

			result = ( iLength > 0 ) ? new byte[iLength] : null;

			int iCount = iCurRecord + 1;
			int iWritten = 0;
			for ( int i = iCount; i < iRecordsCount && result != null; i++ )
			{
				BiffRecordRaw record = m_lstBiffRecords[i];
				if ( record.Data == null )
					continue;
				int iWriteSize = Math.Min( Math.Min( record.Length, record.Data.Length ), iLength - iWritten );
				if ( iWriteSize <= 0 )
					break;
				System.Buffer.BlockCopy( record.Data, 0, result, iWritten, iWriteSize );
				iWritten += iWriteSize;
			}					
			
			return result;
		}
	}

	/// <summary>
	/// Gathered text records and CONTINUE records
	/// </summary>
	public BiffRecordRaw[] Records
	{
		get
		{
			if ( m_lstBiffRecords == null )
				return null;

			return m_lstBiffRecords.ToArray();
		}
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="parent">Parent record.</param>
	public BiffRecordGroup( BiffRecord parent ) : base( parent )
	{
		m_lstBiffRecords = new List<BiffRecordRaw>( 3 );
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="parent">Parent record.</param>
	/// <param name="data">BIFF record's data.</param>
	/// <param name="offset">Offset in <paramref name="data"/> to start parsing.</param>
	public BiffRecordGroup( BiffRecord parent, byte[] data, int offset ) : base( parent, data, offset )
	{
		m_lstBiffRecords = new List<BiffRecordRaw>( 3 );
	}

	/// <summary>
	/// Constructor that takes the records from <paramref name="getter"/>.
	/// </summary>
	public BiffRecordGroup( BiffRecord parent, byte[] data, int offset, BlipOwner getter )
		: base( parent, data, offset, getter )
	{
		m_lstBiffRecords = new List<BiffRecordRaw>( 3 );
		BiffRecordRaw[] recs = getter();
		if ( recs == null )
			throw( new ArgumentException( "Expected array of records was missing!" ) );

		m_lstBiffRecords.Clear();
		m_lstBiffRecords.AddRange( recs );
	}

	#region Some support for long MSO drawing records

	/// <summary>
	/// Registers the offset and the record list of this group.
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="iOffset"></param>
	/// <param name="arrVarOffsets"></param>
	/// <param name="arrPointers"></param>
	public override void CollectOffsets( Stream stream, int iOffset, List<int> arrVarOffsets, List<List<BiffRecordRaw>> arrPointers )
	{
		m_iLength = 0;
		if ( arrVarOffsets != null && arrPointers != null )
		{
			arrVarOffsets.Add( m_iLength + iOffset );
			arrPointers.Add( m_lstBiffRecords );
		}
	}

	/// <summary>
	/// Writes nothing; the records are written separately.
	/// </summary>
	/// <param name="stream"></param>
	public override void WriteTo( Stream stream )
	{
	}

	/// <summary>
	/// Clone the current record group.
	/// </summary>
	/// <returns>The cloned object.</returns>
	protected override object Clone()
	{
		BiffRecordGroup clone = (BiffRecordGroup) base.Clone();
		clone.m_lstBiffRecords = ListCopier.CloneCollection( m_lstBiffRecords );
		return clone;
	}

	/// <summary>
	/// see base class.
	/// </summary>
	public override void LoadRecords()
	{
		BlipOwner getter = GetNextRecords();
		BiffRecordRaw[] recs = getter();

		if ( recs == null )
			throw( new ArgumentException( "Expected array of records was missing!" ) );

		m_lstBiffRecords.Clear();
		m_lstBiffRecords.AddRange( recs );
	}

	/// <summary>
	/// Adds given <paramref name="rawRecord"/>.
	/// </summary>
	/// <param name="rawRecord">Record.</param>
	public void AppendRecord( BiffRecordRaw rawRecord )
	{
		m_lstBiffRecords.Add( rawRecord );
	}
	#endregion
}
