/*
 * Reads and writes a 16-byte chart area format record holding two 4-byte colors, a pattern, a flag
 * word with two bit options, and two 2-byte color indices. ParseStructure reads these in layout
 * order from the provider, advancing a local offset. InfillInternalData writes them back in the
 * same order. The background color getter passes the stored integer through DefaultColors.faa, and
 * the writer does the same for both colors. The parser, by contrast, stores the raw bytes as an
 * ARGB value.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Area Format Structure
/// </summary>
[RecordType(TBIFFRecord.ChartAreaFormat)]
[System.CLSCompliant(false)]
internal partial class ChartAreaFormatRecord : BiffRecordRaw, IRecordStorage
{
	#region Consts

	/// <summary>
	/// 16 bytes = 4 + 4 for the colors, plus 2 each for the pattern, the flags and the two indices.
	/// </summary>
	public const int RecordLength = 0x0010;

	#endregion

	#region Fields
	[FieldLayout(0, 4, true)]
	private Int32 m_iForegroundColor;

	[FieldLayout(4, 4, true)]
	private Int32 m_iBackgroundColor;

	[FieldLayout(8, 2)]
	private UInt16 m_iPattern;

	[FieldLayout(10, 2)]
	private UInt16 m_Flags;

	/// <summary>
	/// The initializer only matters for a record that is never parsed, since ParseStructure
	/// overwrites it from bit 0.
	/// </summary>
	[FieldLayout(10, 0, TFieldType.Bit)]
	private bool m_bPatternState = true;

	[FieldLayout(10, 1, TFieldType.Bit)]
	private bool m_bSwapColors;

	[FieldLayout(12, 2)]
	private UInt16 m_iForegroundIndex;

	[FieldLayout(14, 2)]
	private UInt16 m_iBackgroundIndex;

	#endregion // Fields

	#region Propertie

	/// <summary>
	/// Foreground color
	/// </summary>
	public Int32 GetFirstColor()
	{
		return m_iForegroundColor;
	}

	public void SetFirstColor(Int32 value)
	{
		if (value != m_iForegroundColor)
			m_iForegroundColor = value;
	}

	/// <summary>
	/// Background color
	/// </summary>
	public Color GetSecondColor()
	{
		return DefaultColors.faa(m_iBackgroundColor);
	}

	public void SetSecondColor(Color value)
	{
		// The mask drops the alpha byte, so opaque red 0xFFFF0000 is stored as 0x00FF0000.
		int iColor = value.ToArgb() & 0x00FFFFFF;
		if (iColor != m_iBackgroundColor)
			m_iBackgroundColor = iColor;
	}

	/// <summary>
	/// Pattern
	/// </summary>
	public ExcelPatternType GetPatternType()
	{
		return (ExcelPatternType)m_iPattern;
	}

	public void SetPatternType(ExcelPatternType value)
	{
		m_iPattern = (UInt16)value;
	}

	public UInt16 GetAreaOptions()
	{
		return m_Flags;
	}

	public ExcelColors GetForegroundColorCode()
	{
		return (ExcelColors)m_iForegroundIndex;
	}

	public void SetForegroundColorCode(ExcelColors value)
	{
		UInt16 iTemp = (UInt16)value;
		if (iTemp != m_iForegroundIndex)
		{
			m_iForegroundIndex = iTemp;
		}
	}

	public ExcelColors GetBackgroundColorCode()
	{
		return (ExcelColors)m_iBackgroundIndex;
	}

	public void SetBackgroundColorCode(ExcelColors value)
	{
		UInt16 iTemp = (UInt16)value;
		if (iTemp != m_iBackgroundIndex)
		{
			m_iBackgroundIndex = iTemp;
		}
	}

	public bool GetFirstOption()
	{
		return m_bPatternState;
	}

	public void SetFirstOption(bool value)
	{
		m_bPatternState = value;
	}

	public bool GetSecondOption()
	{
		return m_bSwapColors;
	}

	public void SetSecondOption(bool value)
	{
		m_bSwapColors = value;
	}

	public override int GetRecordLength()
	{
		return RecordLength;
	}

	public override int GetDataLength()
	{
		return RecordLength;
	}

	#endregion // Properties

	#region Override Methods
	public override int GetStoreSize(ExcelVersion version)
	{
		return ChartAreaFormatRecord.RecordLength;
	}

	/// <summary>
	/// Reads three bytes as red, green and blue with alpha forced to 255, then skips a fourth byte,
	/// so value advances by 4. For example, bytes 10 20 30 00 (hex) give 0xFF102030, which is a
	/// negative Int32.
	/// </summary>
	private int GetColor(DataProvider provider, ref int value)
	{
		Color color = System.Drawing.Color.FromArgb(255,
			provider.ReadByte(value++),
			provider.ReadByte(value++),
			provider.ReadByte(value++));
		value++;

		return color.ToArgb();
	}

	/// <summary>
	/// Writes the red, green and blue of DefaultColors.faa applied to the stored color value, then
	/// a zero byte, advancing value by 4 to match the layout GetColor reads.
	/// </summary>
	private void SetColor(DataProvider provider, ref int value, int iPos)
	{
		Color color = DefaultColors.faa(iPos);

		provider.WriteByte(value++, color.R);
		provider.WriteByte(value++, color.G);
		provider.WriteByte(value++, color.B);
		provider.WriteByte(value++, 0x00);
	}


	/// <summary>
	/// Parse any record structure
	/// </summary>
	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		this.m_iForegroundColor = GetColor(provider, ref iOffset);
		this.m_iBackgroundColor = GetColor(provider, ref iOffset);

		m_iPattern = provider.ReadUInt16(iOffset);
		iOffset += 2;

		// The whole flag word is kept, and bits 0 and 1 are also copied into their own booleans.
		m_Flags = provider.ReadUInt16(iOffset);
		m_bPatternState = provider.ReadBit(iOffset, 0);
		m_bSwapColors = provider.ReadBit(iOffset, 1);
		iOffset += 2;

		m_iForegroundIndex = provider.ReadUInt16(iOffset);
		iOffset += 2;

		m_iBackgroundIndex = provider.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// Every flag bit except bits 0 and 1 is cleared before writing. Those two bits are then
		// rewritten from the boolean fields, so the booleans win over whatever m_Flags held.
		m_Flags &= 0x0003;
		// The written length is always 16, whatever the version.
		m_iLength = GetStoreSize(version);

		this.SetColor(provider, ref iOffset, m_iForegroundColor);
		this.SetColor(provider, ref iOffset, m_iBackgroundColor);

		provider.WriteUInt16(iOffset, m_iPattern);
		iOffset += 2;

		provider.WriteUInt16(iOffset, m_Flags);
		provider.WriteBit(iOffset, m_bPatternState, 0);
		provider.WriteBit(iOffset, m_bSwapColors, 1);
		iOffset += 2;

		provider.WriteUInt16(iOffset, m_iForegroundIndex);
		iOffset += 2;

		provider.WriteUInt16(iOffset, m_iBackgroundIndex);
	}

	#endregion // Override
	#region IRecordStorage interface
	/// <summary>
	/// Constructor. Creates the empty record if the size is known.
	/// </summary>
	/// <param name="iSize"></param>
	public ChartAreaFormatRecord(int iSize)
		: base(iSize)
	{
	}

	/// <summary>
	/// Creates an empty object.
	/// </summary>
	public ChartAreaFormatRecord()
		: base()
	{
	}

	/// <summary>
	/// Constructor. Create this record from the RAW data.
	/// </summary>
	/// <param name="stream">Stream with this record data inside.</param>
	/// <param name="iReadBytes">An output parameter, it is the number of bytes actually read from the stream.</param>
	public ChartAreaFormatRecord(System.IO.Stream stream, out int iReadBytes)
		: base(stream, out iReadBytes)
	{
	}
	#endregion // IRecordStorage interface
}
