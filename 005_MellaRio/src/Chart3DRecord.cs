/*
 * Reads and writes the 14-byte record that holds a 3D chart's rotation, elevation, height and
 * depth percentages, gap sizes and a 16-bit option word. ParseStructure fills the fields from a
 * DataProvider in offset order, and InfillInternalData writes them back in the same order. Five
 * boolean fields mirror bits of the option word: on write, the booleans override those bits. The
 * Rotation and Elevation setters check ranges and clear their dirty flags. The == operator
 * compares records by their settings rather than by reference.
 */
using System ;
using Spire . Xls ;
using Spire . Xls . Core . Parser . Biff_Records ;
using Spire . Xls . Core . Spreadsheet . Collections ;

/// <summary>
/// This record contains the rotation and elevation settings of a 3D chart.
/// </summary>
[ CLSCompliant ( false ) ]
[ RecordType ( TBIFFRecord . Chart3D ) ]
internal class Chart3DRecord : BiffRecordRaw , IRecordStorage
{
	#region Fields
	/// <summary>
	/// Six 2-byte values at offsets 0 to 10 plus the 2-byte option word at offset 12 give 14 bytes,
	/// the same literal that GetStoreSize12 returns.
	/// </summary>
	private const int DEF_RECORD_SIZE = 14;

	// Rotation around the vertical axis in degrees
		// Range: 0-360
	[ RecordField ( 0 , 2 ) ]
	private ushort m_rotation = 20;

	// Elevation above the horizontal plane in degrees
		// Range: -90-90
	[ RecordField ( 2 , 2 , true ) ]
	private short m_elevation = 15;

	[ RecordField ( 4 , 2 ) ]
	private ushort m_heightPercent = 30;

	[ RecordField ( 6 , 2 ) ]
	private ushort m_depthPercent = 100;

	[ RecordField ( 8 , 2 ) ]
	private ushort m_gapWidth = 100;

	[ RecordField ( 10 , 2 ) ]
	private ushort m_gapDepth = 150;

	/// <summary>
	/// These bit fields and m_options all map to the one 16-bit word at offset 12; bit 3 of that
	/// word has no boolean of its own.
	/// </summary>
	[ RecordField ( 12 , 0 , TFieldType . Bit ) ]
	private bool m_rightAngleAxes;

	[ RecordField ( 12 , 1 , TFieldType . Bit ) ]
	private bool m_autoScale;

	[ RecordField ( 12 , 2 , TFieldType . Bit ) ]
	private bool m_hasPerspective = true;

	[ RecordField ( 12 , 4 , TFieldType . Bit ) ]
	private bool m_flag4 = true;

	[ RecordField ( 12 , 5 , TFieldType . Bit ) ]
	private bool m_autoLayout;

	[ RecordField ( 12 , 2 ) ]
	private ushort m_options = 0;
	#endregion

	#region Fields
	/// <summary>
	/// Both dirty flags start true and are cleared only by a successful Rotation or Elevation set,
	/// or by assigning RotationDirty or ElevationDirty; parsing does not touch them.
	/// </summary>
	private bool m_elevationDirty = true ;

	private bool m_rotationDirty = true ;
	#endregion

	#region Constructor
	public Chart3DRecord (  )
	{
	}

	public Chart3DRecord ( System . IO . Stream stream, out int itemSize )
		: base ( stream , out itemSize )
	{
	}

	public Chart3DRecord ( int iReserve ) : base ( iReserve )
	{
	}
	#endregion

	#region Methods
	public override int GetStoreSize12 ( ExcelVersion version )
	{
		return 14 ;
	}

