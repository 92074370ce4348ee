using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Chart data record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartDat)]
internal class ChartDataRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants
	private const int iSize = 2;
	#endregion

    #region Fields

    [FieldLayout( 0, 2 )]
    private ushort m_usOptions;

    [FieldLayout(0, 0, TFieldType.Bit)]
    private bool m_bVisible;

    [FieldLayout(0, 1, TFieldType.Bit)]
    private bool m_bLocked;

    [FieldLayout(0, 2, TFieldType.Bit)]
    private bool m_bSmoothed;

    [FieldLayout(0, 3, TFieldType.Bit)]
    private bool m_bInverted;
    #endregion

    #region Properties
    /// <summary>
    /// Gets the option flags.
    /// </summary>
    public ushort Options
    {
        get { return m_usOptions; }
    }

    public bool IsVisible
    {
        get { return m_bVisible; }
        set { m_bVisible = value; }
    }

    public bool IsLocked
    {
        get { return m_bLocked; }
        set { m_bLocked = value; }
    }

    public bool IsSmoothed
    {
        get { return m_bSmoothed; }
        set { m_bSmoothed = value; }
    }

    public bool IsInverted
    {
        get { return m_bInverted; }
        set { m_bInverted = value; }
    }
    #endregion

    #region Constructors
	/// <summary>
	/// Creates a new <see cref="ChartDataRecord"/>
	/// </summary>
	public ChartDataRecord() {}
	/// <summary>
	/// Creates a new <see cref="ChartDataRecord"/>
	/// </summary>		
	public ChartDataRecord( Stream stream, out int iLength ) : base( stream, out iLength ) {}
	/// <summary>
	/// Creates a new <see cref="ChartDataRecord"/>
	/// </summary>		
	public ChartDataRecord( int iLength ) : base( iLength ) {}
	#endregion

	#region Parsing
    /// <summary>
    /// Parses the stream specific implementation.
    /// </summary>
    public override void ParseStructure( DataProvider data, int iOffset, int iLength, ExcelVersion version )
    {
		m_usOptions = data.ReadUInt16( iOffset );
		m_bVisible = data.ReadBit( iOffset, 0 );
		m_bLocked = data.ReadBit( iOffset, 1 );
		m_bSmoothed = data.ReadBit( iOffset, 2 );
		m_bInverted = data.ReadBit( iOffset, 3 );
    }
	#endregion

    #region Serialization

    /// <summary>
    /// Fills the data buffer with the record's content.
	/// </summary>		
    /// <param name="data">Data buffer.</param>
	/// <param name="offset">Record offset in the storage.</param>		
	public override void InfillInternalData( DataProvider data, int offset, ExcelVersion version )
    {
		m_usOptions &= 0xF;

		data.WriteUInt16( offset, m_usOptions );
		data.WriteBit( offset, m_bVisible, 0 );
		data.WriteBit( offset, m_bLocked, 1 );
		data.WriteBit( offset, m_bSmoothed, 2 );
		data.WriteBit( offset, m_bInverted, 3 );
		m_iLength = iSize;
    }

    #endregion

    #region Size

    /// <summary>
    /// Returns the size of the record.
    /// </summary>
    /// <param name="version">Excel version.</param>
    /// <returns></returns>
    public override int GetDataSize(ExcelVersion version)
    {
        return iSize;
    }
    #endregion
}
