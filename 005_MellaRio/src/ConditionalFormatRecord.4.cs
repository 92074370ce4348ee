/*
 * Reads and writes one conditional-format record: a 12-byte fixed header, then optional blocks,
 * then two formulas stored as token bytes. ParseStructure walks the header and uses flag bits in
 * byte 9 to decide which optional blocks follow. It fills private fields that the mask-based
 * properties then expose. InfillInternalData writes the same fields back in the same order, and
 * ComputeDataSize adds up the matching block sizes. Token arrays and their byte form are kept in
 * step: setting tokens re-encodes them, and parsing normalizes the bytes to the 2007 encoding.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

[RecordType(TBIFFRecord.CF)]
internal class ConditionalFormatRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
	/// <summary>
	/// Fixed header size: format type 1, operator 1, two formula lengths 2+2, flags word 4 and
	/// options 2, giving 12. ComputeDataSize starts from this value.
	/// </summary>
	private const ushort MinimumRecordSize = 12;

	/// <summary>
	/// Reserved bytes at the start of the font block. ParseFontBlock skips 64 bytes and
	/// SerializeFontBlock writes 64 zeros, using the literal values.
	/// </summary>
	private const int FontReservedSize = 0x40;

	/// <summary>
	/// Zero bytes after the underline byte. Within the block they move the position from 77 to 80
	/// before the background color.
	/// </summary>
	private const int FontPaddingSize = 3;

	/// <summary>
	/// Reserved bytes near the end of the font block. They are skipped on read and zero-filled on
	/// write, and a final two-byte field follows them.
	/// </summary>
	private const int FontTrailingReservedSize = 0x10;

	/// <summary>
	/// Bit in m_fontOptions behind IsLocked; HiddenMask plays the same role for IsHidden.
	/// </summary>
	private const uint LockedMask = 0x00000002;

	private const uint HiddenMask = 0x00000080;

	/// <summary>
	/// These two masks test m_borderOptions, not m_fontOptions, even though they share values with
	/// LockedMask and HiddenMask.
	/// </summary>
	private const uint LeftBorderMask = 0x00000002;

	private const uint RightBorderMask = 0x00000080;

	/// <summary>
	/// Four 4-bit line-style fields are packed into m_borderStyles, from left in the low nibble to
	/// bottom in the high nibble.
	/// </summary>
	private const ushort LeftBorderStyleMask = 0x000F;

	private const ushort RightBorderStyleMask = 0x00F0;

	private const ushort TopBorderStyleMask = 0x0F00;

	private const ushort BottomBorderStyleMask = 0xF000;

	/// <summary>
	/// Four 7-bit index fields are packed into m_borderColors. For example, RightColorMask 0x3F80
	/// covers bits 7 to 13.
	/// </summary>
	private const uint LeftColorMask = 0x0000007F;

	private const uint RightColorMask = 0x00003F80;

	private const uint TopColorMask = 0x007F0000;

	private const uint BottomColorMask = 0x3F800000;

	/// <summary>
	/// Bit positions of the color masks; the accessors use the same values as literal shifts.
	/// </summary>
	private const int LeftColorShift = 0;

	private const int RightColorShift = 7;

	private const int TopColorShift = 16;

	private const int BottomColorShift = 23;

	/// <summary>
	/// m_fillPattern keeps the pattern in its top six bits. m_fillColors keeps the foreground in
	/// bits 0–6 and the background in bits 7–13.
	/// </summary>
	private const ushort FillPatternMask = 0xFC00;

	private const ushort ForegroundColorMask = 0x007F;

	private const ushort BackgroundColorMask = 0x3F80;

	private const int FillPatternShift = 10;

	private const int BackgroundColorShift = 7;

	/// <summary>
	/// Size of the font block as serialized: 64 reserved, 4+4+2+2+1 font values, 3 padding, five
	/// 4-byte values, 16 reserved and a final 2, giving 118.
	/// </summary>
	private const int FontBlockSize = 118;

	/// <summary>
	/// Border block: 2 style bytes, 4 color bytes and 2 trailing zero bytes.
	/// </summary>
	private const int BorderBlockSize = 8;

	/// <summary>
	/// Pattern block: 2 bytes of pattern followed by 2 bytes of colors.
	/// </summary>
	private const int PatternBlockSize = 4;

	/// <summary>
	/// Initial value of m_fontColorIndex and m_backgroundColor, so callers can compare
	/// FontColorIndex or BackgroundColor against it.
	/// </summary>
	public const uint UnsetValue = 0xffffffff;

	/// <summary>
	/// FieldLayout gives the byte offset and size within the record body. With TFieldType.Bit, the
	/// second number is a bit index inside that byte, matching the ReadBit and WriteBit calls.
	/// </summary>
	[FieldLayout(0x2, 0x2)]
	private ushort m_formula1Length;

	[FieldLayout(0x4, 0x2)]
	private ushort m_formula2Length;

	/// <summary>
	/// Spans bytes 6 to 9, so it overlaps the bit fields declared at 0x7, 0x8 and 0x9.
	/// </summary>
	[FieldLayout(0x6, 0x4)]
	private uint m_recordFlags;

	[FieldLayout(0xA, 0x2)]
	private ushort m_options;

	/// <summary>
	/// Byte 9 bits 1, 2, 4 and 5 switch on the number-format, font, border and pattern blocks. The
	/// blocks are parsed in that order.
	/// </summary>
	[FieldLayout(0x9, 0x1, TFieldType.Bit)]
	private bool m_hasNumberFormat;

	[FieldLayout(0x9, 0x2, TFieldType.Bit)]
	private bool m_applyCustomFormat;

	[FieldLayout(0x9, 0x4, TFieldType.Bit)]
	private bool m_exceedsAverage;

	[FieldLayout(0x9, 0x5, TFieldType.Bit)]
	private bool m_highlighted;

	/// <summary>
	/// Fields without a layout attribute belong to the optional blocks. They keep their initial
	/// values when the flag for their block is off.
	/// </summary>
	private uint m_fontOptions;

	private ushort m_fontVerticalAlignment;

	private byte m_fontUnderline;

	private uint m_numberFormatIndex;

	private ushort m_borderStyles;

	private uint m_borderColors;

	private ushort m_fillPattern;

	private ushort m_fillColors;

	/// <summary>
	/// Parsed token forms of the two formulas, held alongside m_formula1Bytes, m_formula2Bytes and
	/// the two length fields.
	/// </summary>
	private Ptg[] m_formula1Tokens;

	private Ptg[] m_formula2Tokens;
	/// <summary>
	/// These initial values hold until ParseStructure overwrites them.
	/// </summary>
	[FieldLayout(0x0, 0x1)]
	private byte m_formatType = 1;

	[FieldLayout(0x1, 0x1)]
	private byte m_comparisonOperator = 1;

	/// <summary>
	/// Header bits start as true and the Not* properties invert them, so every Not* property reads
	/// false on a new record.
	/// </summary>
	[FieldLayout(0x7, 0x2, TFieldType.Bit)]
	private bool m_stopIfTrue = true;

	[FieldLayout(0x7, 0x3, TFieldType.Bit)]
	private bool m_aboveAverage = true;

	[FieldLayout(0x7, 0x4, TFieldType.Bit)]
	private bool m_percent = true;

	[FieldLayout(0x7, 0x5, TFieldType.Bit)]
	private bool m_rank = true;

	[FieldLayout(0x8, 0x0, TFieldType.Bit)]
	private bool m_showValue = true;

	[FieldLayout(0x8, 0x1, TFieldType.Bit)]
	private bool m_relativeRef = true;

	[FieldLayout(0x8, 0x2, TFieldType.Bit)]
	private bool m_bottomRank = true;

	private uint m_fontColorIndex = 0xffffffff;

	private ushort m_fontWeight = 400;

	private uint m_backgroundColor = 0xffffffff;

	/// <summary>
	/// 15 has bit 0x2 set and bit 0x80 clear. A new record therefore reports NoLeftBorder false and
	/// NoRightBorder true.
	/// </summary>
	private uint m_borderOptions = 15;

	/// <summary>
	/// Zero means automatic here, so the initial 1 makes IsAutoColor and IsAutoPattern false.
	/// </summary>
	private uint m_autoColor = 1;

	private uint m_autoPattern = 1;

	/// <summary>
	/// Empty arrays give Formula1Bytes, Formula2Bytes and Equals an array to work with before any
	/// formula is set or parsed.
	/// </summary>
	private byte[] m_formula1Bytes = new byte[0];

	private byte[] m_formula2Bytes = new byte[0];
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

	public ushort Formula1Length
	{
		get { return m_formula1Length; }
	}

	public ushort Formula2Length
	{
		get { return m_formula2Length; }
	}

	public uint RecordFlags
	{
		get { return m_recordFlags; }
	}

	public ushort Options
	{
		get { return m_options; }
	}

	/// <summary>
	/// The public meaning is the inverse of the stored bit. Setting NotStopIfTrue to true clears
	/// m_stopIfTrue, and that bit is then written as 0.
	/// </summary>
	public bool NotStopIfTrue
	{
		get { return !m_stopIfTrue; }

		set { m_stopIfTrue = !value; }
	}

	public bool NotAboveAverage
	{
		get { return !m_aboveAverage; }

		set { m_aboveAverage = !value; }
	}

	public bool NotPercent
	{
		get { return !m_percent; }

		set { m_percent = !value; }
	}

	public bool NotRank
	{
		get { return !m_rank; }

		set { m_rank = !value; }
	}

	public bool NotShowValue
	{
		get { return !m_showValue; }

		set { m_showValue = !value; }
	}

	public bool NotRelativeRef
	{
		get { return !m_relativeRef; }

		set { m_relativeRef = !value; }
	}

	public bool NotBottomRank
	{
		get { return !m_bottomRank; }

		set { m_bottomRank = !value; }
	}

	public bool ApplyCustomFormat
	{
		get { return m_applyCustomFormat; }

		set { m_applyCustomFormat = value; }
	}

	public bool ExceedsAverage
	{
		get { return m_exceedsAverage; }

		set { m_exceedsAverage = value; }
	}

	public bool Highlighted
	{
		get { return m_highlighted; }

		set { m_highlighted = value; }
	}

	public override int RecordTypeId
	{
		get { return MinimumRecordSize; }
	}

	public uint FontColorIndex
	{
		get { return m_fontColorIndex; }

		set
		{
			if (m_fontColorIndex != value) m_fontColorIndex = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return ((m_fontOptions & LockedMask) != 0);
		}
		set
		{
			// m_fontOptions changes only when the bit state differs. OR sets the bit and AND with
			// the complement clears it, leaving the other bits untouched.
			if (value != IsLocked)
			{
				if (value)
					m_fontOptions |= LockedMask;
				else
					m_fontOptions &= ~LockedMask;
			}
		}
	}

	public bool IsHidden
	{
		get
		{
			return ((m_fontOptions & HiddenMask) != 0);
		}
		set
		{
			if (value != IsHidden)
			{
				if (value)
					m_fontOptions |= HiddenMask;
				else
					m_fontOptions &= ~HiddenMask;
			}
		}
	}

	public ushort FontWeight
	{
		get { return m_fontWeight; }

		set
		{
			if (m_fontWeight != value) m_fontWeight = value;
		}
	}

	public FontVertialAlignmentType FontVerticalAlignment
	{
		get { return (FontVertialAlignmentType)m_fontVerticalAlignment; }

		set
		{
			if (m_fontVerticalAlignment != (ushort)value) m_fontVerticalAlignment = (ushort)value;
		}
	}

	public FontUnderlineType FontUnderline
	{
		get { return (FontUnderlineType)m_fontUnderline; }

		set
		{
			if (m_fontUnderline != (byte)value) m_fontUnderline = (byte)value;
		}
	}

	public uint BackgroundColor
	{
		get { return m_backgroundColor; }

		set
		{
			if (m_backgroundColor != value) m_backgroundColor = value;

		}
	}

	public bool NoLeftBorder
	{
		// A clear bit means no border, so the setter clears the bit for true and sets it for
		// false.
		get { return (m_borderOptions & LeftBorderMask) == 0; }

		set
		{
			if (value)
				m_borderOptions &= ~LeftBorderMask;
			else
				m_borderOptions |= LeftBorderMask;
		}
	}

	public bool NoRightBorder
	{
		get { return (m_borderOptions & RightBorderMask) == 0; }

		set
		{
			if (value)
				m_borderOptions &= ~RightBorderMask;
			else
				m_borderOptions |= RightBorderMask;
		}
	}

	public bool IsAutoColor
	{
		// A stored 0 stands for automatic; the setter writes 0 for true and 1 for false.
		get { return m_autoColor == 0; }
		set { m_autoColor = value ? (uint)0 : (uint)1; }
	}

	public bool IsAutoPattern
	{
		get { return m_autoPattern == 0; }
		set { m_autoPattern = value ? (uint)0 : (uint)1; }
	}

	public LineStyleType LeftBorderStyle
	{
		// The left style sits in the low nibble, so no shift is needed.
		get { return (LineStyleType)BiffRecordRaw.GetBitsByMask(m_borderStyles, LeftBorderStyleMask); }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderStyles, LeftBorderStyleMask, (ushort)value); }
	}

	public LineStyleType RightBorderStyle
	{
		// The getter shifts the masked bits down and the setter shifts up first. Setting style 3
		// stores 0x0030 under mask 0x00F0, and reading it back gives 0x30 >> 4 = 3.
		get { return (LineStyleType)(BiffRecordRaw.GetBitsByMask(m_borderStyles, RightBorderStyleMask) >> 4); }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderStyles, RightBorderStyleMask, (ushort)((int)value << 4)); }
	}

	public LineStyleType TopBorderStyle
	{
		get { return (LineStyleType)(BiffRecordRaw.GetBitsByMask(m_borderStyles, TopBorderStyleMask) >> 8); }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderStyles, TopBorderStyleMask, (ushort)((int)value << 8)); }
	}

	public LineStyleType BottomBorderStyle
	{
		// For example, style 2 is stored as 2 << 12 = 0x2000, inside mask 0xF000.
		get { return (LineStyleType)(BiffRecordRaw.GetBitsByMask(m_borderStyles, BottomBorderStyleMask) >> 12); }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderStyles, BottomBorderStyleMask, (ushort)((int)value << 12)); }
	}

	public uint LeftColorIndex
	{
		get { return BiffRecordRaw.GetBitsByMask(m_borderColors, LeftColorMask); }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderColors, LeftColorMask, value); }
	}

	public uint RightColorIndex
	{
		// Index 5 is stored as 5 << 7 = 0x280 inside 0x3F80 and read back as 0x280 >> 7 = 5.
		get { return BiffRecordRaw.GetBitsByMask(m_borderColors, RightColorMask) >> 7; }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderColors, RightColorMask, value << 7); }
	}

	public uint TopColorIndex
	{
		get { return BiffRecordRaw.GetBitsByMask(m_borderColors, TopColorMask) >> 16; }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderColors, TopColorMask, value << 16); }
	}

	public uint BottomColorIndex
	{
		// The bottom index uses bits 23 to 29 of m_borderColors.
		get { return BiffRecordRaw.GetBitsByMask(m_borderColors, BottomColorMask) >> 23; }
		set { BiffRecordRaw.SetBitsByMask(ref m_borderColors, BottomColorMask, value << 23); }
	}

	public ExcelPatternType FillPattern
	{
		// The pattern occupies bits 10–15, so pattern 1 is stored as 0x0400.
		get { return (ExcelPatternType)(BiffRecordRaw.GetBitsByMask(m_fillPattern, FillPatternMask) >> 10); }
		set { BiffRecordRaw.SetBitsByMask(ref m_fillPattern, FillPatternMask, (ushort)((int)value << 10)); }
	}

	public ushort ForegroundColorIndex
	{
		get { return BiffRecordRaw.GetBitsByMask(m_fillColors, ForegroundColorMask); }
		set { BiffRecordRaw.SetBitsByMask(ref m_fillColors, ForegroundColorMask, value); }
	}

	public ushort BackgroundColorIndex
	{
		get { return (ushort)(BiffRecordRaw.GetBitsByMask(m_fillColors, BackgroundColorMask) >> 7); }
		set { BiffRecordRaw.SetBitsByMask(ref m_fillColors, BackgroundColorMask, (ushort)(value << 7)); }
	}

	public Ptg[] Formula1Tokens
	{
		get { return m_formula1Tokens; }
		set
		{
			// Encodes with the 2007 version no matter which version is written later.
			// InfillInternalData re-encodes for the target version before writing.
			m_formula1Bytes = FormulaUtil.GetFormulaBytes(value, ExcelVersion.Version2007);
			m_formula1Tokens = value;
			// The byte count is cast to ushort, so the header length only fits arrays of up to
			// 65535 bytes.
			m_formula1Length = (ushort)m_formula1Bytes.Length;
		}
	}

	public Ptg[] Formula2Tokens
	{
		get { return m_formula2Tokens; }
		set
		{
			m_formula2Bytes = FormulaUtil.GetFormulaBytes(value, ExcelVersion.Version2007);
			m_formula2Tokens = value;
			m_formula2Length = (ushort)m_formula2Bytes.Length;
		}
	}

	public byte[] Formula1Bytes
	{
		get { return m_formula1Bytes; }
	}

	public byte[] Formula2Bytes
	{
		get { return m_formula2Bytes; }
	}

	/// <summary>
	/// Used for records built in code. ORs a fixed pattern into the flags word; bits in bytes 7–9
	/// that have bool fields are later overwritten by those fields on write.
	/// </summary>
	public ConditionalFormatRecord()
	{
		m_recordFlags |= 0x0038C3FF;
	}

	public ConditionalFormatRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{

	}

	public ConditionalFormatRecord(int recordLength)
		: base(recordLength)
	{

	}

	/// <summary>
	/// Reads the header field by field, then only the optional blocks flagged in byte 9, then the
	/// formula bytes. The offset advances through each block by ref, so the call order must follow
	/// the record layout.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_formatType = provider.ReadByte(offset); offset++;
		m_comparisonOperator = provider.ReadByte(offset); offset++;
		m_formula1Length = provider.ReadUInt16(offset); offset += 2;
		m_formula2Length = provider.ReadUInt16(offset); offset += 2;
		// Reads all four flag bytes but advances by one, so the following bit reads address bytes
		// 7, 8 and 9 inside the same word.
		m_recordFlags = provider.ReadUInt32(offset); offset++;
		m_stopIfTrue = provider.ReadBit(offset, 2);
		m_aboveAverage = provider.ReadBit(offset, 3);
		m_percent = provider.ReadBit(offset, 4);
		m_rank = provider.ReadBit(offset, 5); offset++;
		m_showValue = provider.ReadBit(offset, 0);
		m_relativeRef = provider.ReadBit(offset, 1);
		m_bottomRank = provider.ReadBit(offset, 2); offset++;
		// hasAlignment and hasProtection are used only to skip their blocks and are not stored.
		// When the record is written, their bits come from m_recordFlags.
		m_hasNumberFormat = provider.ReadBit(offset, 1);
		m_applyCustomFormat = provider.ReadBit(offset, 2);
		bool hasAlignment = provider.ReadBit(offset, 3);
		m_exceedsAverage = provider.ReadBit(offset, 4);
		m_highlighted = provider.ReadBit(offset, 5);
		bool hasProtection = provider.ReadBit(offset, 6); offset++;
		// m_options has to be read before ParseNumberFormat, which tests its top bit.
		m_options = provider.ReadUInt16(offset); offset += 2;
		ParseNumberFormat(provider, ref offset);
		ParseFontBlock(provider, ref offset);
		// The alignment block is skipped as 8 bytes, and the protection block below as 2 bytes.
		if (hasAlignment)
			offset += 8;
		ParseBorderBlock(provider, ref offset);
		ParsePatternBlock(provider, ref offset);
		if (hasProtection)
			offset += 2;
		// The formula arrays are sized from the header lengths, so a length of 0 gives an empty
		// array.
		m_formula1Bytes = new byte[m_formula1Length];
		provider.ReadArray(offset, m_formula1Bytes);
		offset += m_formula1Length;
		m_formula2Bytes = new byte[m_formula2Length];
		provider.ReadArray(offset, m_formula2Bytes);
		// Tokens are decoded with the version that is being read.
		m_formula1Tokens = FormulaUtil.ParseFormulaTokens(new ByteArrayDataProvider(m_formula1Bytes), m_formula1Length, version);
		m_formula2Tokens = FormulaUtil.ParseFormulaTokens(new ByteArrayDataProvider(m_formula2Bytes), m_formula2Length, version);
		// For 2007 the bytes already have the encoding the setters use. Other versions are
		// re-encoded below, so a formula read from another version gets its bytes and length
		// replaced by the 2007 encoding of the same tokens.
		if (version == ExcelVersion.Version2007)
			return;
		if (m_formula1Length > 0)
		{
			m_formula1Bytes = FormulaUtil.GetFormulaBytes(m_formula1Tokens, ExcelVersion.Version2007);
			m_formula1Length = (ushort)m_formula1Bytes.Length;
		}
		if (m_formula2Length > 0)
		{
			m_formula2Bytes = FormulaUtil.GetFormulaBytes(m_formula2Tokens, ExcelVersion.Version2007);
			m_formula2Length = (ushort)m_formula2Bytes.Length;
		}
	}

	/// <summary>
	/// Writes in the order ParseStructure reads. The formulas are re-encoded for the target version
	/// first, because their lengths go into the header.
	/// </summary>
	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// Sets the record length from GetStoreSize before anything is written.
		m_iLength = GetStoreSize(version);
		// A null or empty token array gives length 0, so no bytes are written for that formula.
		if (m_formula1Tokens != null && m_formula1Tokens.Length > 0)
		{
			m_formula1Bytes = FormulaUtil.GetFormulaBytes(m_formula1Tokens, version);
			m_formula1Length = (ushort)m_formula1Bytes.Length;
		}
		else
		{
			m_formula1Bytes = null;
			m_formula1Length = 0;
		}
		if (m_formula2Tokens != null && m_formula2Tokens.Length > 0)
		{
			m_formula2Bytes = FormulaUtil.GetFormulaBytes(m_formula2Tokens, version);
			m_formula2Length = (ushort)m_formula2Bytes.Length;
		}
		else
		{
			m_formula2Bytes = null;
			m_formula2Length = 0;
		}
		provider.WriteByte(offset, m_formatType); offset++;
		provider.WriteByte(offset, m_comparisonOperator); offset++;
		provider.WriteUInt16(offset, m_formula1Length); offset += 2;
		provider.WriteUInt16(offset, m_formula2Length); offset += 2;
		// Writes the full word; the WriteBit calls then overwrite selected bits of bytes 7–9 from
		// the bool fields, which take precedence over m_recordFlags. Bits 3 and 6 of byte 9 keep
		// their value from m_recordFlags.
		provider.WriteUInt32(offset, m_recordFlags); offset++;
		provider.WriteBit(offset, m_stopIfTrue, 2);
		provider.WriteBit(offset, m_aboveAverage, 3);
		provider.WriteBit(offset, m_percent, 4);
		provider.WriteBit(offset, m_rank, 5);
		offset++;
		provider.WriteBit(offset, m_showValue, 0);
		provider.WriteBit(offset, m_relativeRef, 1);
		provider.WriteBit(offset, m_bottomRank, 2);
		offset++;
		provider.WriteBit(offset, m_hasNumberFormat, 1);
		provider.WriteBit(offset, m_applyCustomFormat, 2);
		provider.WriteBit(offset, m_exceedsAverage, 4);
		provider.WriteBit(offset, m_highlighted, 5);
		offset++;
		// The optional blocks follow the options word at offset 12. Each is written only if its
		// flag bit was written above.
		provider.WriteUInt16(offset, m_options); offset += 2;
		SerializeFontBlock(provider, ref offset);
		SerializeBorderBlock(provider, ref offset);
		SerializePatternBlock(provider, ref offset);
		// The length comes from the re-encoding at the top of this method.
		provider.WriteBytes(offset, m_formula1Bytes, 0, (int)m_formula1Length);
		offset += m_formula1Length;
		provider.WriteBytes(offset, m_formula2Bytes, 0, (int)m_formula2Length);
		offset += m_formula2Length;

	}

	/// <summary>
	/// Moves offset only when byte 9 bit 1 is set. The offset is passed by ref so the font block
	/// starts after this one.
	/// </summary>
	private void ParseNumberFormat(DataProvider provider, ref int offset)
	{
		if (!m_hasNumberFormat)
			return;
		bool isStandardFormat = (m_options & 0x8000) == 1;
		if (isStandardFormat)
		{
			offset++;
			m_numberFormatIndex = provider.ReadByte(offset);
			offset++;
		}
		else
		{
			// Reads a two-byte value without keeping it; ReadStringUpdateOffset then moves offset
			// past the string.
			provider.ReadUInt16(offset); offset += 2;
			int stringLength = 0;
			provider.ReadStringUpdateOffset(ref offset, stringLength);
		}
	}

	/// <summary>
	/// Runs only when ApplyCustomFormat is set and keeps the font and option values. The reserved
	/// and padding regions are skipped, for 118 bytes in total.
	/// </summary>
	private void ParseFontBlock(DataProvider provider, ref int offset)
	{
		if (!ApplyCustomFormat)
			return;
		offset += 64;
		m_fontColorIndex = provider.ReadUInt32(offset); offset += 4;
		m_fontOptions = provider.ReadUInt32(offset); offset += 4;
		m_fontWeight = provider.ReadUInt16(offset); offset += 2;
		m_fontVerticalAlignment = provider.ReadUInt16(offset); offset += 2;
		m_fontUnderline = provider.ReadByte(offset); offset++;
		offset += 3;
		m_backgroundColor = provider.ReadUInt32(offset); offset += 4;
		// These four skipped bytes match the zero word that SerializeFontBlock writes.
		offset += 4;
		m_borderOptions = provider.ReadUInt32(offset); offset += 4;
		m_autoColor = provider.ReadUInt32(offset); offset += 4;
		m_autoPattern = provider.ReadUInt32(offset); offset += 4;
		offset += 16;
		// Final two bytes: the writer puts 1 here and the reader ignores them.
		offset += 2;
	}

	/// <summary>
	/// Runs only when ExceedsAverage is set. Reads 8 bytes, of which the last 2 are ignored.
	/// </summary>
	private void ParseBorderBlock(DataProvider provider, ref int offset)
	{
		if (!ExceedsAverage)
			return;
		m_borderStyles = provider.ReadUInt16(offset); offset += 2;
		m_borderColors = provider.ReadUInt32(offset); offset += 4;
		offset += 2;
	}

	/// <summary>
	/// Reads the 4-byte pattern block only when Highlighted is set.
	/// </summary>
	private void ParsePatternBlock(DataProvider provider, ref int offset)
	{
		if (!Highlighted)
			return;
		m_fillPattern = provider.ReadUInt16(offset); offset += 2;
		m_fillColors = provider.ReadUInt16(offset); offset += 2;
	}

	/// <summary>
	/// The null check comes before the flag test, so a null target throws even when no font block
	/// would be written. The other two serializers test the flag first.
	/// </summary>
	private void SerializeFontBlock(DataProvider writeTarget, ref int offset)
	{
		if (writeTarget == null)
			throw new ArgumentNullException("writeTarget");
		if (!ApplyCustomFormat)
			return;
		for (int i = 0; i < 0x40; i++)
		{
			writeTarget.WriteByte(offset, 0);
			offset++;
		}
		writeTarget.WriteUInt32(offset, m_fontColorIndex); offset += 4;
		writeTarget.WriteUInt32(offset, m_fontOptions); offset += 4;
		writeTarget.WriteUInt16(offset, m_fontWeight); offset += 2;
		writeTarget.WriteUInt16(offset, m_fontVerticalAlignment); offset += 2;
		writeTarget.WriteByte(offset, m_fontUnderline); offset++;
		for (int i = 0; i < 3; i++)
		{
			writeTarget.WriteByte(offset, 0);
			offset++;
		}
		writeTarget.WriteUInt32(offset, m_backgroundColor); offset += 4;
		writeTarget.WriteUInt32(offset, 0u); offset += 4;
		writeTarget.WriteUInt32(offset, m_borderOptions); offset += 4;
		writeTarget.WriteUInt32(offset, m_autoColor); offset += 4;
		writeTarget.WriteUInt32(offset, m_autoPattern); offset += 4;
		for (int i = 0; i < 16; ++i)
		{
			writeTarget.WriteByte(offset, 0);
			offset++;
		}
		writeTarget.WriteUInt16(offset, 1);
		offset += 2;
	}

	private void SerializeBorderBlock(DataProvider writeTarget, ref int offset)
	{
		if (!ExceedsAverage)
			return;
		if (writeTarget == null)
			throw new ArgumentNullException("writeTarget");
		writeTarget.WriteUInt16(offset, m_borderStyles); offset += 2;
		writeTarget.WriteUInt32(offset, m_borderColors); offset += 4;
		writeTarget.WriteUInt16(offset, 0); offset += 2;

	}

	private void SerializePatternBlock(DataProvider writeTarget, ref int offset)
	{
		if (!Highlighted)
			return;
		if (writeTarget == null)
			throw new ArgumentNullException("writeTarget");
		writeTarget.WriteUInt16(offset, m_fillPattern); offset += 2;
		writeTarget.WriteUInt16(offset, m_fillColors); offset += 2;
	}

	/// <summary>
	/// Adds the header, each optional block whose flag is set, and both formula sizes from
	/// DataValidationRecord.GetFormulasSize. With only ApplyCustomFormat and Highlighted set, the
	/// fixed part is 12 + 118 + 4 = 134 before the formulas.
	/// </summary>
	public override int ComputeDataSize(ExcelVersion version)
	{
		int length = MinimumRecordSize;
		if (ApplyCustomFormat)
			length += FontBlockSize;
		if (ExceedsAverage)
			length += BorderBlockSize;
		if (Highlighted)
			length += PatternBlockSize;
		length += DataValidationRecord.GetFormulasSize(m_formula1Tokens, version, true);
		length += DataValidationRecord.GetFormulasSize(m_formula2Tokens, version, true);
		return length;
	}

	/// <summary>
	/// base.Clone supplies the scalar fields. The four array fields are then reassigned from
	/// ListCopier.CopyArray.
	/// </summary>
	public override object Clone()
	{
		ConditionalFormatRecord clonedObj = (ConditionalFormatRecord)base.Clone();
		clonedObj.m_formula1Bytes = ListCopier.CopyArray(m_formula1Bytes);
		clonedObj.m_formula2Bytes = ListCopier.CopyArray(m_formula2Bytes);
		clonedObj.m_formula1Tokens = ListCopier.CopyArray(m_formula1Tokens);
		clonedObj.m_formula2Tokens = ListCopier.CopyArray(m_formula2Tokens);
		return clonedObj;
	}

	/// <summary>
	/// XOR over the scalar fields. The formula arrays are left out, so records that differ only in
	/// formula bytes hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		int hashCode = m_formatType.GetHashCode() ^
					   m_comparisonOperator.GetHashCode() ^
					   m_formula1Length.GetHashCode() ^
					   m_formula2Length.GetHashCode() ^
					   m_recordFlags.GetHashCode() ^
					   m_options.GetHashCode() ^
					   m_stopIfTrue.GetHashCode() ^
					   m_aboveAverage.GetHashCode() ^
					   m_percent.GetHashCode() ^
					   m_rank.GetHashCode() ^
					   m_showValue.GetHashCode() ^
					   m_relativeRef.GetHashCode() ^
					   m_bottomRank.GetHashCode() ^
					   m_hasNumberFormat.GetHashCode() ^
					   m_applyCustomFormat.GetHashCode() ^
					   m_exceedsAverage.GetHashCode() ^
					   m_highlighted.GetHashCode() ^
					   m_fontColorIndex.GetHashCode() ^
					   m_fontOptions.GetHashCode() ^
					   m_fontWeight.GetHashCode() ^
					   m_fontVerticalAlignment.GetHashCode() ^
					   m_fontUnderline.GetHashCode() ^
					   m_numberFormatIndex.GetHashCode() ^
					   m_backgroundColor.GetHashCode() ^
					   m_borderOptions.GetHashCode() ^
					   m_autoColor.GetHashCode() ^
					   m_autoPattern.GetHashCode() ^
					   m_borderStyles.GetHashCode() ^
					   m_borderColors.GetHashCode() ^
					   m_fillPattern.GetHashCode() ^
					   m_fillColors.GetHashCode();
		return hashCode;
	}

	/// <summary>
	/// Compares the scalar fields, then the formula bytes through BiffRecordRaw.CompareArrays.
	/// Token arrays are not compared directly, only through their encoded bytes.
	/// </summary>
	public override bool Equals(object obj)
	{
		ConditionalFormatRecord item = obj as ConditionalFormatRecord;
		if (item == null)
			return false;
		return m_formatType == item.m_formatType &&
			   m_comparisonOperator == item.m_comparisonOperator &&
			   m_formula1Length == item.m_formula1Length &&
			   m_formula2Length == item.m_formula2Length &&
			   m_recordFlags == item.m_recordFlags &&
			   m_stopIfTrue == item.m_stopIfTrue &&
			   m_aboveAverage == item.m_aboveAverage &&
			   m_percent == item.m_percent &&
			   m_rank == item.m_rank &&
			   m_showValue == item.m_showValue &&
			   m_relativeRef == item.m_relativeRef &&
			   m_bottomRank == item.m_bottomRank &&
			   m_hasNumberFormat == item.m_hasNumberFormat &&
			   m_applyCustomFormat == item.m_applyCustomFormat &&
			   m_exceedsAverage == item.m_exceedsAverage &&
			   m_highlighted == item.m_highlighted &&
			   m_fontColorIndex == item.m_fontColorIndex &&
			   m_fontOptions == item.m_fontOptions &&
			   m_fontWeight == item.m_fontWeight &&
			   m_fontVerticalAlignment == item.m_fontVerticalAlignment &&
			   m_fontUnderline == item.m_fontUnderline &&
			   m_numberFormatIndex == item.m_numberFormatIndex &&
			   m_backgroundColor == item.m_backgroundColor &&
			   m_borderOptions == item.m_borderOptions &&
			   m_autoColor == item.m_autoColor &&
			   m_autoPattern == item.m_autoPattern &&
			   m_borderStyles == item.m_borderStyles &&
			   m_borderColors == item.m_borderColors &&
			   m_fillPattern == item.m_fillPattern &&
			   m_fillColors == item.m_fillColors &&
			   BiffRecordRaw.CompareArrays(m_formula1Bytes, item.m_formula1Bytes) &&
			   BiffRecordRaw.CompareArrays(m_formula2Bytes, item.m_formula2Bytes);
	}
}
