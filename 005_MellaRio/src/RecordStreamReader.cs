using System;
using System.Collections;
using System.Text;

internal partial class RecordStreamReader
{
	private Workbook3 m_book;
	private WorkbookContext2 m_globals;
	private BlockTable m_blockTable;
	private SheetModel m_sheetModel;
	/// <summary>
	/// Caches the row last fetched by offset, so SeekBlock and MoveToCell only call m_sheets.viw
	/// when the requested offset differs from its ajbd.
	/// </summary>
	private Row2 m_currentSheet;
	private RowList2 m_sheets;
	private Hashtable m_cellXFsCache;
	/// <summary>
	/// m_Id and m_RecordSize hold the id and size read most recently, and are shared across
	/// helpers, so callers can inspect m_Id after a helper returns.
	/// </summary>
	private ushort m_Id;
	private ushort m_RecordSize;
	private byte[] m_TempStorage;
	/// <summary>
	/// Holds the body of the last record read, or null when that record's size was zero.
	/// </summary>
	private byte[] m_tempBuffer;
	private ArrayList m_sstList;
	private ArrayList continuationBlobs;
	private ArrayList recordBlobs;
	internal ObjectFormatter m_formatter;
	private ObjectFormatter m_ownFormatter;
	private BiffStream m_streamVersion = BiffStream.Biff8;
	/// <summary>
	/// Keyed by the Int32 at offset 0 of a sheet record; a duplicate key makes Add throw, which
	/// ReadCells reports as CorruptedData.
	/// </summary>
	private Hashtable pendingByHandle = new Hashtable();
	private Hashtable entriesByKey = new Hashtable();

	private void SeekBlock( int sheet_byte_offset )
	{
		if ( (m_currentSheet == null) || (m_currentSheet.ajbd != sheet_byte_offset) )
		{
			m_currentSheet = m_sheets.viw(sheet_byte_offset, false, false);
		}
	}

	private Cell2 MoveToCell( int sheet_byte_offset, int index )
	{
		if ( (m_currentSheet == null) || (m_currentSheet.ajbd != sheet_byte_offset) )
		{
			m_currentSheet = m_sheets.viw(sheet_byte_offset, false, false);
		}
		// Resolves the row first, then asks it for the cell at index, reusing the cached row when
		// the offset matches.
		return m_currentSheet.ajbm(m_sheets, index, false, false, false, 0);
	}

	internal BiffStream StreamVersion
	{
		get
		{
			return m_streamVersion;
		}
	}

	internal RecordStreamReader( Workbook3 book )
	{
		m_book = book;
		m_globals = m_book.aepe();
		m_globals.svf();
		m_TempStorage = new byte[2];
	}

	/// <summary>
	/// The first id must be 2057; byte 1 of its body selects the outcome: 6 sets Biff8, 5 throws
	/// UnsupportedVersion, and any other value throws a generic exception.
	/// </summary>
	private void ReadHeader2( RecordReader4 reader )
	{
		m_Id = reader.badb( m_TempStorage );
		if ( m_Id != 2057 )
		{
			throw new Exception( MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b( "", 12 ) );
		}

		m_RecordSize = reader.badb( m_TempStorage );
		m_tempBuffer = new byte[m_RecordSize];
		reader.bada( m_tempBuffer );

		if ( m_tempBuffer[1] == 6 )
		{
			m_streamVersion = BiffStream.Biff8;
			return;
		}

		if ( m_tempBuffer[1] == 5 )
		{
			throw new SpreadsheetException2( ErrorCode2.UnsupportedVersion, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b( "", 12 ) );
		}

		throw new Exception( MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b( "", 12 ) );
	}

	/// <summary>
	/// Loops until the id matches, returning with that id consumed but its size unread, so the
	/// caller reads the size next; other records are skipped by their size.
	/// </summary>
	private void SkipTo( ushort id, RecordReader4 reader )
	{
		while (true)
		{
			m_Id = reader.badb( m_TempStorage );
			if ( m_Id == id )
				return;

			m_RecordSize = reader.badb( m_TempStorage );
			reader.bada( (int)m_RecordSize );
		}
	}

	/// <summary>
	/// Returns false when stopId appears first, after calling bada with -2, so the stop record can
	/// still be handled by the caller.
	/// </summary>
	private bool SkipUntil( ushort id, ushort stopId, RecordReader4 reader )
	{
		while (true)
		{
			m_Id = reader.badb( m_TempStorage );
			if ( m_Id == id )
				return true;

			if ( m_Id == stopId )
			{
				reader.bada( -2 );
				return false;
			}

			m_RecordSize = reader.badb( m_TempStorage );
			reader.bada( (int)m_RecordSize );
		}
	}

