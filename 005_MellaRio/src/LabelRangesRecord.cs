using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Summary description for LABELRANGES.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.LabelRanges)]
internal class LabelRangesRecord : BiffRecordBase3
{
	#region Vars
	/// <summary>
	/// Count of column ranges
	/// </summary>
    [CLSCompliant(false)]
    protected ushort iRowColOffset;

	/// <summary>
	/// Array of column ranges
	/// </summary>
    [CLSCompliant(false)]
	protected TAddr[] iColRanges;

	/// <summary>
	/// Count of row ranges
	/// </summary>
    [CLSCompliant(false)]
    protected ushort iRowCount;

	/// <summary>
	/// Array of row ranges
	/// </summary>
    [CLSCompliant(false)]
	protected TAddr[] iRowRanges;

	#endregion

	public LabelRangesRecord() : base()
	{

	}
	/// <summary>
	/// Constructor for invocation from excel
	/// </summary>
	/// <param name="input">Stream to read from</param>
	/// <param name="outOffset">Byte offset of record data</param>
	public LabelRangesRecord( Stream input, out int outOffset ) : base( input, out outOffset )
	{

	}

	/// <summary>
	/// Constructor for adding new record
	/// </summary>
	/// <param name="offset">Byte offset of record data</param>
	public LabelRangesRecord( int offset ) : base( offset )
	{

	}

	#region Properties

    /// <summary>
    /// Gets the number of column ranges
    /// </summary>
    [CLSCompliant(false)]
    public ushort RangeCount { get { return iRowColOffset; } }
    /// <summary>
    /// Gets the array of column ranges
    /// </summary>
    [CLSCompliant(false)]
    public TAddr[] Ranges { get { return iColRanges; } set { iColRanges = value; iRowColOffset = (ushort)(value == null ? 0 : value.Length); } }
    /// <summary>
    /// Gets the number of row ranges
    /// </summary>
    [CLSCompliant(false)]
    public ushort ExtraRangeCount { get { return iRowCount; } }
    /// <summary>
    /// Gets the array of row ranges
    /// </summary>
    [CLSCompliant(false)]
    public TAddr[] ExtraRanges { get { return iRowRanges; } set { iRowRanges = value; iRowCount = (ushort)(value == null ? 0 : value.Length); } }

    /// <summary>
    /// Gets size of the field.
    /// </summary>
    public override int FieldSize
    {
        get { return 4; }
    }

	#endregion

	#region Public methods

	public override void ReadBody()
	{
		PrepareData();

        iColRanges = new TAddr[iRowColOffset];

		// Move pointer to data body
		int offset = 2;

		int index;

		// Info about columns
        for (index = 0; index < iRowColOffset; index++)
		{
			iColRanges[index] = GetAddr( offset );
			offset += 8;
		}

		// Info about rows
        iRowCount = ReadUInt16(offset);
        iRowRanges = new TAddr[iRowCount];
        offset += 2;

        for (index = 0; index < iRowCount; index++)
		{
            iRowRanges[index] = GetAddr(offset);
			offset += 8;
		}

        if (offset != m_iLength)
            throw new InvalidRecordException();
	}

	public override void WriteBody(ExcelVersion version)
	{
		PrepareData();

		// Move pointer to data body
		int offset = 2;

		// Info about columns
        for (int i = 0; i < iRowColOffset; i++)
		{
			SetAddr( offset, iColRanges[i] );
			offset += 8;
		}

        this.WriteUInt16(offset, iRowCount);
		offset += 2;

		// Info about rows
        for (int i = 0; i < iRowCount; i++)
        {
            SetAddr(offset, iRowRanges[i]);
            offset += 8;
        }
	}

	#endregion
}
