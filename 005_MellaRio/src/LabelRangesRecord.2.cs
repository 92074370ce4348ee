using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// LabelRanges record
/// </summary>
[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.LabelRanges)]
internal class LabelRangesRecord : BiffRecord2
{
    private ushort labelCount;
    private TAddr[] labelAddressRows;
    private ushort labelAddressCountInColumns;
    private TAddr[] labelAddressColumns;

	#region Properties
	/// <summary>
	/// Gets number of cell ranges.
	/// </summary>
    public ushort CellRangeCount 
    {
        get { return labelCount; }
    }
	/// <summary>
	/// Gets or sets array of cell ranges.
	/// </summary>
    public TAddr[] CellRanges         
    {
        get 
        { 
            return labelAddressRows; 
        }
        set
        {
            labelAddressRows = value;
            labelCount = (ushort)(value == null ? 0 : value.Length);
        }
    }
    /// <summary>
    /// Gets number of extra ranges.
    /// </summary>
    public ushort ExtraRangeCount
    {
        get { return labelAddressCountInColumns; }
    }
    /// <summary>
    /// Gets or sets array of extra ranges.
    /// </summary>
    public TAddr[] ExtraRanges
    {
        get
        {
            return labelAddressColumns;
        }
        set
        {
            labelAddressColumns = value;
            labelAddressCountInColumns = (ushort)(value == null ? 0 : value.Length);
        }
    }

    public override int DataSize
    {
        get { return 4; }
    }
	#endregion

	#region Constructors
	/// <summary>
	/// Constructor
	/// </summary>
	public LabelRangesRecord()
	{
	}

	/// <summary>
	/// Opens record from stream
	/// </summary>
	/// <param name="stream">Stream to open from</param>
	/// <param name="bytesRead">Gets number of bytes were read from stream</param>
	public LabelRangesRecord(Stream stream, out int bytesRead)
		: base(stream, out bytesRead)
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="id">id of record that is being created</param>
	public LabelRangesRecord(int id)
		: base(id)
	{
	}
	#endregion

	#region Methods
	/// <summary>
	/// Reads ranges from the record data
	/// </summary>
	public override void ReadRanges()
	{
        InitializeData();

        labelAddressRows = new TAddr[labelCount];
        int iPos = 2;

        for (int i = 0; i < labelCount; i++)
        {
            labelAddressRows[i] = GetTAddr(iPos);
            iPos += 8;
        }

        labelAddressCountInColumns = GetUInt16(iPos);

        labelAddressColumns = new TAddr[labelAddressCountInColumns];
        iPos += 2;

        for (int i = 0; i < labelAddressCountInColumns; i++)
        {
            labelAddressColumns[i] = GetTAddr(iPos);
            iPos += 8;
        }

        if (iPos != m_iLength)
        {
            throw new RecordFormatException();
        }
	}

	/// <summary>
	/// Saves data to the provider
	/// </summary>
	/// <param name="version">Excel file version</param>
	public override void WriteRanges(ExcelVersion version)
	{
        InitializeData();

		int iOffset = 2;

        for (int i = 0; i < labelCount; i++)
        {
            SetNumber(iOffset, labelAddressRows[i]);
            iOffset += 8;
        }

        SetNumber(iOffset, labelAddressCountInColumns);
        iOffset += 2;

        for (int i = 0; i < labelAddressCountInColumns; i++)
        {
            SetNumber(iOffset, labelAddressColumns[i]);
            iOffset += 8;
        }
	}
	#endregion
}
