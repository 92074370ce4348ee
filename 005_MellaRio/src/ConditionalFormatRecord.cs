/*
 * Holds one conditional-format rule read from or written to a binary spreadsheet record: a format
 * type, a comparison operator, up to two formulas, and optional font, border and pattern
 * overrides. ParseStructure reads a fixed 12-byte header, then the optional blocks the header
 * flags announce, then the two formula byte runs, which it turns into token arrays.
 * InfillInternalData does the reverse, re-encoding the tokens for the target version before
 * writing. The header flags decide which blocks exist, so GetStoreSize, the parse and the
 * serialize helpers must agree on those flags and on each block's size. The properties pack and
 * unpack the bit-packed style words and keep formula tokens, bytes and sizes in step.
 */
using System;

[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.CF)]
internal class ConditionalFormatRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, System.ICloneable, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
	/// <summary>
	/// The fixed header: type 1, operator 1, two formula sizes 2 + 2, options 4, reserved 2, which
	/// gives 12 bytes before any optional block.
	/// </summary>
	private const ushort MinRecordSize = 12;

	private const int FontReservedSize = 64;
	private const int FontUnusedSize = 3;
	private const int FontTrailingSize = 16;

	/// <summary>
	/// Bits of m_fontOptions, which the font block stores at byte 68.
	/// </summary>
	private const uint ItalicMask = 2;
	private const uint StrikeoutMask = 128;

	/// <summary>
	/// These bits in m_fontModifiedOptions mean "not modified" when set, so the matching properties
	/// read them inverted.
	/// </summary>
	private const uint FontStyleNotModifiedMask = 2;
	private const uint StrikeoutNotModifiedMask = 128;

	/// <summary>
	/// Each border line style takes 4 bits of a 16-bit word: left bits 0-3, right 4-7, top 8-11,
	/// bottom 12-15.
	/// </summary>
	private const ushort LeftBorderStyleMask = 15;
	private const ushort RightBorderStyleMask = 240;
	private const ushort TopBorderStyleMask = 3840;
	private const ushort BottomBorderStyleMask = 61440;

	/// <summary>
	/// Each border colour takes 7 bits of a 32-bit word: left bits 0-6, right 7-13, top 16-22,
	/// bottom 23-29, with bits 14-15 and 30-31 left alone.
	/// </summary>
	private const uint LeftBorderColorMask = 127;
	private const uint RightBorderColorMask = 16256;
	private const uint TopBorderColorMask = 8323072;
	private const uint BottomBorderColorMask = 1065353216;
	private const int LeftBorderColorShift = 0;
	private const int RightBorderColorShift = 7;
	private const int TopBorderColorShift = 16;
	private const int BottomBorderColorShift = 23;

	/// <summary>
	/// Pattern style sits in bits 10-15 of its word. Pattern colour sits in bits 0-6 and background
	/// colour in bits 7-13 of a second word.
	/// </summary>
	private const ushort PatternStyleMask = 64512;
	private const ushort PatternColorMask = 127;
	private const ushort PatternBackColorMask = 16256;
	private const int PatternStyleShift = 10;
	private const int PatternBackColorShift = 7;

	/// <summary>
	/// The font block size is 64 reserved + 4 height + 4 options + 2 weight + 2 escapement + 1
	/// underline + 3 unused + 4 colour + 4 skipped + 4 + 4 + 4 flag words + 16 trailing + 2 = 118
	/// bytes, matching ParseFontBlock and SerializeFontBlock.
	/// </summary>
	private const int FontBlockSize = 118;

	private const int TopBorderStyleShift = 8;
	private const int RightBorderStyleShift = 4;
	private const int BottomBorderStyleShift = 12;

	/// <summary>
	/// Equal to uint.MaxValue. It is the default of m_fontHeight and m_fontColorIndex, so a new
	/// record carries no height or colour until one is set.
	/// </summary>
	public const uint UndefinedValue = 4294967295;

	[RecordField(0, 1)]
	private byte m_formatType = (byte)1;

	[RecordField(1, 1)]
	private byte m_compareOperator = (byte)1;

	[RecordField(2, 2)]
	private ushort m_firstFormulaSize;

	[RecordField(4, 2)]
	private ushort m_secondFormulaSize;

	/// <summary>
	/// The whole options word at bytes 6-9. The bit fields below live inside bytes 7-9 of this same
	/// word, so they overlap it.
	/// </summary>
	[RecordField(6, 4)]
	private uint m_options;

	/// <summary>
	/// A set bit means the border side is not overridden. The defaults of true leave every border
	/// untouched on a new record.
	/// </summary>
	[RecordField(7, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_leftBorderNotModified = true;

	[RecordField(7, 3, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_rightBorderNotModified = true;

	[RecordField(7, 4, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_topBorderNotModified = true;

	[RecordField(7, 5, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_bottomBorderNotModified = true;

	[RecordField(8, 0, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_patternStyleNotModified = true;

	[RecordField(8, 1, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_patternColorNotModified = true;

	[RecordField(8, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_patternBackColorNotModified = true;

	/// <summary>
	/// Presence flags in byte 9. Each one decides whether its block is parsed, written and counted
	/// in GetStoreSize.
	/// </summary>
	[RecordField(9, 1, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_numberFormatPresent;

	[RecordField(9, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_fontFormatPresent;

	[RecordField(9, 4, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_borderFormatPresent;

	[RecordField(9, 5, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
	private bool m_patternFormatPresent;

	[RecordField(10, 2)]
	private ushort m_reserved;

	private uint m_fontHeight = 4294967295;

	private uint m_fontOptions;

	private ushort m_fontWeight = 400;

	private ushort m_fontEscapement;

	private byte m_fontUnderline;

	private uint m_numberFormatIndex;

	private uint m_fontColorIndex = 4294967295;

	/// <summary>
	/// The default 15 sets bit value 2 but not 128. A new record therefore reports
	/// IsFontStyleModified false and IsStrikeoutModified true.
	/// </summary>
	private uint m_fontModifiedOptions = 15;

	/// <summary>
	/// Stored as whole 32-bit words in the font block, where 1 means not modified and 0 means
	/// modified.
	/// </summary>
	private uint m_fontWeightNotModified = 1;

	private uint m_fontUnderlineNotModified = 1;

	private ushort m_borderLineStyles;

	private uint m_borderColors;

	private ushort m_patternStyle;

	private ushort m_patternColors;

	/// <summary>
	/// Formula bytes start as empty arrays rather than null, so CompareArrays in Equals and the
	/// byte properties have an array before any parse or formula set.
	/// </summary>
	private byte[] m_firstFormulaBytes = new byte[0];

	private byte[] m_secondFormulaBytes = new byte[0];

	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_firstFormulaTokens = null;

	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_secondFormulaTokens = null;

	public MellaRio.ConditionalFormatType FormatType
	{
		get
		{
			return ((MellaRio.ConditionalFormatType)(m_formatType));
		}
		set
		{
			m_formatType = (byte)value;
		}
	}

	public MellaRio.ComparisonOperatorType ComparisonOperator
	{
		get
		{
			return ((MellaRio.ComparisonOperatorType)(m_compareOperator));
		}
		set
		{
			m_compareOperator = (byte)value;
		}
	}

	public ushort FirstFormulaSize
	{
		get
		{
			return (m_firstFormulaSize);
		}
	}

	public ushort SecondFormulaSize
	{
		get
		{
			return (m_secondFormulaSize);
		}
	}

	public uint Options
	{
		get
		{
			return (m_options);
		}
	}

	public ushort Reserved
	{
		get
		{
			return (m_reserved);
		}
	}

	/// <summary>
	/// The stored bit is a "not modified" flag, so this property and the six that follow negate it
	/// both on read and on write.
	/// </summary>
	public bool IsLeftBorderModified
	{
		get
		{
			return (!m_leftBorderNotModified);
		}
		set
		{
			m_leftBorderNotModified = !value;
		}
	}

	public bool IsRightBorderModified
	{
		get
		{
			return (!m_rightBorderNotModified);
		}
		set
		{
			m_rightBorderNotModified = !value;
		}
	}

	public bool IsTopBorderModified
	{
		get
		{
			return (!m_topBorderNotModified);
		}
		set
		{
			m_topBorderNotModified = !value;
		}
	}

	public bool IsBottomBorderModified
	{
		get
		{
			return (!m_bottomBorderNotModified);
		}
		set
		{
			m_bottomBorderNotModified = !value;
		}
	}

	public bool IsPatternStyleModified
	{
		get
		{
			return (!m_patternStyleNotModified);
		}
		set
		{
			m_patternStyleNotModified = !value;
		}
	}

	public bool IsPatternColorModified
	{
		get
		{
			return (!m_patternColorNotModified);
		}
		set
		{
			m_patternColorNotModified = !value;
		}
	}

	public bool IsPatternBackColorModified
	{
		get
		{
			return (!m_patternBackColorNotModified);
		}
		set
		{
			m_patternBackColorNotModified = !value;
		}
	}

	public bool IsFontFormatPresent
	{
		get
		{
			return (m_fontFormatPresent);
		}
		set
		{
			m_fontFormatPresent = value;
		}
	}

	public bool IsBorderFormatPresent
	{
		get
		{
			return (m_borderFormatPresent);
		}
		set
		{
			m_borderFormatPresent = value;
		}
	}

	public bool IsPatternFormatPresent
	{
		get
		{
			return (m_patternFormatPresent);
		}
		set
		{
			m_patternFormatPresent = value;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return MinRecordSize;
		}
	}

	public uint FontHeight
	{
		get
		{
			return (m_fontHeight);
		}
		set
		{
			if (m_fontHeight != value)
			{
				m_fontHeight = value;
			}
		}
	}

	/// <summary>
	/// The setter clears the bit and then adds the mask; because the bit is already clear, the
	/// addition acts as an OR. Example: options 0x80 (strikeout), set italic true: clearing gives
	/// 0x80, adding 2 gives 0x82, and strikeout is kept.
	/// </summary>
	public bool IsItalic
	{
		get
		{
			return (!((m_fontOptions & ItalicMask) == 0));
		}
		set
		{
			if (value != IsItalic)
			{
				m_fontOptions &= ~ItalicMask;
				if (value)
				{
					m_fontOptions += ItalicMask;
				}
			}
		}
	}

	public bool IsStrikeout
	{
		get
		{
			return (!((m_fontOptions & StrikeoutMask) == 0));
		}
		set
		{
			if (value != IsStrikeout)
			{
				m_fontOptions &= ~StrikeoutMask;
				if (value)
				{
					m_fontOptions += StrikeoutMask;
				}
			}
		}
	}

	public ushort FontWeight
	{
		get
		{
			return (m_fontWeight);
		}
		set
		{
			if (m_fontWeight != value)
			{
				m_fontWeight = value;
			}
		}
	}

	public MellaRio.FontVertialAlignmentType FontEscapement
	{
		get
		{
			return ((MellaRio.FontVertialAlignmentType)(m_fontEscapement));
		}
		set
		{
			if (m_fontEscapement != (ushort)value)
			{
				m_fontEscapement = (ushort)value;
			}
		}
	}

	public MellaRio.FontUnderlineType FontUnderline
	{
		get
		{
			return ((MellaRio.FontUnderlineType)(m_fontUnderline));
		}
		set
		{
			if (m_fontUnderline != (byte)value)
			{
				m_fontUnderline = (byte)value;
			}
		}
	}

	public uint FontColorIndex
	{
		get
		{
			return (m_fontColorIndex);
		}
		set
		{
			if (m_fontColorIndex != value)
			{
				m_fontColorIndex = value;
			}
		}
	}

	/// <summary>
	/// Inverted logic: the property is true when the "not modified" bit is clear. Setting false
	/// adds the bit back after clearing it, so the add never carries into other bits.
	/// </summary>
	public bool IsFontStyleModified
	{
		get
		{
			return ((m_fontModifiedOptions & FontStyleNotModifiedMask) == 0);
		}
		set
		{
			if (value != IsFontStyleModified)
			{
				m_fontModifiedOptions &= ~FontStyleNotModifiedMask;
				if (!value)
				{
					m_fontModifiedOptions += FontStyleNotModifiedMask;
				}
			}
		}
	}

	public bool IsStrikeoutModified
	{
		get
		{
			return ((m_fontModifiedOptions & StrikeoutNotModifiedMask) == 0);
		}
		set
		{
			if (value != IsStrikeoutModified)
			{
				m_fontModifiedOptions &= ~StrikeoutNotModifiedMask;
				if (!value)
				{
					m_fontModifiedOptions += StrikeoutNotModifiedMask;
				}
			}
		}
	}

	/// <summary>
	/// Any nonzero stored word reads as not modified. The setter writes only 1 or 0.
	/// </summary>
	public bool IsFontWeightModified
	{
		get
		{
			return (m_fontWeightNotModified == 0);
		}
		set
		{
			m_fontWeightNotModified = (uint)(value == false ? 1 : 0);
		}
	}

	public bool IsFontUnderlineModified
	{
		get
		{
			return (m_fontUnderlineNotModified == 0);
		}
		set
		{
			m_fontUnderlineNotModified = (uint)(value == false ? 1 : 0);
		}
	}

	/// <summary>
	/// The left style sits in the low bits, so no shift is needed. The other sides shift the value
	/// left before handing it to cvc with their mask, and shift cvc's result right on read.
	/// </summary>
	public MellaRio.LineStyleType LeftBorderStyle
	{
		get
		{
			return ((MellaRio.LineStyleType)MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderLineStyles, LeftBorderStyleMask));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderLineStyles, LeftBorderStyleMask, (ushort)value);
		}
	}

	public MellaRio.LineStyleType RightBorderStyle
	{
		get
		{
			// Example: for a style word of 0x0250, cvc with mask 240 feeds a right shift by 4, so
			// a right style of 5 is stored as 0x50.
			return ((MellaRio.LineStyleType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderLineStyles, RightBorderStyleMask) >> RightBorderStyleShift));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderLineStyles, RightBorderStyleMask, (ushort)((int)value << RightBorderStyleShift));
		}
	}

	public MellaRio.LineStyleType TopBorderStyle
	{
		get
		{
			return ((MellaRio.LineStyleType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderLineStyles, TopBorderStyleMask) >> TopBorderStyleShift));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderLineStyles, TopBorderStyleMask, (ushort)((int)value << TopBorderStyleShift));
		}
	}

	public MellaRio.LineStyleType BottomBorderStyle
	{
		get
		{
			return ((MellaRio.LineStyleType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderLineStyles, BottomBorderStyleMask) >> BottomBorderStyleShift));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderLineStyles, BottomBorderStyleMask, (ushort)((int)value << BottomBorderStyleShift));
		}
	}

	/// <summary>
	/// The colour getters and setters follow the style pattern: the value is shifted by the side's
	/// offset, so a top colour of 10 is stored as 10 &lt;&lt; 16 = 0xA0000 within the 7-bit field
	/// at bits 16-22.
	/// </summary>
	public uint LeftBorderColor
	{
		get
		{
			return (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderColors, LeftBorderColorMask));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderColors, LeftBorderColorMask, value);
		}
	}

	public uint RightBorderColor
	{
		get
		{
			return (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderColors, RightBorderColorMask) >> RightBorderColorShift);
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderColors, RightBorderColorMask, value << RightBorderColorShift);
		}
	}

	public uint TopBorderColor
	{
		get
		{
			return (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderColors, TopBorderColorMask) >> TopBorderColorShift);
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderColors, TopBorderColorMask, value << TopBorderColorShift);
		}
	}

	public uint BottomBorderColor
	{
		get
		{
			return (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_borderColors, BottomBorderColorMask) >> BottomBorderColorShift);
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_borderColors, BottomBorderColorMask, value << BottomBorderColorShift);
		}
	}

	/// <summary>
	/// The style value is shifted left 10 before storing, so only style values that fit in the 6
	/// bits of mask 0xFC00 land inside the field.
	/// </summary>
	public MellaRio.ExcelPatternType PatternStyle
	{
		get
		{
			return ((MellaRio.ExcelPatternType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_patternStyle, PatternStyleMask) >> PatternStyleShift));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_patternStyle, PatternStyleMask, (ushort)((int)value << PatternStyleShift));
		}
	}

	public ushort PatternColor
	{
		get
		{
			return (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_patternColors, PatternColorMask));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_patternColors, PatternColorMask, value);
		}
	}

	public ushort PatternBackColor
	{
		get
		{
			return ((ushort)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(m_patternColors, PatternBackColorMask) >> PatternBackColorShift));
		}
		set
		{
			MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.cvc(ref m_patternColors, PatternBackColorMask, (ushort)(value << PatternBackColorShift));
		}
	}

	/// <summary>
	/// The setter encodes the tokens straight away for Version2007 and stores the byte length as
	/// the size, so the bytes, tokens and size stay in step for that version. InfillInternalData
	/// re-encodes for the version actually written.
	/// </summary>
	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] FirstFormula
	{
		get
		{
			return (m_firstFormulaTokens);
		}
		set
		{
			m_firstFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(value, MellaRio.ExcelVersion.Version2007);
			m_firstFormulaTokens = value;
			m_firstFormulaSize = (ushort)(m_firstFormulaBytes.Length);
		}
	}

	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] SecondFormula
	{
		get
		{
			return (m_secondFormulaTokens);
		}
		set
		{
			m_secondFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(value, MellaRio.ExcelVersion.Version2007);
			m_secondFormulaTokens = value;
			m_secondFormulaSize = (ushort)(m_secondFormulaBytes.Length);
		}
	}

	/// <summary>
	/// Returns the stored array itself. After InfillInternalData this can be null when there are no
	/// tokens.
	/// </summary>
	public byte[] FirstFormulaBytes
	{
		get
		{
			return (m_firstFormulaBytes);
		}
	}

	public byte[] SecondFormulaBytes
	{
		get
		{
			return (m_secondFormulaBytes);
		}
	}

	/// <summary>
	/// ORs a fixed flag set into the options word of a new, empty record. The bit-field defaults
	/// above are kept as separate fields.
	/// </summary>
	public ConditionalFormatRecord()
	{
		m_options |= 0x38C3FF;
	}

	/// <summary>
	/// Both of these constructors hand off to the base record; any parsing from the stream happens
	/// there.
	/// </summary>
	public ConditionalFormatRecord(System.IO.Stream stream, out int itemSize)
		:base(stream, out itemSize)
	{
	}

	public ConditionalFormatRecord(int reserve)
		:base(reserve)
	{
	}

	/// <summary>
	/// Reads the record in file order: header, then the optional number-format, font, alignment,
	/// border, pattern and protection blocks, then the two formulas. Each block helper advances
	/// offset by reference, so the order of calls here must match the byte order.
	/// </summary>
	public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
	{
		m_formatType = provider.ReadByte(offset);
		offset += 1;
		m_compareOperator = provider.ReadByte(offset);
		offset += 1;
		m_firstFormulaSize = provider.ReadUInt16(offset);
		offset += 2;
		m_secondFormulaSize = provider.ReadUInt16(offset);
		offset += 2;
		m_options = provider.ReadUInt32(offset);
		// The offset moves forward by only 1 after the 4-byte options read. The flag bits are then
		// read from bytes 7, 8 and 9 inside that same word, and the reserved word starts at 10.
		offset += 1;
		m_leftBorderNotModified = provider.ReadBit(offset, 2);
		m_rightBorderNotModified = provider.ReadBit(offset, 3);
		m_topBorderNotModified = provider.ReadBit(offset, 4);
		m_bottomBorderNotModified = provider.ReadBit(offset, 5);
		offset += 1;
		m_patternStyleNotModified = provider.ReadBit(offset, 0);
		m_patternColorNotModified = provider.ReadBit(offset, 1);
		m_patternBackColorNotModified = provider.ReadBit(offset, 2);
		offset += 1;
		m_numberFormatPresent = provider.ReadBit(offset, 1);
		m_fontFormatPresent = provider.ReadBit(offset, 2);
		// The alignment and protection flags are read only to skip their blocks. They are not kept
		// as fields.
		bool alignmentPresent = provider.ReadBit(offset, 3);
		m_borderFormatPresent = provider.ReadBit(offset, 4);
		m_patternFormatPresent = provider.ReadBit(offset, 5);
		bool protectionPresent = provider.ReadBit(offset, 6);
		offset += 1;
		m_reserved = provider.ReadUInt16(offset);
		offset += 2;
		// ParseNumberFormatBlock relies on m_reserved, so the reserved word must be read before it
		// runs.
		ParseNumberFormatBlock(provider, ref offset);
		ParseFontBlock(provider, ref offset);
		// The alignment block is stepped over as 8 bytes and its contents are not stored.
		if (alignmentPresent)
		{
			offset += 8;
		}
		ParseBorderBlock(provider, ref offset);
		ParsePatternBlock(provider, ref offset);
		if (protectionPresent)
		{
			offset += 2;
		}

		// The formula byte arrays are sized from the header sizes read earlier. A size of 0 gives
		// an empty array, which is passed to cmz with length 0.
		m_firstFormulaBytes = new byte[m_firstFormulaSize];
		provider.ReadArray(offset, m_firstFormulaBytes);
		offset = offset + m_firstFormulaSize;
		m_secondFormulaBytes = new byte[m_secondFormulaSize];
		provider.ReadArray(offset, m_secondFormulaBytes);
		m_firstFormulaTokens = MellaRio.Core.Spreadsheet.FormulaUtil.cmz((MellaRio.Core.Parser.Biff_Records.DataProvider)(new BiffDataBuffer(m_firstFormulaBytes)), m_firstFormulaSize, version);
		m_secondFormulaTokens = MellaRio.Core.Spreadsheet.FormulaUtil.cmz((MellaRio.Core.Parser.Biff_Records.DataProvider)(new BiffDataBuffer(m_secondFormulaBytes)), m_secondFormulaSize, version);

		// For any other input version, non-empty formulas are re-encoded from their tokens as
		// Version2007, and the sizes are replaced. This puts the stored bytes in the same form the
		// FirstFormula and SecondFormula setters produce.
		if (version != MellaRio.ExcelVersion.Version2007)
		{
			if (m_firstFormulaSize > 0)
			{
				m_firstFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(m_firstFormulaTokens, MellaRio.ExcelVersion.Version2007);
				m_firstFormulaSize = (ushort)(m_firstFormulaBytes.Length);
			}
			if (m_secondFormulaSize > 0)
			{
				m_secondFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(m_secondFormulaTokens, MellaRio.ExcelVersion.Version2007);
				m_secondFormulaSize = (ushort)(m_secondFormulaBytes.Length);
			}
		}
	}

	/// <summary>
	/// Writes the record. m_iLength is taken from GetStoreSize before anything is written, and the
	/// formula bytes are rebuilt from tokens for the requested version so the written sizes match
	/// the written bytes.
	/// </summary>
	public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		m_iLength = GetStoreSize(version);
		// Null or empty token arrays give a null byte array and size 0, so WriteBytes below writes
		// zero bytes for that formula.
		if (m_firstFormulaTokens != null && m_firstFormulaTokens.Length > 0)
		{
			m_firstFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(m_firstFormulaTokens, version);
			m_firstFormulaSize = (ushort)(m_firstFormulaBytes.Length);
		}
		else
		{
			m_firstFormulaBytes = null;
			m_firstFormulaSize = 0;
		}

		if (m_secondFormulaTokens != null && m_secondFormulaTokens.Length > 0)
		{
			m_secondFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(m_secondFormulaTokens, version);
			m_secondFormulaSize = (ushort)(m_secondFormulaBytes.Length);
		}
		else
		{
			m_secondFormulaBytes = null;
			m_secondFormulaSize = 0;
		}

		provider.WriteByte(offset, m_formatType);
		offset += 1;
		provider.WriteByte(offset, m_compareOperator);
		offset += 1;
		provider.WriteUInt16(offset, m_firstFormulaSize);
		offset += 2;
		provider.WriteUInt16(offset, m_secondFormulaSize);
		offset += 2;
		// The full options word is written first, and the individual flag bits are then written
		// over bytes 7-9. The separate bool fields therefore win over whatever those bits held in
		// m_options.
		provider.WriteUInt32(offset, m_options);
		offset += 1;
		provider.WriteBit(offset, m_leftBorderNotModified, 2);
		provider.WriteBit(offset, m_rightBorderNotModified, 3);
		provider.WriteBit(offset, m_topBorderNotModified, 4);
		provider.WriteBit(offset, m_bottomBorderNotModified, 5);
		offset += 1;
		provider.WriteBit(offset, m_patternStyleNotModified, 0);
		provider.WriteBit(offset, m_patternColorNotModified, 1);
		provider.WriteBit(offset, m_patternBackColorNotModified, 2);
		offset += 1;
		// Only the four presence flags kept as fields are written. The alignment and protection
		// bits keep whatever value m_options supplied.
		provider.WriteBit(offset, m_numberFormatPresent, 1);
		provider.WriteBit(offset, m_fontFormatPresent, 2);
		provider.WriteBit(offset, m_borderFormatPresent, 4);
		provider.WriteBit(offset, m_patternFormatPresent, 5);
		offset += 1;
		provider.WriteUInt16(offset, m_reserved);
		offset += 2;
		// Only the font, border and pattern blocks are written, in that order. Their presence
		// flags must match GetStoreSize for the length to be right.
		SerializeFontBlock(provider, ref offset);
		SerializeBorderBlock(provider, ref offset);
		SerializePatternBlock(provider, ref offset);

		provider.WriteBytes(offset, m_firstFormulaBytes, 0, m_firstFormulaSize);
		offset = offset + m_firstFormulaSize;
		provider.WriteBytes(offset, m_secondFormulaBytes, 0, m_secondFormulaSize);
		offset = offset + m_secondFormulaSize;
	}

	/// <summary>
	/// Consumes the number-format block only to move offset past it.
	/// </summary>
	private void ParseNumberFormatBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!m_numberFormatPresent)
		{
			return;
		}

		bool hasFormatIndex = (m_reserved & 32768) == 1;
		if (hasFormatIndex)
		{
			offset += 1;
			m_numberFormatIndex = provider.ReadByte(offset);
			offset += 1;
			return;
		}

		// In this branch the 16-bit value read first is discarded. ReadStringUpdateOffset is
		// called with 0 and advances offset past the string.
		provider.ReadUInt16(offset);
		offset += 2;
		int num = 0;
		provider.ReadStringUpdateOffset(ref offset, num);
	}

	/// <summary>
	/// The block is at least 118 bytes, read at fixed positions: height at +64, options +68, weight
	/// +72, escapement +74, underline +76, colour +80, modified options +88, weight flag +92 and
	/// underline flag +96. The rest is skipped.
	/// </summary>
	private void ParseFontBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!IsFontFormatPresent)
		{
			return;
		}

		offset += FontReservedSize;
		m_fontHeight = provider.ReadUInt32(offset);
		offset += 4;
		m_fontOptions = provider.ReadUInt32(offset);
		offset += 4;
		m_fontWeight = provider.ReadUInt16(offset);
		offset += 2;
		m_fontEscapement = provider.ReadUInt16(offset);
		offset += 2;
		m_fontUnderline = provider.ReadByte(offset);
		offset += 1;
		offset += FontUnusedSize;
		m_fontColorIndex = provider.ReadUInt32(offset);
		offset += 4;
		// The 4 bytes at +84 are skipped here; SerializeFontBlock writes zero into them.
		offset += 4;
		m_fontModifiedOptions = provider.ReadUInt32(offset);
		offset += 4;
		m_fontWeightNotModified = provider.ReadUInt32(offset);
		offset += 4;
		m_fontUnderlineNotModified = provider.ReadUInt32(offset);
		offset += 4;
		// Skips the 16 trailing bytes and the final 2-byte word, which brings the total to 118.
		offset += FontTrailingSize;
		offset += 2;
	}

	/// <summary>
	/// The 8-byte border block holds 2 bytes of line styles and 4 bytes of colours. The last 2
	/// bytes are skipped on read and written as 0.
	/// </summary>
	private void ParseBorderBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!IsBorderFormatPresent)
		{
			return;
		}

		m_borderLineStyles = provider.ReadUInt16(offset);
		offset += 2;
		m_borderColors = provider.ReadUInt32(offset);
		offset += 4;
		offset += 2;
	}

	/// <summary>
	/// The 4-byte pattern block holds the style word, then the colour word.
	/// </summary>
	private void ParsePatternBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!IsPatternFormatPresent)
		{
			return;
		}
		m_patternStyle = provider.ReadUInt16(offset);
		offset += 2;
		m_patternColors = provider.ReadUInt16(offset);
		offset += 2;
	}

	/// <summary>
	/// Mirrors ParseFontBlock byte for byte. Reserved, unused and trailing areas are filled with
	/// zeros, and the final word is written as 1.
	/// </summary>
	private void SerializeFontBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		// This null check comes before the presence check, so a null provider throws here even
		// when no font block would be written.
		if (provider == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("豧㦯⡸㦊\xe800Ä\u2001⧣㠵當䗸甹਺值放ᗀ\uf9c2蟄돦㆘晊", 14));
		}
		if (!IsFontFormatPresent)
		{
			return;
		}
		for (int i = 0; i < FontReservedSize; i++)
		{
			provider.WriteByte(offset, 0);
			offset += 1;
		}
		provider.WriteUInt32(offset, m_fontHeight);
		offset += 4;
		provider.WriteUInt32(offset, m_fontOptions);
		offset += 4;
		provider.WriteUInt16(offset, m_fontWeight);
		offset += 2;
		provider.WriteUInt16(offset, m_fontEscapement);
		offset += 2;
		provider.WriteByte(offset, m_fontUnderline);
		offset += 1;
		for (int i = 0; i < FontUnusedSize; i++)
		{
			provider.WriteByte(offset, 0);
			offset += 1;
		}
		provider.WriteUInt32(offset, m_fontColorIndex);
		offset += 4;
		provider.WriteUInt32(offset, (uint)(0));
		offset += 4;
		provider.WriteUInt32(offset, m_fontModifiedOptions);
		offset += 4;
		provider.WriteUInt32(offset, m_fontWeightNotModified);
		offset += 4;
		provider.WriteUInt32(offset, m_fontUnderlineNotModified);
		offset += 4;
		for (int i = 0; i < FontTrailingSize; i++)
		{
			provider.WriteByte(offset, 0);
			offset += 1;
		}
		provider.WriteUInt16(offset, (ushort)(1));
		offset += 2;
	}

	/// <summary>
	/// Unlike the font block, the presence check comes first here. A null provider only throws when
	/// a border block would be written.
	/// </summary>
	private void SerializeBorderBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!IsBorderFormatPresent)
		{
			return;
		}
		if (provider == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		provider.WriteUInt16(offset, m_borderLineStyles);
		offset += 2;
		provider.WriteUInt32(offset, m_borderColors);
		offset += 4;
		provider.WriteUInt16(offset, (ushort)(0));
		offset += 2;
	}

	/// <summary>
	/// Same ordering as the border block: an absent pattern block returns before the provider is
	/// checked.
	/// </summary>
	private void SerializePatternBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!IsPatternFormatPresent)
		{
			return;
		}
		if (provider == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("瀤牦⹨≪㑮쩰灲玴϶維㉼㜾摀ᜂ䇄ᓆ㤈㕪志㗌\U0000962e⢐硒㔔扖䕘彚㨜樞", 10));
		}
		provider.WriteUInt16(offset, m_patternStyle);
		offset += 2;
		provider.WriteUInt16(offset, m_patternColors);
		offset += 2;
	}

	/// <summary>
	/// Example: with font and border present, 12 + 118 + 8 = 138 bytes, plus whatever babc reports
	/// for each formula's tokens in the given version. Alignment and protection are never counted,
	/// since they are not written.
	/// </summary>
	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		int num = MinRecordSize;
		if (IsFontFormatPresent)
		{
			num += FontBlockSize;
		}
		if (IsBorderFormatPresent)
		{
			num += 8;
		}
		if (IsPatternFormatPresent)
		{
			num += 4;
		}
		num += FormulaSizeCalculator.babc(m_firstFormulaTokens, version, true);
		num += FormulaSizeCalculator.babc(m_secondFormulaTokens, version, true);
		return num;
	}

	/// <summary>
	/// After base.Clone, the four array fields are replaced with CloneHelper results instead of the
	/// references base.Clone left in them.
	/// </summary>
	public override object Clone()
	{
		ConditionalFormatRecord obj = (ConditionalFormatRecord)(base.Clone());
		obj.m_firstFormulaBytes = CloneHelper.CloneByteArray(m_firstFormulaBytes);
		obj.m_secondFormulaBytes = CloneHelper.CloneByteArray(m_secondFormulaBytes);
		obj.m_firstFormulaTokens = CloneHelper.ClonePtgArray(m_firstFormulaTokens);
		obj.m_secondFormulaTokens = CloneHelper.ClonePtgArray(m_secondFormulaTokens);
		return obj;
	}

	/// <summary>
	/// XORs the hashes of the scalar fields. The formula byte and token arrays do not take part.
	/// </summary>
	public override int GetHashCode()
	{
		int num = m_formatType.GetHashCode() ^ m_compareOperator.GetHashCode() ^ m_firstFormulaSize.GetHashCode() ^ m_secondFormulaSize.GetHashCode() ^ m_options.GetHashCode() ^ m_reserved.GetHashCode() ^ m_leftBorderNotModified.GetHashCode() ^ m_rightBorderNotModified.GetHashCode() ^ m_topBorderNotModified.GetHashCode() ^ m_bottomBorderNotModified.GetHashCode() ^ m_patternStyleNotModified.GetHashCode() ^ m_patternColorNotModified.GetHashCode() ^ m_patternBackColorNotModified.GetHashCode() ^ m_numberFormatPresent.GetHashCode() ^ m_fontFormatPresent.GetHashCode() ^ m_borderFormatPresent.GetHashCode() ^ m_patternFormatPresent.GetHashCode() ^ m_fontHeight.GetHashCode() ^ m_fontOptions.GetHashCode() ^ m_fontWeight.GetHashCode() ^ m_fontEscapement.GetHashCode() ^ m_fontUnderline.GetHashCode() ^ m_numberFormatIndex.GetHashCode() ^ m_fontColorIndex.GetHashCode() ^ m_fontModifiedOptions.GetHashCode() ^ m_fontWeightNotModified.GetHashCode() ^ m_fontUnderlineNotModified.GetHashCode() ^ m_borderLineStyles.GetHashCode() ^ m_borderColors.GetHashCode() ^ m_patternStyle.GetHashCode() ^ m_patternColors.GetHashCode();
		return num;
	}

	/// <summary>
	/// Compares scalar fields directly and formulas by their byte arrays through CompareArrays. The
	/// token arrays are not compared, so two records are equal when their encoded bytes match.
	/// </summary>
	public override bool Equals(object obj)
	{
		ConditionalFormatRecord record = obj as ConditionalFormatRecord;
		if (record == null)
		{
			return false;
		}

		return m_formatType == record.m_formatType
			&& m_compareOperator == record.m_compareOperator
			&& m_firstFormulaSize == record.m_firstFormulaSize
			&& m_secondFormulaSize == record.m_secondFormulaSize
			&& m_options == record.m_options
			&& m_leftBorderNotModified == record.m_leftBorderNotModified
			&& m_rightBorderNotModified == record.m_rightBorderNotModified
			&& m_topBorderNotModified == record.m_topBorderNotModified
			&& m_bottomBorderNotModified == record.m_bottomBorderNotModified
			&& m_patternStyleNotModified == record.m_patternStyleNotModified
			&& m_patternColorNotModified == record.m_patternColorNotModified
			&& m_patternBackColorNotModified == record.m_patternBackColorNotModified
			&& m_numberFormatPresent == record.m_numberFormatPresent
			&& m_fontFormatPresent == record.m_fontFormatPresent
			&& m_borderFormatPresent == record.m_borderFormatPresent
			&& m_patternFormatPresent == record.m_patternFormatPresent
			&& m_fontHeight == record.m_fontHeight
			&& m_fontOptions == record.m_fontOptions
			&& m_fontWeight == record.m_fontWeight
			&& m_fontEscapement == record.m_fontEscapement
			&& m_fontUnderline == record.m_fontUnderline
			&& m_numberFormatIndex == record.m_numberFormatIndex
			&& m_fontColorIndex == record.m_fontColorIndex
			&& m_fontModifiedOptions == record.m_fontModifiedOptions
			&& m_fontWeightNotModified == record.m_fontWeightNotModified
			&& m_fontUnderlineNotModified == record.m_fontUnderlineNotModified
			&& m_borderLineStyles == record.m_borderLineStyles
			&& m_borderColors == record.m_borderColors
			&& m_patternStyle == record.m_patternStyle
			&& m_patternColors == record.m_patternColors
			&& MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.CompareArrays(m_firstFormulaBytes, record.m_firstFormulaBytes)
			&& MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.CompareArrays(m_secondFormulaBytes, record.m_secondFormulaBytes);
	}
}
