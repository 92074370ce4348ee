/*
 * Reads and writes a sheet-window record of up to 18 bytes: a 16-bit option word, the top visible
 * row and left column, a 32-bit header color, then optionally two zoom values and a 32-bit
 * reserved value. ParseStructure fills the fields from a DataProvider in that order and remembers
 * the parsed length. InfillInternalData writes them back in the same order, adding the optional
 * tail only when the length exceeds the fixed 10 bytes. GetStoreSize4 reports the remembered
 * length, or 18 when none was stored. Each boolean property toggles one bit of the option word.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.WindowTwo)]
internal class WindowTwoRecord : BiffRecordRaw, IRecordStorage
{
	#region Fields
	/// <summary>
	/// 18 is the fixed 10 bytes plus two 2-byte zooms (14) plus the 4-byte reserved value.
	/// </summary>
	private const int DEF_RECORD_SIZE = 18;
	/// <summary>
	/// Sum of the fields that are always present: flags 2, row 2, column 2 and header color 4.
	/// </summary>
	internal const int FixedRecordSize = 10;
	[FieldLayout( 2, 2 )]
	private ushort m_topRow;
	[FieldLayout( 4, 2 )]
	private ushort m_leftCol;
	/// <summary>
	/// Only read or written when the length passes FixedRecordSize; otherwise it keeps its previous
	/// value.
	/// </summary>
	private ushort m_iPageBreakZoom;
	private ushort m_iNormalZoom;
	/// <summary>
	/// Carried through from parse to write unchanged, with no property exposing it.
	/// </summary>
	private int m_iReserved;
	/// <summary>
	/// Zero until ParseStructure runs or the setter is used; GetStoreSize4 treats zero or a
	/// negative value as "use the default size".
	/// </summary>
	private int m_iStoredLength;
	[FieldLayout( 6, 4, true )]
	private int m_iHeaderColor = 64;
	#endregion

	#region Properties
	public ushort TopRow
	{
		get { return m_topRow; }
		set { m_topRow = value; }
	}

	public ushort LeftColumn
	{
		get { return m_leftCol; }
		set { m_leftCol = value; }
	}

	public int HeaderColor
	{
		get { return m_iHeaderColor; }
		set { m_iHeaderColor = value; }
	}
	#endregion

	#region Flags
	/// <summary>
	/// The defaults give an option word of 0x00B6 (0x02 + 0x04 + 0x10 + 0x20 + 0x80), so a new
	/// record has the GridLinesVisible, RowColHeadersVisible, ZerosVisible, DefaultHeader and
	/// Outline bits set.
	/// </summary>
	[FieldLayout( 0, 2 )]
	private WindowOptions m_eFlags = WindowOptions.GridLinesVisible |
		 WindowOptions.RowColHeadersVisible |
		 WindowOptions.ZerosVisible |
		 WindowOptions.DefaultHeader |
		 WindowOptions.Outline;

	#region Properties
	/// <summary>
	/// This and the following properties each test one bit with a mask and set or clear only that
	/// bit, leaving the rest of the option word as it is.
	/// </summary>
	public bool FormulaBarVisible
	{
		get { return ( m_eFlags & WindowOptions.FormulaBarVisible ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.FormulaBarVisible;
			else
				m_eFlags &= ~WindowOptions.FormulaBarVisible;
		}
	}

	public bool GridLinesVisible
	{
		get { return ( m_eFlags & WindowOptions.GridLinesVisible ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.GridLinesVisible;
			else
				m_eFlags &= ~WindowOptions.GridLinesVisible;
		}
	}

	public bool RowColHeadersVisible
	{
		get { return ( m_eFlags & WindowOptions.RowColHeadersVisible ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.RowColHeadersVisible;
			else
				m_eFlags &= ~WindowOptions.RowColHeadersVisible;
		}
	}

	public bool Frozen
	{
		get { return ( m_eFlags & WindowOptions.Frozen ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.Frozen;
			else
				m_eFlags &= ~WindowOptions.Frozen;
		}
	}

	public bool ZerosVisible
	{
		get { return ( m_eFlags & WindowOptions.ZerosVisible ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.ZerosVisible;
			else
				m_eFlags &= ~WindowOptions.ZerosVisible;
		}
	}

	public bool DefaultHeader
	{
		get { return ( m_eFlags & WindowOptions.DefaultHeader ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.DefaultHeader;
			else
				m_eFlags &= ~WindowOptions.DefaultHeader;
		}
	}

	public bool Arabic
	{
		get { return ( m_eFlags & WindowOptions.Arabic ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.Arabic;
			else
				m_eFlags &= ~WindowOptions.Arabic;
		}
	}

	public bool Outline
	{
		get { return ( m_eFlags & WindowOptions.Outline ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.Outline;
			else
				m_eFlags &= ~WindowOptions.Outline;
		}
	}

	public bool FrozenNoSplit
	{
		get { return ( m_eFlags & WindowOptions.FrozenNoSplit ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.FrozenNoSplit;
			else
				m_eFlags &= ~WindowOptions.FrozenNoSplit;
		}
	}

	public bool Selected
	{
		get { return ( m_eFlags & WindowOptions.Selected ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.Selected;
			else
				m_eFlags &= ~WindowOptions.Selected;
		}
	}

	public bool Paged
	{
		get { return ( m_eFlags & WindowOptions.Paged ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.Paged;
			else
				m_eFlags &= ~WindowOptions.Paged;
		}
	}

	public bool SecondaryLayoutView
	{
		get { return ( m_eFlags & WindowOptions.SecondaryLayoutView ) != 0; }
		set
		{
			if ( value )
				m_eFlags |= WindowOptions.SecondaryLayoutView;
			else
				m_eFlags &= ~WindowOptions.SecondaryLayoutView;
		}
	}

	/// <summary>
	/// Returns the raw option word with all 16 bits, including any bit read from the file that has
	/// no enum member, since the cast keeps every bit.
	/// </summary>
	public ushort GetOptions()
	{
		return (ushort) m_eFlags;
	}
	#endregion
	#endregion

	#region IRecord Members

	public override int GetFixedSize()
	{
		return FixedRecordSize;
	}

	public override int GetDefaultSize()
	{
		return DEF_RECORD_SIZE;
	}

	#endregion

	#region Properties

	internal int StoredLength
	{
		get { return m_iStoredLength; }
		set { m_iStoredLength = value; }
	}

	internal ushort NormalZoom
	{
		get { return m_iNormalZoom; }
		set { m_iNormalZoom = value; }
	}

	internal ushort PageBreakZoom
	{
		get { return m_iPageBreakZoom; }
		set { m_iPageBreakZoom = value; }
	}

	#endregion

	#region Methods

	public WindowTwoRecord()
		: base()
	{
	}

	public WindowTwoRecord( Stream iStream, out int iRecordType )
		: base( iStream, out iRecordType )
	{
	}

	public WindowTwoRecord( int iLength )
		: base( iLength )
	{
	}
	#endregion

	#region Parsing

	public override void ParseStructure( DataProvider iProvider, int iOffset, int iLength, ExcelVersion iVersion )
	{
		// Fields are read in stored order, and each offset advance matches the width of the value
		// just read, so changing one width shifts every field after it.
		m_eFlags = (WindowOptions) iProvider.ReadUInt16( iOffset );
		iOffset += 2;
		m_topRow = iProvider.ReadUInt16( iOffset );
		iOffset += 2;
		m_leftCol = iProvider.ReadUInt16( iOffset );
		iOffset += 2;
		m_iHeaderColor = iProvider.ReadInt32( iOffset );
		iOffset += 4;

		// The tail is optional: a length above 10 means the zooms are present, and above 14 means
		// the reserved int is too. For example, a 14-byte record reads both zooms but leaves
		// m_iReserved as it was.
		if ( m_iLength > FixedRecordSize )
		{
			m_iPageBreakZoom = iProvider.ReadUInt16( iOffset );
			iOffset += 2;
			m_iNormalZoom = iProvider.ReadUInt16( iOffset );
			iOffset += 2;
		}

		if ( m_iLength > FixedRecordSize + 4 )
		{
			m_iReserved = iProvider.ReadInt32( iOffset );
		}

		// Remembered so that GetStoreSize4 reports the same size when the record is written back.
		m_iStoredLength = m_iLength;
	}

	public override void InfillInternalData( DataProvider iProvider, int iOffset, ExcelVersion iVersion )
	{
		// The length is set before writing so that the same tail checks used in parsing decide
		// which optional fields are written.
		m_iLength = GetStoreSize( iVersion );

		iProvider.WriteUInt16( iOffset, (ushort) m_eFlags );
		iOffset += 2;

		iProvider.WriteUInt16( iOffset, m_topRow );
		iOffset += 2;
		iProvider.WriteUInt16( iOffset, m_leftCol );
		iOffset += 2;
		iProvider.WriteInt32( iOffset, m_iHeaderColor );
		iOffset += 4;

		if ( m_iLength > FixedRecordSize )
		{
			iProvider.WriteUInt16( iOffset, m_iPageBreakZoom );
			iOffset += 2;
			iProvider.WriteUInt16( iOffset, m_iNormalZoom );
			iOffset += 2;
		}

		if ( m_iLength > FixedRecordSize + 4 )
		{
			iProvider.WriteInt32( iOffset, m_iReserved );
		}
	}

	public override int GetStoreSize4( ExcelVersion iVersion )
	{
		// For example, a parsed 10-byte record reports 10, while a record from the parameterless
		// constructor still holds 0 and reports 18.
		if ( m_iStoredLength <= 0 )
		{
			return DEF_RECORD_SIZE;
		}
		else
		{
			return m_iStoredLength;
		}
	}
	#endregion

	#region inner types

	/// <summary>
	/// The enum is backed by ushort, so casting to and from the 2-byte option word loses no bits.
	/// </summary>
	[Flags]
	private enum WindowOptions : ushort
	{
		FormulaBarVisible = 0x0001,
		GridLinesVisible = 0x0002,
		RowColHeadersVisible = 0x0004,
		Frozen = 0x0008,
		ZerosVisible = 0x0010,
		DefaultHeader = 0x0020,
		Arabic = 0x0040,
		Outline = 0x0080,
		FrozenNoSplit = 0x0100,
		Selected = 0x0200,
		Paged = 0x0400,
		SecondaryLayoutView = 0x0800
	}

	#endregion
}
