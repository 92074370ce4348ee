/*
 * Holds a fixed four-byte record: a 16-bit index at offset 0 and a 16-bit option word at offset 2,
 * whose bits 0 and 1 are also kept as two separate flags. ParseStructure fills all four fields
 * from the data provider, while the setters change only the fields. InfillInternalData writes the
 * index, a masked option word and the two flag bits back, so flag changes made through the setters
 * reach the stream only when it runs.
 */
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartLegendxn)]
internal class IndexFlagsRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Constant length in bytes of this record
    /// </summary>
    private const int LENGTH_REC_TOTAL_SIZE = 4;

    /// <summary>
    /// Starts at 65535 until ParseStructure or SetIndex replaces it.
    /// </summary>
    [FieldLayout( 0, 2 )]
    private ushort m_index = 65535;

    [FieldLayout( 2, 2 )]
    private ushort m_grbitData;

    /// <summary>
    /// SetFirstFlag and SetSecondFlag do not touch m_grbitData, so GetOptions keeps returning the
    /// bits as they were last parsed.
    /// </summary>
    [FieldLayout( 2, 0, TFieldType.Bit )]
    private bool m_bFDeleted;

    [FieldLayout( 2, 1, TFieldType.Bit )]
    private bool m_bFBarDelete;

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetIndex()
    {
        return m_index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex( ushort value )
    {
        if ( value != m_index )
        {
            m_index = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetOptions()
    {
        return m_grbitData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetFirstFlag()
    {
        return m_bFDeleted;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstFlag( bool value )
    {
        m_bFDeleted = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetSecondFlag()
    {
        return m_bFBarDelete;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondFlag( bool value )
    {
        m_bFBarDelete = value;
    }

    public IndexFlagsRecord()
    { }

    public IndexFlagsRecord( System.IO.Stream Stream, out int StreamOffsetAfterReadRecord )
        : base( Stream, out StreamOffsetAfterReadRecord )
    { }

    public IndexFlagsRecord( int DummySize )
        : base( DummySize )
    { }

    public override void ParseStructure( DataProvider pDataProvider, int OffsetInDataStreamOnStartOfRecord, int iRecordSize, MellaRio.ExcelVersion iVer )
    {
        m_index = pDataProvider.ReadUInt16( OffsetInDataStreamOnStartOfRecord );
        m_grbitData = pDataProvider.ReadUInt16( OffsetInDataStreamOnStartOfRecord + 2 );
        m_bFDeleted = pDataProvider.ReadBit( OffsetInDataStreamOnStartOfRecord + 2, 0 );
        m_bFBarDelete = pDataProvider.ReadBit( OffsetInDataStreamOnStartOfRecord + 2, 1 );
    }

    public override void InfillInternalData( DataProvider pDataProvider, int OffsetInDataStreamOnStartOfRecord, MellaRio.ExcelVersion iVer )
    {
        // Only bits 0 and 1 survive, so the word written next is at most 3; the WriteBit calls
        // after it then overwrite those two bits with the flag fields, which take precedence over
        // whatever the word held.
        m_grbitData &= 3;
        pDataProvider.WriteUInt16( OffsetInDataStreamOnStartOfRecord, m_index );
        pDataProvider.WriteUInt16( OffsetInDataStreamOnStartOfRecord + 2, m_grbitData );
        pDataProvider.WriteBit( OffsetInDataStreamOnStartOfRecord + 2, m_bFDeleted, 0 );
        pDataProvider.WriteBit( OffsetInDataStreamOnStartOfRecord + 2, m_bFBarDelete, 1 );
        // Records the fixed 4-byte length, the same value GetRecordSize returns.
        m_iLength = LENGTH_REC_TOTAL_SIZE;
    }

    public override int GetRecordSize( MellaRio.ExcelVersion iVer )
    {
        return LENGTH_REC_TOTAL_SIZE;
    }
}
