/*
 * Reads and writes a table laid out as an Int32 header size, an Int32 record count, any extra
 * header bytes, and then that many records, each parsed and saved by RecordEntry5 itself. The
 * header size read from the stream is kept, so WriteTo writes it back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Class which represent a Table:
/// Header + number of FRECORDs
/// </summary>
internal class RecordTable
{
	#region Constants
	private const int DEF_HEADER_SIZE = 8;//Default header size
	#endregion

	#region Fields
	/// <summary>
	/// Counts the two Int32 fields, so 8 means there are no extra header bytes.
	/// </summary>
	int m_iHeaderSize = DEF_HEADER_SIZE;

	List<RecordEntry5> m_arrRecords = new List<RecordEntry5>();
	#endregion

	#region Properties
	public List<RecordEntry5> Records
	{
		get { return m_arrRecords; }
	}
	#endregion

	#region Constructors

	public RecordTable()
	{
	}

	public RecordTable( Stream stream )
	{
		if ( stream == null )
			throw new ArgumentNullException( "stream" );

		byte[] bytes = new byte[4];
		m_iHeaderSize = ByteHelper.ReadInt32( stream, bytes );
		int recordsAmount = ByteHelper.ReadInt32( stream, bytes );

		// Caps the pre-allocation by the bytes left in the stream, so a huge stored count cannot
		// force a huge list, e.g. count 1000 with 200 bytes left gives capacity 200.
		if ( recordsAmount > 0 && stream.CanSeek )
		{
			long remaining = Math.Max( 0L, stream.Length - stream.Position );
			int capacity = (int)Math.Min( (long)recordsAmount, remaining );

			if ( m_arrRecords.Capacity < capacity )
				m_arrRecords.Capacity = capacity;
		}

		// Skips header bytes beyond the two Int32 fields, e.g. header size 12 moves 4 bytes ahead.
		if ( m_iHeaderSize != DEF_HEADER_SIZE )
			stream.Position += m_iHeaderSize - DEF_HEADER_SIZE;

		for ( int i = 0; i < recordsAmount; i++ )
		{
			RecordEntry5 record = new RecordEntry5( stream );
			m_arrRecords.Add( record );
		}
	}
	#endregion

	#region Methods
	public void WriteTo( Stream stream )
	{
		if ( stream == null )
			throw new ArgumentNullException( "stream" );

		ByteHelper.WriteInt32( stream, m_iHeaderSize );
		int recordsAmount = m_arrRecords.Count;
		ByteHelper.WriteInt32( stream, recordsAmount );

		for ( int i = 0; i < recordsAmount; i++ )
		{
			RecordEntry5 record = m_arrRecords[i];
			record.Save( stream );
		}
	}
	#endregion

}
