using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// GelFrame record
/// </summary>
[RecordType(TBIFFRecord.ChartGelFrame)]
[CLSCompliant(false)]
internal class ChartGelRecord : FrameRecordBase
{
	private byte[] prefixArray;
	private byte[] additionalArray;
	private List<PropertyTable.PropertyEntry> comm;

	#region Methods
	/// <summary>
	/// Indicates that the record data may continue in following records.
	/// </summary>
	public override bool HasContinuation
	{
		get { return true; }
	}

	/// <summary>
	/// Returns the option entries of the record.
	/// </summary>
	public List<PropertyTable.PropertyEntry> GetEntries()
	{
		return comm;
	}

	/// <summary>
	/// Replaces the option entries of the record.
	/// </summary>
	/// <param name="entries">New option entries.</param>
	public void SetEntries( List<PropertyTable.PropertyEntry> entries )
	{
		if ( entries == null )
		{
			throw new ArgumentNullException( "" );
		}
		comm = entries;
	}

	/// <summary>
	/// Parses the loaded record data into option entries.
	/// </summary>
	public override void Finish()
	{
		if ( m_streamData == null )
		{
			return;
		}
		CheckTypeCode( TypeCode );
		base.Finish();
		ParseEntries();
		m_continueRecords.Clear();
	}

	/// <summary>
	/// Reads the option entries and their complex data from the data array.
	/// </summary>
	private void ParseEntries()
	{
		int iPos = 8;
		uint size = BitConverter.ToUInt32( dataPart, 4 );
		long end = Math.Min( (long)size + iPos, (long)dataPart.Length );
		long complexTotal = 0;
		while ( iPos < end )
		{
			PropertyTable.PropertyEntry entry = new PropertyTable.PropertyEntry( dataPart, ref iPos );
			comm.Add( entry );
			if ( entry.IsComplex() )
			{
				long complexLength = (long)entry.GetComplexLength();
				end -= complexLength;
				complexTotal += complexLength;
			}
		}
		if ( complexTotal > dataPart.Length - iPos )
		{
			throw new ArgumentOutOfRangeException( "dataPart" );
		}
		int count = comm.Count;
		for ( int i = 0; i < count; i++ )
		{
			comm[i].ReadComplexData( dataPart, ref iPos );
		}
	}

	/// <summary>
	/// 
	/// </summary>
	private void Compose()
	{
		m_iLength = 0;
		int complexPos = 8;
		int count = comm.Count;
		for ( int i = 0; i < count; i++ )
		{
			PropertyTable.PropertyEntry entry = comm[i];
			m_iLength += entry.GetFixedData().Length;
			complexPos += entry.GetFixedData().Length;
			if ( entry.GetComplexData() != null && entry.GetComplexData().Length > 0 )
			{
				m_iLength += entry.GetComplexData().Length;
			}
		}
		m_iLength += additionalArray.Length + 8;
		dataPart = new byte[m_iLength];

		prefixArray.CopyTo( dataPart, 0 );
		additionalArray.CopyTo( dataPart, m_iLength - additionalArray.Length );
		Array.Copy( BitConverter.GetBytes( m_iLength - 8 - additionalArray.Length ), 0, dataPart, 4, 4 );
		int iPos = 8;
		count = comm.Count;
		for ( int i = 0; i < count; i++ )
		{
			PropertyTable.PropertyEntry entry = comm[i];
			entry.GetFixedData().CopyTo( dataPart, iPos );
			iPos += entry.GetFixedData().Length;
			if ( entry.GetComplexData() != null && entry.GetComplexData().Length > 0 )
			{
				entry.GetComplexData().CopyTo( dataPart, complexPos );
				complexPos += entry.GetComplexData().Length;
			}
		}
	}

