/*
 * Holds a record made of a 4-byte header (two single bytes and a 16-bit word) followed by a run of
 * values, each prefixed by a type byte selecting a number, text, boolean, error code or empty
 * entry. ParseStructure reads the header, then calls ReadValue repeatedly until the bytes consumed
 * reach the record size, collecting results in m_collCells. InfillInternalData sets the stored
 * length from GetStoreSize, writes the header, then chains WriteValue calls, each starting where
 * the previous one ended. GetValues hands out the live list itself, so callers' changes are what
 * the next InfillInternalData writes.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.CRN)]
internal class TypedValueRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
    /// <summary>
    /// Size of the record header before the first value in internal data array
    /// </summary>
    private const int INSIDE_DATAARRAY_INDEX_CELLS_COUNT = 4;

    /// <summary>
    /// Description for unknown cell type
    /// </summary>
    private const string UNKNOWN_CELL_TYPE_DESCRIPTION = "Unknown data type";

    private const int INSIDE_DATAARRAY_INDEX_CELLS_FIRST_CELL = 8;

    /// <summary>
    /// Padding written after a one-byte value
    /// </summary>
    private static readonly byte[] DEFAULT_TEXT;

    [FieldLayout( 0, 1 )]
    private byte m_type;

    [FieldLayout( 1, 1 )]
    private byte m_subtype;

    /// <summary>
    /// Copied as is by ParseStructure and InfillInternalData; neither compares it with the number
    /// of entries in m_collCells, which comes from the record size instead.
    /// </summary>
    [FieldLayout( 2, 2 )]
    private ushort m_count;

    /// <summary>
    /// Types of stored values
    /// </summary>
    private enum ValueType : int
    {
        /// <summary>
        /// Type byte values read before each value; any other byte makes ReadValue throw.
        /// </summary>
        Empty = 0,
        Number = 0x1,
        Text = 0x2,
        Boolean = 0x4,
        Error = 0x10
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsStreamed()
    {
        return true;
    }

    /// <summary>
    /// Entries are boxed double, string, bool, byte for an error code, or null for an empty entry
    /// read from the stream.
    /// </summary>
    private System.Collections.Generic.List<object> m_collCells = new System.Collections.Generic.List<object>();

    public TypedValueRecord()
    { }

    public TypedValueRecord( System.IO.Stream Stream, out int StreamOffsetAfterReadRecord )
        : base( Stream, out StreamOffsetAfterReadRecord ) { }

    public TypedValueRecord( int DummySize )
        : base( DummySize ) { }

    [System.Runtime.CompilerServices.SpecialName]
    public byte GetKind()
    {
        return m_type;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind( byte value )
    {
        m_type = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte GetOption()
    {
        return m_subtype;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOption( byte value )
    {
        m_subtype = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetIndex()
    {
        return m_count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex( ushort value )
    {
        m_count = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordSize()
    {
        // Returns only the 4-byte header size; GetStoreSize gives the full length including
        // values.
        return INSIDE_DATAARRAY_INDEX_CELLS_COUNT;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.List<object> GetValues()
    {
        return m_collCells;
    }

    public override void ParseStructure( DataProvider pDataProvider, int OffsetInDataStreamOnStartOfRecord, int iRecordSize, MellaRio.ExcelVersion iVer )
    {
        m_type = pDataProvider.ReadByte( OffsetInDataStreamOnStartOfRecord );
        m_subtype = pDataProvider.ReadByte( OffsetInDataStreamOnStartOfRecord + 1 );
        m_count = pDataProvider.ReadUInt16( OffsetInDataStreamOnStartOfRecord + 2 );

        int iStartOffset = OffsetInDataStreamOnStartOfRecord;
        // Values begin right after the 4-byte header; iStartOffset keeps the record start so the
        // loop can measure bytes consumed.
        OffsetInDataStreamOnStartOfRecord += INSIDE_DATAARRAY_INDEX_CELLS_COUNT;

        //cells parse
        m_collCells.Clear();
        // ReadValue advances the offset by each value's length, so a 22-byte record holds the
        // header plus two 9-byte numbers and yields two entries; a value that starts before the
        // end is still read in full.
        for ( ; OffsetInDataStreamOnStartOfRecord - iStartOffset < iRecordSize ; )
        {
            object obj = ReadValue( pDataProvider, ref OffsetInDataStreamOnStartOfRecord );
            m_collCells.Add( obj );
        }//for i
    }//method

    public override void InfillInternalData( DataProvider pDataProvider, int OffsetInDataStreamOnStartOfRecord, MellaRio.ExcelVersion iVer )
    {
        // The length is taken from the list before any byte is written, so it reflects the values
        // as they stand now.
        m_iLength = GetStoreSize( iVer );

        pDataProvider.WriteByte( OffsetInDataStreamOnStartOfRecord, m_type );
        pDataProvider.WriteByte( OffsetInDataStreamOnStartOfRecord + 1, m_subtype );
        pDataProvider.WriteUInt16( OffsetInDataStreamOnStartOfRecord + 2, m_count );

        OffsetInDataStreamOnStartOfRecord += INSIDE_DATAARRAY_INDEX_CELLS_COUNT;
        //cells infill
        for ( int i = 0, iCount = m_collCells.Count ; i < iCount ; ++i )
        {
            // WriteValue returns the offset just past what it wrote, which becomes the start of
            // the next value.
            OffsetInDataStreamOnStartOfRecord = WriteValue( pDataProvider, OffsetInDataStreamOnStartOfRecord, m_collCells[i] );
        }//for i
    }

    private object ReadValue( DataProvider Provider, ref int IndexToCellStart )
    {
        object obj = null;
        //first 1 byte = type of cell
        byte bType = Provider.ReadByte( IndexToCellStart );

        ++IndexToCellStart;
        // A byte outside ValueType still casts and falls to the default branch, which throws
        // ApplicationException.
        ValueType typeEnum = (ValueType)bType;
        switch ( typeEnum )
        {
            case ValueType.Boolean: //1 byte + 7 bytes of data
                obj = Provider.ReadBoolean( IndexToCellStart );
                // Booleans, numbers and error codes each take 8 bytes after the type byte,
                // whatever the value's own size.
                IndexToCellStart += 8;
                break;
            case ValueType.Number:
                obj = Provider.ReadDouble( IndexToCellStart );
                IndexToCellStart += 8;
                break;
            case ValueType.Error:
                obj = Provider.ReadByte( IndexToCellStart );
                IndexToCellStart += 8;
                break;
            case ValueType.Text:
                // The string reader moves the offset itself, so no fixed step follows.
                obj = Provider.ReadString16BitUpdateOffset( ref IndexToCellStart );
                break;
            case ValueType.Empty:
                // Empty entries leave null in the list and skip 11 bytes after the type byte.
                IndexToCellStart += 11;
                break;
            default:
                throw new System.ApplicationException( UNKNOWN_CELL_TYPE_DESCRIPTION );
        }//switch
        return obj;
    }//method

    private int WriteValue( DataProvider Provider, int IndexToCellStart, object obj )
    {
        string strToWrite;
        // A null entry throws ArgumentNullException and a type other than double, string, bool or
        // byte throws ArgumentOutOfRangeException, in both cases after any earlier values have
        // been written.
        if ( obj == null )
        {
            throw new System.ArgumentNullException( UNKNOWN_CELL_TYPE_DESCRIPTION );
        }//if
        else if ( obj is double )//double
        {
            //double
            Provider.WriteByte( IndexToCellStart, (byte)ValueType.Number );
            ++IndexToCellStart;
            Provider.WriteDouble( IndexToCellStart, (double)obj );
            IndexToCellStart += 8;
        }//double
        else if ( obj is string )//string
        {
            Provider.WriteByte( IndexToCellStart, (byte)ValueType.Text );
            ++IndexToCellStart;//index of first byte of length indicator of 16 bit indexed string
            strToWrite = obj as string;
            Provider.WriteString16BitUpdateOffset( ref IndexToCellStart, strToWrite );

            // An empty string gets one extra zero byte after what the string writer put out.
            if ( strToWrite.Length == 0 )
            {
                Provider.WriteByte( IndexToCellStart++, 0 );
            }
        }//string
        else if ( obj is bool ) //boolean
        {
            //boolean
            Provider.WriteByte( IndexToCellStart, (byte)ValueType.Boolean );
            ++IndexToCellStart;
            Provider.WriteByte( IndexToCellStart++, (bool)obj ? (byte)1 : (byte)0 );
            // The seven padding bytes bring boolean and error values to 9 bytes with the type
            // byte, the same as a number.
            Provider.WriteBytes( IndexToCellStart, DEFAULT_TEXT );
            IndexToCellStart += DEFAULT_TEXT.Length;
        }//boolean
        else if ( obj is byte )
        {
            //error
            Provider.WriteByte( IndexToCellStart++, (byte)ValueType.Error );
            Provider.WriteByte( IndexToCellStart++, (byte)obj );
            Provider.WriteBytes( IndexToCellStart, DEFAULT_TEXT );
            IndexToCellStart += DEFAULT_TEXT.Length;
        }
        else
        {
            throw new System.ArgumentOutOfRangeException( UNKNOWN_CELL_TYPE_DESCRIPTION );
        }

        return IndexToCellStart;
    }

    public override int GetStoreSize( MellaRio.ExcelVersion iVer )
    {
        int iSize = INSIDE_DATAARRAY_INDEX_CELLS_COUNT;
        for ( int i = 0, iCount = m_collCells.Count ; i < iCount ; ++i )
        {
            object obj = m_collCells[i];
            string str = obj as string;
            // Each string counts its type byte, 3 further bytes and two bytes per character, so
            // "ab" adds 1 + 3 + 4 = 8.
            if ( str != null )
            {
                //string
                iSize += 1 + 3 + str.Length * 2;
            }//string
            else
            {
                //not a string
                iSize += 1 + 8;
            }
        }//for i
        // Every other entry counts 9 bytes, so a list of "ab" and 1.5 gives 4 + 8 + 9 = 21.
        return iSize;
    }

    public override object Clone()
    {
        TypedValueRecord c = (TypedValueRecord)MemberwiseClone();
        // MemberwiseClone would share the list; copying it lets the clone add or remove values
        // without touching this record, though the boxed values and strings themselves are shared.
        c.m_collCells = new System.Collections.Generic.List<object>( m_collCells );
        return c;
    }

    static TypedValueRecord()
    {
        // Padding used by WriteValue after a boolean or error byte.
        DEFAULT_TEXT = new byte[7];
    }
}//record