	/// <summary>
	/// Each value advances the offset by 2 bytes, but the offset is not advanced after the option
	/// word, so the five ReadBit calls read bits of that same word; m_options keeps the whole raw
	/// word, including bit 3 and the high bits.
	/// </summary>
	public override void ParseStructure ( DataProvider provider , int iOffset , int iLength, ExcelVersion version )
	{
		m_rotation = provider.ReadUInt16 ( iOffset ) ;
		iOffset += 2 ;
		m_elevation = provider.ReadInt16 ( iOffset ) ;
		iOffset += 2 ;
		m_heightPercent = provider.ReadUInt16 ( iOffset ) ;
		iOffset += 2 ;
		m_depthPercent = provider.ReadUInt16 ( iOffset ) ;
		iOffset += 2 ;
		m_gapWidth = provider.ReadUInt16 ( iOffset ) ;
		iOffset += 2 ;
		m_gapDepth = provider.ReadUInt16 ( iOffset ) ;
		iOffset += 2 ;
		m_options = provider.ReadUInt16 ( iOffset ) ;
		m_rightAngleAxes = provider.ReadBit ( iOffset , 0 ) ;
		m_autoScale = provider.ReadBit ( iOffset , 1 ) ;
		m_hasPerspective = provider.ReadBit ( iOffset , 2 ) ;
		m_flag4 = provider.ReadBit ( iOffset , 4 ) ;
		m_autoLayout = provider.ReadBit ( iOffset , 5 ) ;
	}

	public override void InfillInternalData ( DataProvider provider , int iOffset , ExcelVersion version)
	{
		// 55 is binary 110111, so this mask keeps bits 0, 1, 2, 4 and 5 and clears bit 3 and bits
		// 6 to 15 before the word is written.
		m_options &= 55;
		m_iLength = GetStoreSize ( version ) ;
		provider.WriteUInt16 ( iOffset, m_rotation ) ;
		iOffset += 2 ;
		provider.WriteInt16 ( iOffset, m_elevation ) ;
		iOffset += 2 ;
		provider.WriteUInt16 ( iOffset, m_heightPercent ) ;
		iOffset += 2 ;
		provider.WriteUInt16 ( iOffset, m_depthPercent ) ;
		iOffset += 2 ;
		provider.WriteUInt16 ( iOffset, m_gapWidth ) ;
		iOffset += 2 ;
		provider.WriteUInt16 ( iOffset, m_gapDepth ) ;
		iOffset += 2 ;
		provider.WriteUInt16 ( iOffset, m_options ) ;
		// The word is written first and each boolean is then written over its bit, so the boolean
		// fields, not the stored m_options bits, decide bits 0, 1, 2, 4 and 5 in the output.
		provider.WriteBit ( iOffset, m_rightAngleAxes , 0 ) ;
		provider.WriteBit ( iOffset, m_autoScale , 1 ) ;
		provider.WriteBit ( iOffset, m_hasPerspective , 2 ) ;
		provider.WriteBit ( iOffset, m_flag4 , 4 ) ;
		provider.WriteBit ( iOffset, m_autoLayout , 5 ) ;
	}
	#endregion

	#region Properties

	public ushort Rotation
	{
		get
		{
			return m_rotation;
		}
		set
		{
			// Accepts 0 to 360 inclusive; for example 361 throws and leaves both the value and
			// RotationDirty unchanged, while a valid value also clears RotationDirty.
			if ( value < 0 || value > 360)
				throw new ArgumentOutOfRangeException ( RecordTableEnumerator . b ( "一" , 19 )  , RecordTableEnumerator . b ( "丒" , 19 ) ) ;

			m_rotation = value ;
			m_rotationDirty = false ;
		}
	}

	public short Elevation
	{
		get
		{
			return m_elevation;
		}
		set
		{
			// Accepts -90 to 90 inclusive; for example -30 is stored and clears ElevationDirty,
			// while 91 throws before anything changes.
			if ( value < -90 || value > 90)
				throw new ArgumentOutOfRangeException ( RecordTableEnumerator . b ( "丑" , 0 )  , RecordTableEnumerator . b ( "丘" , 0 ) ) ;
			m_elevation = value ;
			m_elevationDirty = false ;
		}
	}

