/*
 * Reads and writes a table of strings stored as one record with continuation records. Parse reads
 * a total count and a unique count from the first eight bytes. It then decodes each string in
 * turn, wrapping any string that carries formatting bytes in an XlsString instance. Write rebuilds
 * the bytes through a RecordWriter, splitting character data and formatting runs across continue
 * records. For each string it saves a stream position in Offsets and a record offset in Lengths.
 * ReserveCapacity must run before any bytes are written so the data buffer is pre-sized.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record is used to store strings in the file (they can be refered to with
/// an index in an LABELSST-Record).
/// </summary>
[Biff( TBIFFRecord.SST )]
[CLSCompliant( false )]
internal class SstRecord : RecordBase
{
	private uint m_totalCount;
	private uint m_uniqueCount;
	private object[] m_strings;
	/// <summary>
	/// Filled only by Write, one entry per unique string, holding the stream position plus four.
	/// </summary>
	private int[] m_offsets;
	private int[] m_lengths;
	private bool m_isDirty;

	#region public properties

	/// <summary>
	/// How many strings is in the file?
	/// </summary>
	public uint TotalCount
	{
		get { return m_totalCount; }
		set { m_totalCount = value; }
	}

	/// <summary>
	/// How many different strings are in the file?
	/// </summary>
	public uint UniqueCount
	{
		get { return m_uniqueCount; }
	}

	/// <summary>
	/// this collections holds all strings (either string or formatted string)
	/// </summary>
	/// <remarks>Field: SST</remarks>
	public object[] Strings
	{
		get { return m_strings; }
		set
		{
			if ( value == null )
				throw new ArgumentNullException( "value" );

			m_strings = value;
			// Assigning strings resets the unique count to the array length; the total count is
			// left alone until Write copies the unique count into it.
			m_uniqueCount = (uint)m_strings.Length;
		}
	}

	public int[] Offsets
	{
		get { return m_offsets; }
	}

	public int[] Lengths
	{
		get { return m_lengths; }
	}

	public bool IsDirty
	{
		get { return m_isDirty; }
		set { m_isDirty = value; }
	}

	public override bool SupportsContinue
	{
		get { return true; }
	}

	#endregion

	#region constructors

	public SstRecord() { m_isDirty = true; }

	#endregion

	#region methods

	/// <summary>
	/// Creates an object out of the binary data
	/// </summary>
	public override void Parse()
	{
		m_totalCount = m_data.ReadUInt32( 0 );
		m_uniqueCount = m_data.ReadUInt32( 4 );

		// Each string needs at least three bytes (two-byte character count plus flag byte), so a
		// 20-byte record can hold at most (20 - 8) / 3 = 4 strings; Math.Max keeps records shorter
		// than eight bytes from going negative.
		if ( m_uniqueCount > (uint)Math.Max( m_iLength - 8, 0 ) / 3 )
			throw new RecordException( "Unexpected end of SST record data." );

		m_strings = new object[m_uniqueCount];
		int curLen = 8;

		int index = m_continuePositions.Count;
		int bufferIndex = 0;
		int length;
		byte[] buffer;
		byte[] tempBuffer;

		XlsString strData = new XlsString( 0 );
		for ( int i = 0; i < m_uniqueCount; ++i )
		{
			// The same three-byte minimum is checked again per string before ReadString runs.
			if ( curLen + 3 > m_iLength )
				throw new RecordException( "Unexpected end of SST record data." );

			string val = ReadString(
				curLen,
				m_continuePositions,
				index,
				ref bufferIndex,
				out length,
				out buffer,
				out tempBuffer );

			object value;
			// A non-empty formatting buffer turns the entry into an XlsString; otherwise the plain
			// string is stored.
			if ( buffer != null && buffer.Length > 0 )
			{
				var v = strData.CreateInstance();
				v.SetText( val );
				v.SetFormattingData( buffer );
				value = v;
			}
			else
			{
				value = val;
			}

			m_strings[i] = value;

			curLen += length;
		}

		// The raw bytes are discarded, so after parsing the Strings array is the only copy of the
		// data.
		m_data.Clear();
	}

	public override void Write( ExcelVersion version )
	{
		m_continuePositions.Clear();
		ReserveCapacity();

		// The total count is always rewritten to equal the unique count.
		m_totalCount = m_uniqueCount;
		m_data.WriteUInt32( 0, m_totalCount );
		m_data.WriteUInt32( 4, m_uniqueCount );
		m_iLength = 8;

		m_offsets = new int[m_uniqueCount];
		m_lengths = new int[m_uniqueCount];

		byte[] data = null;
		byte[] tempBuffer = null;

		RecordWriter stream = new RecordWriter( this, 4 );

		for ( int i = 0; i < m_uniqueCount; ++i )
		{
			object o = m_strings[i];
			XlsString strGetter = o as XlsString;
			int exLen = 0;
			XlsString.StringType stringFlags = XlsString.StringType.Unicode;
			Encoding enc = Encoding.Unicode;
			string str;

			if ( strGetter != null )
			{
				str = strGetter.GetText();
				exLen = strGetter.GetFormattingDataLength();
				stringFlags = strGetter.GetStringType();
			}
			else
			{
				str = (string)o;
			}

			if ( StringHelper.IsAscii( str ) )
			{
				// Pure ASCII text drops the Unicode flag and is encoded one byte per character.
				stringFlags &= ~XlsString.StringType.Unicode;
				enc = Encoding.UTF8;
			}

			ushort strLen = (ushort)str.Length;
			int retVal = enc.GetByteCount( str );
			int curLen = retVal + 3;
			EnsureBuffer( ref data, curLen );
			EnsureBuffer( ref tempBuffer, exLen );

			enc.GetBytes( str, 0, strLen, data, 0 );

			if ( exLen > 0 )
				strGetter.WriteFormattingData( tempBuffer, 0, false );

			m_offsets[i] = stream.GetStreamPosition() + 4;
			m_lengths[i] = stream.GetRecordOffset();

			// A continue record is started early when under 20 bytes remain, so a string header is
			// not stranded at the end of a record.
			if ( stream.GetFreeSpace() < 20 )
				stream.StartContinueRecord();

			stream.Write( strLen );

			this.WriteString( stream, stringFlags, exLen, retVal, data );

			this.WriteExtendedData( stream, tempBuffer, exLen );
		}

		m_iLength = stream.GetLength();
		m_continueOffsets = stream.GetContinuePositions();

		stream.Dispose();
		stream = null;
	}

	/// <summary>
	/// When the data overflows the record, the loop writes it in chunks, each prefixed by a flag
	/// byte. The run count goes only with the first chunk. Continuation flags keep just the Unicode
	/// or NonUnicode bit. Even an empty string gets one flag byte from the do-while.
	/// </summary>
	void WriteString( RecordWriter writer, XlsString.StringType stringType, int extLength, int dataLength, byte[] data )
	{
		int sLen = 0;
		int initCurLen;

		do
		{
			writer.Write( (byte)stringType );

			if ( sLen == 0 && extLength > 0 )
				writer.Write( (ushort)( extLength / 4 ) );

			if ( ( stringType & ( XlsString.StringType.Unicode ) ) != 0 )
				initCurLen = Math.Min( writer.GetFreeSpace(), dataLength - sLen ) / 2 * 2;
			else
				initCurLen = Math.Min( writer.GetFreeSpace(), dataLength - sLen );

			writer.Write( data, sLen, initCurLen );
			sLen += initCurLen;

			if ( sLen < dataLength )
				writer.StartContinueRecord();

			if ( ( stringType & ( XlsString.StringType.Unicode ) ) != 0 )
				stringType = XlsString.StringType.Unicode;
			else
				stringType = XlsString.StringType.NonUnicode;
		}
		while ( sLen < dataLength );
	}

	void WriteExtendedData( RecordWriter writer, byte[] tempBuffer, int length )
	{
		int sLen = 0;
		int firstRecordLen;

		while ( sLen < length )
		{
			// Chunks are rounded down to multiples of four so each formatting run stays whole
			// within one record.
			firstRecordLen = Math.Min( writer.GetFreeSpace(), length - sLen ) / 4 * 4;
			writer.Write( tempBuffer, sLen, firstRecordLen );
			writer.FlushRecord();
			sLen += firstRecordLen;

			if ( sLen < length )
				writer.StartContinueRecord();
		}
	}

	void ReserveCapacity()
	{
		int len = 0;
		object o;
		XlsString strGetter;
		string value;

		for ( uint i = 0; i < m_uniqueCount; ++i )
		{
			o = m_strings[i];
			strGetter = o as XlsString;
			int exLen;
			if ( strGetter != null )
			{
				value = strGetter.GetText();
				exLen = strGetter.GetFormattingRunCount();
				if ( exLen > 0 )
					len += strGetter.GetFormattingRunCount() * 4 + 2;
			}
			else
			{
				value = (string)o;
			}

			// Estimates two bytes per character plus three header bytes; e.g. a 10-character
			// string with 2 runs gives 23 + 10 = 33, plus 33 / 1000 = 0 slack, so capacity 41.
			len += value.Length * 2 + 3;
		}

		len += len / 1000;
		m_data.EnsureCapacity( 8 + len );
	}

	/// <summary>
	/// Dynamically allocate memory if really needed
	/// </summary>
	/// <param name="buffer">Buffer that may need more memory</param>
	/// <param name="size">How much memory is needed</param>
	public static void EnsureBuffer( ref byte[] buffer, int size )
	{
		int length = ( buffer == null ) ? 0 : buffer.Length;
		// A new buffer is allocated only when too small and old contents are not copied; a larger
		// existing buffer is kept, so callers must track the used length themselves.
		if ( length < size )
		{
			buffer = new byte[size];
		}
	}

	public override int ComputeLength( ExcelVersion version )
	{
		if ( !NeedInfill )
			return m_iLength;

		// Infill runs once; clearing the flag makes later calls return the cached length.
		InfillInternalData( version );
		NeedInfill = false;

		return m_iLength;
	}

	#endregion
}