	/// <summary>
	/// Expects the caller to have read the first id; the loop repeats while the next id is 1054 and
	/// tracks the largest index, e.g. indices 164 then 170 raise the stored maximum to 170 if svb
	/// was lower.
	/// </summary>
	private void ReadEntries2( RecordReader4 reader )
	{
		do
		{
			ReadData( reader );
			NamedItem format = new NamedItem();
			format.fyn( m_tempBuffer );
			m_globals.svj().Add( format );

			ushort formatIndex = BitConverter.ToUInt16( m_tempBuffer, 0 );
			if ( formatIndex > m_globals.svb() )
			{
				m_globals.stc( formatIndex );
			}

			m_Id = reader.badb( m_TempStorage );
		}
		while ( m_Id == 1054 );

		reader.bada( -2 );
	}

	/// <summary>
	/// Returns the size read, so zero signals an empty body.
	/// </summary>
	internal int ReadData( RecordReader4 reader )
	{
		m_RecordSize = reader.badb( m_TempStorage );
		if ( m_RecordSize == 0 )
		{
			m_tempBuffer = null;
		}
		else
		{
			m_tempBuffer = new byte[m_RecordSize];
			reader.bada( m_tempBuffer );
		}
		return m_RecordSize;
	}

	/// <summary>
	/// Keeps the first body and each following record with id 224, in stream order.
	/// </summary>
	private void ReadStringTable( RecordReader4 reader )
	{
		m_sstList = new ArrayList();
		ReadData( reader );
		m_sstList.Add( m_tempBuffer );

		m_Id = reader.badb( m_TempStorage );
		while ( m_Id == 224 )
		{
			ReadData( reader );
			m_sstList.Add( m_tempBuffer );
			m_Id = reader.badb( m_TempStorage );
		}

		reader.bada( -2 );
	}

	/// <summary>
	/// Uses the body from a prior ReadData; the name starts at offset 8, stored as two-byte
	/// characters when byte 7 is nonzero, otherwise as single bytes that are widened with zero high
	/// bytes. For a 12-byte body with byte 7 zero, 4 name bytes fill an 8-byte array.
	/// </summary>
	private void ReadCells( RecordReader4 reader )
	{
		try
		{
			string name;
			if ( m_tempBuffer[7] != 0 )
			{
				name = Encoding.Unicode.GetString( m_tempBuffer, 8, m_tempBuffer.Length - 8 );
			}
			else
			{
				byte[] chars = new byte[2 * m_tempBuffer.Length - 16];
				for ( int index = 0; index < m_tempBuffer.Length - 8; ++index )
				{
					chars[2 * index] = m_tempBuffer[8 + index];
				}
				name = Encoding.Unicode.GetString( chars );
			}

			int sheetIndex = m_globals.stx( name );
			pendingByHandle.Add( BitConverter.ToInt32( m_tempBuffer, 0 ), sheetIndex );
			m_globals.stx( sheetIndex ).lhl( m_tempBuffer[4] );

			// Byte 5 picks the kind; values other than 0, 1, 2 and 6 become Unknown.
			switch ( m_tempBuffer[5] )
			{
				case 0:
					m_globals.stx( sheetIndex ).lhl( ContextState.Worksheet );
					break;
				case 1:
					m_globals.stx( sheetIndex ).lhl( ContextState.MacroSheet );
					break;
				case 2:
					m_globals.stx( sheetIndex ).lhl( ContextState.Chart );
					break;
				case 6:
					m_globals.stx( sheetIndex ).lhl( ContextState.Module );
					break;
				default:
					m_globals.stx( sheetIndex ).lhl( ContextState.Unknown );
					break;
			}
		}
		catch
		{
			throw new SpreadsheetException2( ErrorCode2.CorruptedData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b( "", 15 ) );
		}
	}

	/// <summary>
	/// Gathers the first body plus each following record with id 60, then hands the whole list over
	/// in one call.
	/// </summary>
	private void ReadRowList( RecordReader4 reader )
	{
		ArrayList blobs = new ArrayList();
		ReadData( reader );
		blobs.Add( m_tempBuffer );

		m_Id = reader.badb( m_TempStorage );
		while ( m_Id == 60 )
		{
			ReadData( reader );
			blobs.Add( m_tempBuffer );
			m_Id = reader.badb( m_TempStorage );
		}

		reader.bada( -2 );
		RecordReader.ReadRecordStrings( blobs, m_globals );
	}

	private void SkipPadding( RecordReader4 reader )
	{
		while (true)
		{
			m_Id = reader.badb( m_TempStorage );
			if ( m_Id == 10 )
				break;

			m_RecordSize = reader.badb( m_TempStorage );
			reader.bada( (int)m_RecordSize );
		}

		// Unlike SkipTo, the matching id is followed by a bada call with 2 instead of a size read.
		reader.bada( 2 );
	}
}