	public bool RotationDirty
	{
		get
		{
			return m_rotationDirty ;
		}
		set
		{
			m_rotationDirty = value ;
		}
	}
	public bool ElevationDirty
	{
		get
		{
			return m_elevationDirty;
		}
		set
		{
			m_elevationDirty = value ;
		}
	}

	public ushort HeightPercent
	{
		get
		{
			return m_heightPercent ;
		}
		set
		{
			// Height must lie in 0 to 100; DepthPercent below has no range check.
			if ( value < 0 || value > 100)
				throw new ArgumentOutOfRangeException ( RecordTableEnumerator . b ( "一" , 0 )  , RecordTableEnumerator . b ( "丕" , 0 ) ) ;
			m_heightPercent = value ;
		}
	}

	public ushort DepthPercent
	{
		get
		{
			return m_depthPercent ;
		}
		set
		{
			m_depthPercent = value ;
		}
	}

	public ushort GapWidth
	{
		get
		{
			return m_gapWidth ;
		}
		set
		{
			if ( value != m_gapWidth )
				m_gapWidth = value ;
		}
	}

	public ushort GapDepth
	{
		get
		{
			return m_gapDepth ;
		}
		set
		{
			if ( value != m_gapDepth )
				m_gapDepth = value ;
		}
	}

	/// <summary>
	/// After parsing, this is the raw word from the file. After InfillInternalData, it is that word
	/// masked with 55, because the boolean properties are never copied back into m_options.
	/// </summary>
	public ushort OptionFlags
	{
		get
		{
			return m_options ;
		}
	}

	public bool RightAngleAxes
	{
		get
		{
			return m_rightAngleAxes ;
		}
		set
		{
			if ( value != m_rightAngleAxes )
				m_rightAngleAxes = value ;
		}
	}

	public bool AutoScale
	{
		get
		{
			return m_autoScale ;
		}
		set
		{
			if ( value != m_autoScale )
				m_autoScale = value ;
		}
	}

	public bool HasPerspective
	{
		get
		{
			return m_hasPerspective ;
		}
		set
		{
			if ( value != m_hasPerspective )
				m_hasPerspective = value ;
		}
	}

	public bool AutoLayout
	{
		get
		{
			return m_autoLayout ;
		}
		set
		{
			if ( value != m_autoLayout )
				m_autoLayout = value ;
		}
	}
	#endregion

	#region Operator

	/// <summary>
	/// Null equals only null. Otherwise, six numeric settings and four booleans are compared in
	/// turn, and the first difference returns false; m_flag4, OptionFlags and the dirty flags are
	/// not compared, so records that differ only in those compare equal.
	/// </summary>
	public static bool operator == ( Chart3DRecord left , Chart3DRecord right )
	{
		if ( object . Equals ( left , null ) )
		{
			return object . Equals ( right , null ) ;
		}
		if ( object . Equals ( right , null ) )
		{
			return false ;
		}

		if ( right . Rotation != left . Rotation )
		{
			return false ;
		}
		if ( right . Elevation != left . Elevation )
		{
			return false ;
		}
		if ( right . HeightPercent != left . HeightPercent )
		{
			return false ;
		}
		if ( right . DepthPercent != left . DepthPercent )
		{
			return false ;
		}
		if ( right . GapWidth != left . GapWidth )
		{
			return false ;
		}
		if ( right . GapDepth != left . GapDepth )
		{
			return false ;
		}

		if ( right . RightAngleAxes != left . RightAngleAxes )
		{
			return false ;
		}

		if ( right . AutoScale != left . AutoScale )
		{
			return false ;
		}

		if ( right . HasPerspective != left . HasPerspective )
		{
			return false ;
		}

		return right . AutoLayout == left . AutoLayout ;
	}

	public static bool operator != ( Chart3DRecord left , Chart3DRecord right )
	{
		return ! ( left == right ) ;
	}
	#endregion
}
