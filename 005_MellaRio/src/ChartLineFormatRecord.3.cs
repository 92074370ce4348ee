/*
 * Reads and writes a two-byte chart line record. ParseStructure reads the 16-bit word at the
 * offset into m_fillPattern, and also reads bit positions 0, 1 and 2 of that same word into three
 * flags. InfillInternalData masks the word, writes it, writes the three flags at the same offset,
 * and then records the length. FillPattern can only be read, while the three flags can be changed
 * through their properties before writing.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecordPos(TBIFFRecord.ChartLine)]
internal partial class ChartLineFormatRecord
:	BiffRecordRaw, ILineFormat, IRecordStorage
{
    /// <summary>
    /// Record body size in bytes, returned by GetStoreSize and stored as the length after writing.
    /// </summary>
    private const Int32 iconst = 2;

	[FieldDescription(0, 2)]
	private UInt16 m_fillPattern;
	
	#region Fields
	
	[FieldDescription(0, 0, TFieldType.Bit)]
	private bool linePaletteResets;
	
	[FieldDescription(0, 1, TFieldType.Bit)]
	private bool bAuto;

	[FieldDescription(0, 2, TFieldType.Bit)]
	private bool bDrawTck;
	
	#endregion
	
	#region Constructors
    public ChartLineFormatRecord()
	    : base()
	{
	}

	public ChartLineFormatRecord(System.IO.Stream iStream, out int iStreamPos):
        base(iStream, out iStreamPos)
	{
	}

	public ChartLineFormatRecord(int iLength)
		: base(iLength)
	{

	}


	#endregion
	
	#region Infrastructure
	public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iSize, ExcelVersion iVersion)
	{
		m_fillPattern = iDataProvider.ReadUInt16(iOffset);
		linePaletteResets = iDataProvider.ReadBit(iOffset, 0);
		bAuto = iDataProvider.ReadBit(iOffset, 1);
		bDrawTck = iDataProvider.ReadBit(iOffset, 2);
	}

	public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
	{
        // Keeps only the low three bits, so any higher bits read in are dropped on write; for
        // example, 0x00FF becomes 0x0007.
        m_fillPattern &= 0x7;
		iDataProvider.WriteUInt16(iOffset, m_fillPattern);
        iDataProvider.WriteBit(iOffset, linePaletteResets, 0);
        iDataProvider.WriteBit(iOffset, bAuto, 1);
        iDataProvider.WriteBit(iOffset, bDrawTck, 2);
		// Sets the length to match GetStoreSize, so the stored size and the written size agree.
		m_iLength = iconst;
	}

	public override int GetStoreSize(ExcelVersion xls)
	{
		return iconst;
	}

    int IRecordStorage.GetStoreSize(ExcelVersion xls)
    {
        return GetStoreSize(xls);
    }
	#endregion
	
	#region IChartLineFormatter methods
	
	/// <summary>
	/// Has no setter, so this value changes only through ParseStructure and the mask applied in
	/// InfillInternalData.
	/// </summary>
	public ushort FillPattern
	{
		get { return m_fillPattern; }
	}
	
	public bool LinePaletteResets
	{
		get { return linePaletteResets; }
        set { linePaletteResets = value; }
	}
	
	public bool Auto
	{
		get { return bAuto; }
        set { bAuto = value; }
	}		
	
	public bool DrawTickLabels
	{
		get { return bDrawTck; }
        set { bDrawTck = value; }
	}
	
	#endregion

}
