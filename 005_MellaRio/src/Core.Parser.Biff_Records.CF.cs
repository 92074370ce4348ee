/*
 * Reads and writes one conditional-format BIFF record: a 12-byte header, then up to three optional
 * blocks, then two formula byte runs. ParseStructure and InfillInternalData walk the same layout
 * in the same order. The font block is present only when IsExtended is set, the border block only
 * when IsAbove is set, and the pattern block only when IsBottom is set. CalculateSize adds 118, 8
 * and 4 bytes for those same three flags. Each formula is held both as tokens and as bytes;
 * parsing and the token setters keep the bytes in Excel 2007 form, and writing rebuilds them from
 * the tokens for the target version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[BiffRecord(TBIFFRecord.CF)]
internal class ConditionalFormatRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
	/// <summary>
	/// Default of FontColorIndex and FormatColorIndex, with all 32 bits set.
	/// </summary>
	public const uint NoneValue = 0xFFFFFFFF;

	/// <summary>
	/// Header length: 1 + 1 + 2 + 2 + 4 + 2 bytes are read before any optional block, and this is
	/// also the starting value of CalculateSize.
	/// </summary>
	private const ushort DEF_RECORD_SIZE = 12;
	private const int DEF_FONT_RESERVED_SIZE = 64;
	private const int DEF_FONT_PADDING_SIZE = 3;
	private const int DEF_FONT_TAIL_SIZE = 16;
	/// <summary>
	/// Sum of every step ParseFontBlock takes: 64 reserved, then 4 + 4 + 2 + 2 + 1, then 3 padding,
	/// then 4 + 4 (one slot skipped), then 4 + 4 + 4, then 16 tail and a final 2, which totals 118.
	/// InfillFontBlock must write exactly this many bytes.
	/// </summary>
	private const int DEF_FONT_BLOCK_SIZE = 118;
	/// <summary>
	/// Border block: 2 style bytes, 4 color bytes and 2 trailing bytes, totalling 8.
	/// </summary>
	private const int DEF_BORDER_BLOCK_SIZE = 8;
	/// <summary>
	/// Pattern block: two ushorts, totalling 4.
	/// </summary>
	private const int DEF_PATTERN_BLOCK_SIZE = 4;

	/// <summary>
	/// Bits inside m_uiFontOptions; a set bit means the matching property is true.
	/// </summary>
	private const uint FontOptionAMask = 0x02;
	private const uint FontOptionBMask = 0x80;
	/// <summary>
	/// Bits inside m_uiModifiedFlags; here, unlike the font option bits, a clear bit means the
	/// property is true.
	/// </summary>
	private const uint ModifiedOptionDMask = 0x02;
	private const uint ModifiedOptionEMask = 0x80;

	/// <summary>
	/// Four 4-bit nibbles of m_usBorderStyles; the getters shift them down by 0, 4, 8 and 12.
	/// </summary>
	private const ushort LeftStyleMask = 0x000F;
	private const ushort TopStyleMask = 0x00F0;
	private const ushort RightStyleMask = 0x0F00;
	private const ushort BottomStyleMask = 0xF000;

	/// <summary>
	/// Four 7-bit fields packed into m_uiBorderColors at bits 0-6, 7-13, 16-22 and 23-29; bits
	/// 14-15 and 30-31 fall under no mask.
	/// </summary>
	private const uint TextRotationMask = 0x0000007F;
	private const uint IndentLevelMask = 0x00003F80;
	private const uint BackColorMask = 0x007F0000;
	private const uint PatternColorMask = 0x3F800000;
	private const int IndentLevelOffset = 7;
	private const int BackColorOffset = 16;
	private const int PatternColorOffset = 23;

	/// <summary>
	/// m_usPattern keeps the pattern type in its top 6 bits, and m_usPatternColors holds two 7-bit
	/// fields at bits 0-6 and 7-13.
	/// </summary>
	private const ushort PatternTypeMask = 0xFC00;
	private const ushort ProtectionValueMask = 0x007F;
	private const ushort ProtectionHighMask = 0x3F80;
	private const int PatternTypeOffset = 10;
	private const int ProtectionHighOffset = 7;

	/// <summary>
	/// The two arguments match the byte offset and length at which ParseStructure reads each header
	/// field.
	/// </summary>
	[FieldLayout(0, 1)]
	private byte m_formatType = 1;
	[FieldLayout(1, 1)]
	private byte m_comparisonOperator = 1;
	[FieldLayout(2, 2)]
	private ushort m_usFormula1Size;
	[FieldLayout(4, 2)]
	private ushort m_usFormula2Size;
	[FieldLayout(6, 4)]
	private uint m_uiOptions;
	[FieldLayout(10, 2)]
	private ushort m_usExtraFlags;

	/// <summary>
	/// For bit fields, the first argument is the byte offset and the second the bit index, as
	/// ParseStructure reads them. Bytes 7 to 9 lie inside the 4-byte option word at offset 6, so
	/// these flags and m_uiOptions describe the same bits. The border, diagonal and outline bits
	/// default to set, which the Has* properties read as absent.
	/// </summary>
	[FieldLayout(7, 2, TFieldType.Bit)]
	private bool m_bLeftBorder = true;
	[FieldLayout(7, 3, TFieldType.Bit)]
	private bool m_bRightBorder = true;
	[FieldLayout(7, 4, TFieldType.Bit)]
	private bool m_bTopBorder = true;
	[FieldLayout(7, 5, TFieldType.Bit)]
	private bool m_bBottomBorder = true;
	[FieldLayout(8, 0, TFieldType.Bit)]
	private bool m_bDiagonal = true;
	[FieldLayout(8, 1, TFieldType.Bit)]
	private bool m_bDiagonalUp = true;
	[FieldLayout(8, 2, TFieldType.Bit)]
	private bool m_bOutline = true;
	/// <summary>
	/// These three flags choose which optional blocks follow the header: font, border and pattern,
	/// in that order.
	/// </summary>
	[FieldLayout(9, 2, TFieldType.Bit)]
	private bool m_bIsExtended;
	[FieldLayout(9, 4, TFieldType.Bit)]
	private bool m_bIsAbove;
	[FieldLayout(9, 5, TFieldType.Bit)]
	private bool m_bIsBottom;

	/// <summary>
	/// Font block fields, read and written only when IsExtended is set; otherwise they keep these
	/// defaults.
	/// </summary>
	private uint m_uiFontColorIndex = NoneValue;
	private uint m_uiFontOptions;
	private ushort m_usFontWeight = 400;
	private ushort m_usVerticalAlignment;
	private byte m_underline;
	private uint m_uiFormatColorIndex = NoneValue;
	/// <summary>
	/// The default 15 has bit 0x02 set and bit 0x80 clear, so IsOptionD starts false and IsOptionE
	/// starts true.
	/// </summary>
	private uint m_uiModifiedFlags = 15;
	/// <summary>
	/// A value of 0 means true for both IsDisplayHidden properties, so the default 1 reads as
	/// false.
	/// </summary>
	private uint m_uiDisplayHidden = 1;
	private uint m_uiDisplayHiddenB = 1;

	/// <summary>
	/// Border block fields, present in the stream only when IsAbove is set.
	/// </summary>
	private ushort m_usBorderStyles;
	private uint m_uiBorderColors;

	/// <summary>
	/// Pattern block fields, present in the stream only when IsBottom is set.
	/// </summary>
	private ushort m_usPattern;
	private ushort m_usPatternColors;

	/// <summary>
	/// Byte arrays start empty and token arrays start null until parsed or assigned; the two size
	/// fields describe the byte arrays.
	/// </summary>
	private byte[] m_arFormula1Bytes = new byte[0];
	private byte[] m_arFormula2Bytes = new byte[0];
	private Ptg[] m_arFormula1Tokens;
	private Ptg[] m_arFormula2Tokens;

	#region Properties

	public ConditionalFormatType FormatType
	{
		get { return (ConditionalFormatType)m_formatType; }
		set { m_formatType = (byte)value; }
	}

	public ComparisonOperatorType ComparisonOperator
	{
		get { return (ComparisonOperatorType)m_comparisonOperator; }
		set { m_comparisonOperator = (byte)value; }
	}

	public ushort Formula1Size
	{
		get { return m_usFormula1Size; }
	}

	public ushort Formula2Size
	{
		get { return m_usFormula2Size; }
	}

	public uint OptionFlags
	{
		get { return m_uiOptions; }
	}

	public ushort ExtraFlags
	{
		get { return m_usExtraFlags; }
	}

	/// <summary>
	/// The stored bit is inverted: a set bit means no border. With the default true fields, every
	/// Has* property starts false.
	/// </summary>
	public bool HasLeftBorder
	{
		get { return !m_bLeftBorder; }
		set { m_bLeftBorder = !value; }
	}

	public bool HasRightBorder
	{
		get { return !m_bRightBorder; }
		set { m_bRightBorder = !value; }
	}

	public bool HasTopBorder
	{
		get { return !m_bTopBorder; }
		set { m_bTopBorder = !value; }
	}

	public bool HasBottomBorder
	{
		get { return !m_bBottomBorder; }
		set { m_bBottomBorder = !value; }
	}

	public bool HasDiagonal
	{
		get { return !m_bDiagonal; }
		set { m_bDiagonal = !value; }
	}

	public bool HasDiagonalUp
	{
		get { return !m_bDiagonalUp; }
		set { m_bDiagonalUp = !value; }
	}

	public bool HasOutline
	{
		get { return !m_bOutline; }
		set { m_bOutline = !value; }
	}

	public bool IsExtended
	{
		get { return m_bIsExtended; }
		set { m_bIsExtended = value; }
	}

	public bool IsAbove
	{
		get { return m_bIsAbove; }
		set { m_bIsAbove = value; }
	}

	public bool IsBottom
	{
		get { return m_bIsBottom; }
		set { m_bIsBottom = value; }
	}

	public uint FontColorIndex
	{
		get { return m_uiFontColorIndex; }
		set
		{
			if (m_uiFontColorIndex == value) return;

			m_uiFontColorIndex = value;
		}
	}

	/// <summary>
	/// The setter clears the mask first, so adding it afterwards sets just that one bit, the same
	/// as an OR.
	/// </summary>
	public bool IsOptionA
	{
		get { return (m_uiFontOptions & FontOptionAMask) != 0; }
		set
		{
			if (value == IsOptionA) return;

			m_uiFontOptions &= ~FontOptionAMask;
			if (value) m_uiFontOptions += FontOptionAMask;
		}
	}

	public bool IsOptionB
	{
		get { return (m_uiFontOptions & FontOptionBMask) != 0; }
		set
		{
			if (value == IsOptionB) return;

			m_uiFontOptions &= ~FontOptionBMask;
			if (value) m_uiFontOptions += FontOptionBMask;
		}
	}

	public ushort FontWeight
	{
		get { return m_usFontWeight; }
		set
		{
			if (m_usFontWeight == value) return;

			m_usFontWeight = value;
		}
	}

	public FontVertialAlignmentType VerticalAlignment
	{
		get { return (FontVertialAlignmentType)m_usVerticalAlignment; }
		set
		{
			if (m_usVerticalAlignment == (ushort)value) return;

			m_usVerticalAlignment = (ushort)value;
		}
	}

	public FontUnderlineType Underline
	{
		get { return (FontUnderlineType)m_underline; }
		set
		{
			if (m_underline == (byte)value) return;

			m_underline = (byte)value;
		}
	}

	public uint FormatColorIndex
	{
		get { return m_uiFormatColorIndex; }
		set
		{
			if (m_uiFormatColorIndex == value) return;

			m_uiFormatColorIndex = value;
		}
	}

	/// <summary>
	/// Inverted: true means the 0x02 bit is clear, and setting false adds the bit back.
	/// </summary>
	public bool IsOptionD
	{
		get { return (m_uiModifiedFlags & ModifiedOptionDMask) == 0; }
		set
		{
			if (value == IsOptionD) return;

			m_uiModifiedFlags &= ~ModifiedOptionDMask;
			if (!value) m_uiModifiedFlags += ModifiedOptionDMask;
		}
	}

	public bool IsOptionE
	{
		get { return (m_uiModifiedFlags & ModifiedOptionEMask) == 0; }
		set
		{
			if (value == IsOptionE) return;

			m_uiModifiedFlags &= ~ModifiedOptionEMask;
			if (!value) m_uiModifiedFlags += ModifiedOptionEMask;
		}
	}

	public bool IsDisplayHidden
	{
		get { return m_uiDisplayHidden == 0; }
		set { m_uiDisplayHidden = value ? 0u : 1u; }
	}

	public bool IsDisplayHiddenB
	{
		get { return m_uiDisplayHiddenB == 0; }
		set { m_uiDisplayHiddenB = value ? 0u : 1u; }
	}

	/// <summary>
	/// The getters pass the field's mask to GetValueCore and shift the result down; the setters
	/// shift the value up to the field's position first. Example: TopBorderStyle = 3 is stored as 3
	/// &lt;&lt; 4 = 0x0030 under mask 0x00F0, and reading masks 0x0030 and shifts it back to 3.
	/// </summary>
	public LineStyleType LeftBorderStyle
	{
		get { return (LineStyleType)GetValueCore(m_usBorderStyles, LeftStyleMask); }
		set { SetValueCore(ref m_usBorderStyles, LeftStyleMask, (ushort)value); }
	}

	public LineStyleType TopBorderStyle
	{
		get { return (LineStyleType)(GetValueCore(m_usBorderStyles, TopStyleMask) >> 4); }
		set { SetValueCore(ref m_usBorderStyles, TopStyleMask, (ushort)(((int)value) << 4)); }
	}

	public LineStyleType RightBorderStyle
	{
		get { return (LineStyleType)(GetValueCore(m_usBorderStyles, RightStyleMask) >> 8); }
		set { SetValueCore(ref m_usBorderStyles, RightStyleMask, (ushort)(((int)value) << 8)); }
	}

	public LineStyleType BottomBorderStyle
	{
		get { return (LineStyleType)(GetValueCore(m_usBorderStyles, BottomStyleMask) >> 12); }
		set { SetValueCore(ref m_usBorderStyles, BottomStyleMask, (ushort)(((int)value) << 12)); }
	}

	public uint TextRotation
	{
		get { return GetValueCore(m_uiBorderColors, TextRotationMask); }
		set { SetValueCore(ref m_uiBorderColors, TextRotationMask, value); }
	}

	/// <summary>
	/// Example: IndentLevel = 5 stores 5 &lt;&lt; 7 = 0x280, which lies inside mask 0x3F80;
	/// TextRotation in bits 0-6 is untouched.
	/// </summary>
	public uint IndentLevel
	{
		get { return GetValueCore(m_uiBorderColors, IndentLevelMask) >> IndentLevelOffset; }
		set { SetValueCore(ref m_uiBorderColors, IndentLevelMask, value << IndentLevelOffset); }
	}

	/// <summary>
	/// Example: BackColorIndex = 10 is stored as 10 &lt;&lt; 16 = 0x000A0000.
	/// </summary>
	public uint BackColorIndex
	{
		get { return GetValueCore(m_uiBorderColors, BackColorMask) >> BackColorOffset; }
		set { SetValueCore(ref m_uiBorderColors, BackColorMask, value << BackColorOffset); }
	}

	public uint PatternColorIndex
	{
		get { return GetValueCore(m_uiBorderColors, PatternColorMask) >> PatternColorOffset; }
		set { SetValueCore(ref m_uiBorderColors, PatternColorMask, value << PatternColorOffset); }
	}

	/// <summary>
	/// The pattern type occupies bits 10-15, so values up to 63 fit.
	/// </summary>
	public ExcelPatternType PatternType
	{
		get { return (ExcelPatternType)(GetValueCore(m_usPattern, PatternTypeMask) >> PatternTypeOffset); }
		set { SetValueCore(ref m_usPattern, PatternTypeMask, (ushort)(((int)value) << PatternTypeOffset)); }
	}

	public ushort ProtectionValue
	{
		get { return GetValueCore(m_usPatternColors, ProtectionValueMask); }
		set { SetValueCore(ref m_usPatternColors, ProtectionValueMask, value); }
	}

	public ushort ProtectionFlagsHigh
	{
		get { return (ushort)(GetValueCore(m_usPatternColors, ProtectionHighMask) >> ProtectionHighOffset); }
		set { SetValueCore(ref m_usPatternColors, ProtectionHighMask, (ushort)(value << ProtectionHighOffset)); }
	}

	/// <summary>
	/// Parsed tokens of the first formula.
	/// </summary>
	public Ptg[] Formula1Tokens
	{
		get { return m_arFormula1Tokens; }
		// Assigning tokens re-encodes them as 2007 bytes at once, so Formula1Bytes and
		// Formula1Size match the new tokens. InfillInternalData encodes them again for the output
		// version.
		set
		{
			m_arFormula1Bytes = FormulaUtil.PtgArrayToByteArray_Debug(value, ExcelVersion.Version2007);
			m_arFormula1Tokens = value;
			m_usFormula1Size = (ushort)m_arFormula1Bytes.Length;
		}
	}

	/// <summary>
	/// Parsed tokens of the second formula.
	/// </summary>
	public Ptg[] Formula2Tokens
	{
		get { return m_arFormula2Tokens; }
		set
		{
			m_arFormula2Bytes = FormulaUtil.PtgArrayToByteArray_Debug(value, ExcelVersion.Version2007);
			m_arFormula2Tokens = value;
			m_usFormula2Size = (ushort)m_arFormula2Bytes.Length;
		}
	}

	/// <summary>
	/// Between parsing and writing these hold 2007-form bytes. After InfillInternalData they hold
	/// the target-version bytes, or null when the tokens were null or empty.
	/// </summary>
	public byte[] Formula1Bytes
	{
		get { return m_arFormula1Bytes; }
	}

	public byte[] Formula2Bytes
	{
		get { return m_arFormula2Bytes; }
	}

	#endregion

	/// <summary>
	/// ORs fixed bits into the option word. The bit flags at bytes 7 to 9 still override their bits
	/// of that word when the record is written.
	/// </summary>
	public ConditionalFormatRecord()
	{
		m_uiOptions |= 0x0038C3FF;
	}

	public ConditionalFormatRecord(Stream stream, out int iLen)
		: base(stream, out iLen)
	{
	}

	/// <summary>
	/// Unlike the parameterless constructor, this body does not OR the fixed bits into m_uiOptions.
	/// </summary>
	public ConditionalFormatRecord(int iLength)
		: base(iLength)
	{
	}

	#region Overriden methods

	public override int GetRecordId()
	{
		return DEF_RECORD_SIZE;
	}

	/// <summary>
	/// Reads the header, then the optional blocks selected by the three header flags, then the two
	/// formulas, advancing iOffset after each field. Example with only IsAbove set and formulas of
	/// 7 and 0 bytes: the header takes 12 bytes, the border block 8, formula 1 starts 20 bytes in,
	/// and formula 2 is empty.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		m_formatType = provider.ReadByte(iOffset);
		iOffset++;
		m_comparisonOperator = provider.ReadByte(iOffset);
		iOffset++;
		m_usFormula1Size = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_usFormula2Size = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_uiOptions = provider.ReadUInt32(iOffset);
		// Only one byte is stepped past the 4-byte option word, because the next three bytes are
		// the same bytes, re-read bit by bit; the ushort at offset 10 follows them.
		iOffset++;

		m_bLeftBorder = provider.ReadBit(iOffset, 2);
		m_bRightBorder = provider.ReadBit(iOffset, 3);
		m_bTopBorder = provider.ReadBit(iOffset, 4);
		m_bBottomBorder = provider.ReadBit(iOffset, 5);
		iOffset++;

		m_bDiagonal = provider.ReadBit(iOffset, 0);
		m_bDiagonalUp = provider.ReadBit(iOffset, 1);
		m_bOutline = provider.ReadBit(iOffset, 2);
		iOffset++;

		m_bIsExtended = provider.ReadBit(iOffset, 2);
		m_bIsAbove = provider.ReadBit(iOffset, 4);
		m_bIsBottom = provider.ReadBit(iOffset, 5);
		iOffset++;

		m_usExtraFlags = provider.ReadUInt16(iOffset);
		iOffset += 2;

		// This order must match InfillInternalData and the size constants. Each block advances
		// iOffset only when its flag was set.
		ParseFontBlock(provider, ref iOffset);
		ParseBorderBlock(provider, ref iOffset);
		ParsePatternBlock(provider, ref iOffset);

		m_arFormula1Bytes = new byte[m_usFormula1Size];
		provider.ReadArray(iOffset, m_arFormula1Bytes);
		iOffset += m_usFormula1Size;

		m_arFormula2Bytes = new byte[m_usFormula2Size];
		provider.ReadArray(iOffset, m_arFormula2Bytes);
		// Tokens are decoded with the version the data was read in.
		m_arFormula1Tokens = FormulaUtil.ParseExpression(new ByteArrayDataProvider(m_arFormula1Bytes), m_usFormula1Size, version);
		m_arFormula2Tokens = FormulaUtil.ParseExpression(new ByteArrayDataProvider(m_arFormula2Bytes), m_usFormula2Size, version);

		// Non-2007 input is re-encoded so the stored bytes and sizes are in 2007 form, the same
		// form the token setters produce. Empty formulas keep their empty arrays.
		if (version == ExcelVersion.Version2007)
			return;

		if (m_usFormula1Size > 0)
		{
			m_arFormula1Bytes = FormulaUtil.PtgArrayToByteArray_Debug(m_arFormula1Tokens, ExcelVersion.Version2007);
			m_usFormula1Size = (ushort)m_arFormula1Bytes.Length;
		}

		if (m_usFormula2Size > 0)
		{
			m_arFormula2Bytes = FormulaUtil.PtgArrayToByteArray_Debug(m_arFormula2Tokens, ExcelVersion.Version2007);
			m_usFormula2Size = (ushort)m_arFormula2Bytes.Length;
		}
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		m_iLength = GetStoreSize(version);

		// Bytes are rebuilt for the target version. Null or empty tokens give a zero size, so no
		// formula bytes are written for them.
		if (m_arFormula1Tokens != null && m_arFormula1Tokens.Length > 0)
		{
			m_arFormula1Bytes = FormulaUtil.PtgArrayToByteArray_Debug(m_arFormula1Tokens, version);
			m_usFormula1Size = (ushort)m_arFormula1Bytes.Length;
		}
		else
		{
			m_arFormula1Bytes = null;
			m_usFormula1Size = 0;
		}

		if (m_arFormula2Tokens != null && m_arFormula2Tokens.Length > 0)
		{
			m_arFormula2Bytes = FormulaUtil.PtgArrayToByteArray_Debug(m_arFormula2Tokens, version);
			m_usFormula2Size = (ushort)m_arFormula2Bytes.Length;
		}
		else
		{
			m_arFormula2Bytes = null;
			m_usFormula2Size = 0;
		}

		provider.WriteByte(iOffset, m_formatType);
		iOffset++;
		provider.WriteByte(iOffset, m_comparisonOperator);
		iOffset++;
		provider.WriteUInt16(iOffset, m_usFormula1Size);
		iOffset += 2;
		provider.WriteUInt16(iOffset, m_usFormula2Size);
		iOffset += 2;
		// The bit writes below overwrite bits in bytes 7 to 9 of this word, so the bool fields,
		// not m_uiOptions, decide those bits in the output.
		provider.WriteUInt32(iOffset, m_uiOptions);
		iOffset++;

		provider.WriteBit(iOffset, m_bLeftBorder, 2);
		provider.WriteBit(iOffset, m_bRightBorder, 3);
		provider.WriteBit(iOffset, m_bTopBorder, 4);
		provider.WriteBit(iOffset, m_bBottomBorder, 5);
		iOffset++;

		provider.WriteBit(iOffset, m_bDiagonal, 0);
		provider.WriteBit(iOffset, m_bDiagonalUp, 1);
		provider.WriteBit(iOffset, m_bOutline, 2);
		iOffset++;

		provider.WriteBit(iOffset, m_bIsExtended, 2);
		provider.WriteBit(iOffset, m_bIsAbove, 4);
		provider.WriteBit(iOffset, m_bIsBottom, 5);
		iOffset++;

		provider.WriteUInt16(iOffset, m_usExtraFlags);
		iOffset += 2;

		// Blocks are written in the same order ParseStructure reads them, each only when its flag
		// is set.
		InfillFontBlock(provider, ref iOffset);
		InfillBorderBlock(provider, ref iOffset);
		InfillPatternBlock(provider, ref iOffset);

		provider.WriteBytes(iOffset, m_arFormula1Bytes, 0, m_usFormula1Size);
		iOffset += m_usFormula1Size;
		provider.WriteBytes(iOffset, m_arFormula2Bytes, 0, m_usFormula2Size);
		iOffset += m_usFormula2Size;
	}

	/// <summary>
	/// The reserved, padding, one 4-byte slot, tail and final 2 bytes are stepped over, not stored.
	/// InfillFontBlock writes zeros into them and 1 into the final ushort.
	/// </summary>
	private void ParseFontBlock(DataProvider provider, ref int iOffset)
	{
		if (!IsExtended)
			return;

		iOffset += DEF_FONT_RESERVED_SIZE;
		m_uiFontColorIndex = provider.ReadUInt32(iOffset);
		iOffset += 4;
		m_uiFontOptions = provider.ReadUInt32(iOffset);
		iOffset += 4;
		m_usFontWeight = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_usVerticalAlignment = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_underline = provider.ReadByte(iOffset);
		iOffset += 1;
		iOffset += DEF_FONT_PADDING_SIZE;
		m_uiFormatColorIndex = provider.ReadUInt32(iOffset);
		iOffset += 4;
		iOffset += 4;
		m_uiModifiedFlags = provider.ReadUInt32(iOffset);
		iOffset += 4;
		m_uiDisplayHidden = provider.ReadUInt32(iOffset);
		iOffset += 4;
		m_uiDisplayHiddenB = provider.ReadUInt32(iOffset);
		iOffset += 4;
		iOffset += DEF_FONT_TAIL_SIZE;
		// These last 2 bytes bring the block to 118, the DEF_FONT_BLOCK_SIZE that CalculateSize
		// adds.
		iOffset += 2;
	}

	private void ParseBorderBlock(DataProvider provider, ref int iOffset)
	{
		if (!IsAbove)
			return;

		m_usBorderStyles = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_uiBorderColors = provider.ReadUInt32(iOffset);
		iOffset += 4;
		// The trailing 2 bytes are skipped here and written back as 0 by InfillBorderBlock.
		iOffset += 2;
	}

	private void ParsePatternBlock(DataProvider provider, ref int iOffset)
	{
		if (!IsBottom)
			return;

		m_usPattern = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_usPatternColors = provider.ReadUInt16(iOffset);
		iOffset += 2;
	}

	/// <summary>
	/// Unlike the border and pattern writers, this null check runs before the flag test, so a null
	/// provider throws even when the font block is absent.
	/// </summary>
	private void InfillFontBlock(DataProvider provider, ref int iOffset)
	{
		if (provider == null)
			throw new ArgumentNullException();

		if (!IsExtended)
			return;

		for (int i = 0; i < DEF_FONT_RESERVED_SIZE; i++)
		{
			provider.WriteByte(iOffset, 0);
			iOffset += 1;
		}

		provider.WriteUInt32(iOffset, m_uiFontColorIndex);
		iOffset += 4;
		provider.WriteUInt32(iOffset, m_uiFontOptions);
		iOffset += 4;
		provider.WriteUInt16(iOffset, m_usFontWeight);
		iOffset += 2;
		provider.WriteUInt16(iOffset, m_usVerticalAlignment);
		iOffset += 2;
		provider.WriteByte(iOffset, m_underline);
		iOffset += 1;

		for (int i = 0; i < DEF_FONT_PADDING_SIZE; i++)
		{
			provider.WriteByte(iOffset, 0);
			iOffset += 1;
		}

		provider.WriteUInt32(iOffset, m_uiFormatColorIndex);
		iOffset += 4;
		// This slot is skipped on parse and written as 0 here.
		provider.WriteUInt32(iOffset, 0);
		iOffset += 4;
		provider.WriteUInt32(iOffset, m_uiModifiedFlags);
		iOffset += 4;
		provider.WriteUInt32(iOffset, m_uiDisplayHidden);
		iOffset += 4;
		provider.WriteUInt32(iOffset, m_uiDisplayHiddenB);
		iOffset += 4;

		for (int i = 0; i < DEF_FONT_TAIL_SIZE; i++)
		{
			provider.WriteByte(iOffset, 0);
			iOffset += 1;
		}

		// This final ushort is skipped on parse and always written as 1.
		provider.WriteUInt16(iOffset, 1);
		iOffset += 2;
	}

	private void InfillBorderBlock(DataProvider provider, ref int iOffset)
	{
		if (!IsAbove)
			return;

		if (provider == null)
			throw new ArgumentNullException();

		provider.WriteUInt16(iOffset, m_usBorderStyles);
		iOffset += 2;
		provider.WriteUInt32(iOffset, m_uiBorderColors);
		iOffset += 4;
		provider.WriteUInt16(iOffset, 0);
		iOffset += 2;
	}

	private void InfillPatternBlock(DataProvider provider, ref int iOffset)
	{
		if (!IsBottom)
			return;

		if (provider == null)
			throw new ArgumentNullException();

		provider.WriteUInt16(iOffset, m_usPattern);
		iOffset += 2;
		provider.WriteUInt16(iOffset, m_usPatternColors);
		iOffset += 2;
	}

	/// <summary>
	/// Counts only the blocks whose flags are set, plus the token sizes. Example: all three blocks
	/// with token sizes 5 and 0 give 12 + 118 + 8 + 4 + 5 + 0 = 147.
	/// </summary>
	public override int CalculateSize(ExcelVersion version)
	{
		int iResult = DEF_RECORD_SIZE;
		if (IsExtended) iResult += DEF_FONT_BLOCK_SIZE;
		if (IsAbove) iResult += DEF_BORDER_BLOCK_SIZE;
		if (IsBottom) iResult += DEF_PATTERN_BLOCK_SIZE;

		iResult += FormulaSizeCalculator.GetTokensSize(m_arFormula1Tokens, version, true);
		iResult += FormulaSizeCalculator.GetTokensSize(m_arFormula2Tokens, version, true);
		return iResult;
	}

	/// <summary>
	/// After base.Clone, each formula byte and token array field of the clone is reassigned from
	/// CloneHelper.CloneArray applied to this record's array.
	/// </summary>
	public override object Clone()
	{
		ConditionalFormatRecord clone = (ConditionalFormatRecord)base.Clone();
		clone.m_arFormula1Bytes = CloneHelper.CloneArray(m_arFormula1Bytes);
		clone.m_arFormula2Bytes = CloneHelper.CloneArray(m_arFormula2Bytes);
		clone.m_arFormula1Tokens = CloneHelper.CloneArray(m_arFormula1Tokens);
		clone.m_arFormula2Tokens = CloneHelper.CloneArray(m_arFormula2Tokens);
		return clone;
	}

	/// <summary>
	/// XOR of scalar fields only; the formula arrays are left out, so records that differ only in
	/// formula bytes of the same size hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return m_formatType.GetHashCode() ^
			m_comparisonOperator.GetHashCode() ^
			m_usFormula1Size.GetHashCode() ^
			m_usFormula2Size.GetHashCode() ^
			m_uiOptions.GetHashCode() ^
			m_usExtraFlags.GetHashCode() ^
			m_bLeftBorder.GetHashCode() ^
			m_bRightBorder.GetHashCode() ^
			m_bTopBorder.GetHashCode() ^
			m_bBottomBorder.GetHashCode() ^
			m_bDiagonal.GetHashCode() ^
			m_bDiagonalUp.GetHashCode() ^
			m_bOutline.GetHashCode() ^
			m_bIsExtended.GetHashCode() ^
			m_bIsAbove.GetHashCode() ^
			m_bIsBottom.GetHashCode() ^
			m_uiFontColorIndex.GetHashCode() ^
			m_uiFontOptions.GetHashCode() ^
			m_usFontWeight.GetHashCode() ^
			m_usVerticalAlignment.GetHashCode() ^
			m_underline.GetHashCode() ^
			m_uiFormatColorIndex.GetHashCode() ^
			m_uiModifiedFlags.GetHashCode() ^
			m_uiDisplayHidden.GetHashCode() ^
			m_uiDisplayHiddenB.GetHashCode() ^
			m_usBorderStyles.GetHashCode() ^
			m_uiBorderColors.GetHashCode() ^
			m_usPattern.GetHashCode() ^
			m_usPatternColors.GetHashCode();
	}

	/// <summary>
	/// Scalar fields are compared directly and the formula byte arrays through CompareArrays; the
	/// token arrays are not compared.
	/// </summary>
	public override bool Equals(object obj)
	{
		ConditionalFormatRecord record = obj as ConditionalFormatRecord;
		if (record == null) return false;

		return m_formatType == record.m_formatType
			   && m_comparisonOperator == record.m_comparisonOperator
			   && m_usFormula1Size == record.m_usFormula1Size
			   && m_usFormula2Size == record.m_usFormula2Size
			   && m_uiOptions == record.m_uiOptions
			   && m_bLeftBorder == record.m_bLeftBorder
			   && m_bRightBorder == record.m_bRightBorder
			   && m_bTopBorder == record.m_bTopBorder
			   && m_bBottomBorder == record.m_bBottomBorder
			   && m_bDiagonal == record.m_bDiagonal
			   && m_bDiagonalUp == record.m_bDiagonalUp
			   && m_bOutline == record.m_bOutline
			   && m_bIsExtended == record.m_bIsExtended
			   && m_bIsAbove == record.m_bIsAbove
			   && m_bIsBottom == record.m_bIsBottom
			   && m_uiFontColorIndex == record.m_uiFontColorIndex
			   && m_uiFontOptions == record.m_uiFontOptions
			   && m_usFontWeight == record.m_usFontWeight
			   && m_usVerticalAlignment == record.m_usVerticalAlignment
			   && m_underline == record.m_underline
			   && m_uiFormatColorIndex == record.m_uiFormatColorIndex
			   && m_uiModifiedFlags == record.m_uiModifiedFlags
			   && m_uiDisplayHidden == record.m_uiDisplayHidden
			   && m_uiDisplayHiddenB == record.m_uiDisplayHiddenB
			   && m_usBorderStyles == record.m_usBorderStyles
			   && m_uiBorderColors == record.m_uiBorderColors
			   && m_usPattern == record.m_usPattern
			   && m_usPatternColors == record.m_usPatternColors
			   && CompareArrays(m_arFormula1Bytes, record.m_arFormula1Bytes)
			   && CompareArrays(m_arFormula2Bytes, record.m_arFormula2Bytes);
	}

	#endregion
}