	/// <summary>
	/// Splits the composed data into records of the maximum allowed size.
	/// </summary>
	/// <returns>GelFrame records followed by continue records.</returns>
	public List<BiffRecordRaw> SplitRecords()
	{
		Compose();
		List<BiffRecordRaw> list = new List<BiffRecordRaw>();
		int lenght = dataPart.Length;
		BiffRecordBase record = this;
		int processed = 0;
		int records_processed = 0;
		while ( lenght > DEF_RECORD_MAX_SIZE )
		{
			record = (BiffRecordBase)RecordFactory.GetRecord(
				( records_processed < 2 ) ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue );
			byte[] tempData = new byte[DEF_RECORD_MAX_SIZE];
			Array.Copy( dataPart, processed, tempData, 0, DEF_RECORD_MAX_SIZE );
			record.SetDataPart( tempData );
			record.Length = DEF_RECORD_MAX_SIZE;
			list.Add( (BiffRecordRaw)record );
			processed += DEF_RECORD_MAX_SIZE;
			++records_processed;
			lenght -= DEF_RECORD_MAX_SIZE;
		}
		if ( processed == 0 )
		{
			list.Add( (BiffRecordRaw)record );
			return list;
		}
		record = (BiffRecordBase)RecordFactory.GetRecord(
			( records_processed < 2 ) ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue );
		int continueLength = dataPart.Length - processed;
		byte[] lastData = new byte[continueLength];
		Array.Copy( dataPart, processed, lastData, 0, continueLength );
		record.SetDataPart( lastData );
		record.Length = continueLength;
		list.Add( (BiffRecordRaw)record );
		return list;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	override public object Clone()
	{
		ChartGelRecord result = (ChartGelRecord)base.Clone();
		result.comm = new List<PropertyTable.PropertyEntry>();
		for (int i = 0; i < this.comm.Count; i++)
		{
			result.comm.Add((PropertyTable.PropertyEntry)this.comm[i].Clone());
		}
		return result;
	}

	/// <summary>
	/// Adds the missing fill options and the "NoFillHitTest" option.
	/// </summary>
	public void AddOptionEntries()
	{
		m_iLength = -1;
		for ( int i = 384; i <= 412; i++ )
		{
			MsoOptions fixedOptions = (MsoOptions)i;
			int index;
			if ( CheckForOptions( fixedOptions, out index ) )
			{
				continue;
			}
			PropertyTable.PropertyEntry ncom = new PropertyTable.PropertyEntry();
			ncom.SetOptions( fixedOptions );
			if ( ncom.GetOption() == MsoOptions.Transparency || ncom.GetOption() == MsoOptions.GradientTransparency )
			{
				ncom.SetOptions( 0xffffu );
			}
			if ( ncom.GetOption() == MsoOptions.GradientColorType )
			{
				ncom.SetOptions( 0x00000001u );
			}
			comm.Insert( index, ncom );
		}

		int pos;
		if ( !CheckForOptions( MsoOptions.NoFillHitTest, out pos ) )
		{
			PropertyTable.PropertyEntry com = new PropertyTable.PropertyEntry();
			com.SetOptions( MsoOptions.NoFillHitTest );
			comm.Insert( pos, com );
		}
	}

	/// <summary>
	/// Locates GelFrame command at comm field
	/// </summary>
	/// <param name="opt">GelFrame command</param>
	/// <param name="handle">Position integer of command</param>
	/// <returns>BOOL of finding command or Out of comm range</returns>
	private bool CheckForOptions( MsoOptions opt, out int handle )
	{
		int count = comm.Count;
		for ( handle = 0; handle < count; handle++ )
		{
			if ( comm[handle].GetOption() == opt )
			{
				break;
			}
		}
		return handle < comm.Count;
	}
	#endregion

	#region base class overrides

	/// <summary>
	/// Applies the Excel version; this record needs no changes.
	/// </summary>
	/// <param name="version">Excel version ExcelVersion instance.</param>
	public override void ApplyExcelVersion( ExcelVersion version )
	{
		// Nothing to do
		return;
	}

	/// <summary>
	/// 
	/// </summary>
	public ChartGelRecord()
	{
		prefixArray = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
		additionalArray = new byte[] {};
		comm = new List<PropertyTable.PropertyEntry>();
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="extendedFormatIndex"></param>
	public ChartGelRecord( int extendedFormatIndex )
		: base( extendedFormatIndex)
	{
		prefixArray = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
		additionalArray = new byte[] { };
		comm = new List<PropertyTable.PropertyEntry>();
	}
	#endregion
}
