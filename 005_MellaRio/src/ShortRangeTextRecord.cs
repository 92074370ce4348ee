/*
 * Reads and writes a record made of seven 16-bit values at offsets 0 to 12, followed by optional
 * text at offset 14. The properties map onto inherited fields. TextLength is read-only and the
 * Text setter keeps it in step. ReadFields and Serialize use the same offsets, and a length of
 * 0xFFFF stands for no text.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.DataItem)]
[CLSCompliant(false)]
internal partial class ShortRangeTextRecord : BiffRecordBase2
{
	#region Constructors
	public ShortRangeTextRecord():base()
	{
		// 0xFFFF marks "no text", matching the null case in the Text setter and in ReadFields.
		m_iRemainingLines = 0xFFFF;
	}
	public ShortRangeTextRecord( int iInitValue ):base(iInitValue)
	{
		m_iRemainingLines = 0xFFFF;
	}
	#endregion

	#region Properties
	public ushort RowFirst
	{
		get
		{
			return m_iEnumerationType;
		}
		set
		{
			m_iEnumerationType = value;
		}
	}

	public ushort RowLast
	{
		get
		{
			return m_iCountTotalLinesSheet;
		}
		set
		{
			m_iCountTotalLinesSheet = value;
		}
	}

	public ushort ColumnFirst
	{
		get
		{
			return m_iIndexFreeSpace;
		}
		set
		{
			m_iIndexFreeSpace = value;
		}
	}

	public ushort ColumnLast
	{
		get
		{
			return m_iTotalLinesFreeSpace;
		}
		set
		{
			m_iTotalLinesFreeSpace = value;
		}
	}

	public ushort Flags
	{
		get
		{
			return m_iIndexRowContinue;
		}
		set
		{
			m_iIndexRowContinue = value;
		}
	}

	public ushort Options
	{
		get
		{
			return m_iAvailableLines;
		}
		set
		{
			m_iAvailableLines = value;
		}
	}

	public ushort TextLength
	{
		get
		{
			return m_iRemainingLines;
		}
	}

	public string Text
	{
		get
		{
			return m_strNameBook;
		}
		set
		{
			m_strNameBook = value;
			if (value == null)
			{
				m_iRemainingLines = 0xFFFF;
			}
			else
			{
				// The stored length is the string's character count, so "abc" gives 3.
				m_iRemainingLines = (ushort)(value.Length);
			}
		}
	}
	#endregion

	public override void ReadFields()
	{
		m_iEnumerationType = ReadUInt16( 0 );
		m_iCountTotalLinesSheet = ReadUInt16( 2 );
		m_iIndexFreeSpace = ReadUInt16( 4 );
		m_iTotalLinesFreeSpace = ReadUInt16( 6 );
		m_iIndexRowContinue = ReadUInt16( 8 );
		m_iAvailableLines = ReadUInt16( 10 );
		m_iRemainingLines = ReadUInt16( 12 );
		// A length of 0xFFFF gives null text, and nothing is read at offset 14.
		if ( m_iRemainingLines == 0xFFFF )
			m_strNameBook = null;
		else
			m_strNameBook = ReadString( 14, m_iRemainingLines );
	}

	public override void Serialize( ExcelVersion version )
	{
		// The fixed header is 14 bytes, holding seven ushorts at offsets 0 through 12.
		m_iLength = 14;
		m_data = new byte[m_iLength];

		this.SetUInt16(0, m_iEnumerationType);
		this.SetUInt16(2, m_iCountTotalLinesSheet);
		this.SetUInt16(4, m_iIndexFreeSpace);
		this.SetUInt16(6, m_iTotalLinesFreeSpace);
		this.SetUInt16(8, m_iIndexRowContinue);
		this.SetUInt16(10, m_iAvailableLines);
		this.SetUInt16(12, m_iRemainingLines);

		if ( m_strNameBook != null )
		{
			// Growth is enabled before appending the text after the header, and m_iLength then
			// adds the size that GetStringSize reports.
			AutoGrowData = true;
			m_iLength += GetStringSize(m_iLength, m_strNameBook, false, true );
		}
	}
}
