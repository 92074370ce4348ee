/*
 * Holds one conditional-formatting rule as a binary record with three parts: a 12-byte header,
 * optional font, border and pattern blocks, and two formulas. ParseStructure reads the header and
 * its flag bits, and those bits decide which optional blocks are read or skipped. It then copies
 * the formula bytes, turns them into Ptg arrays with FormulaUtil.cmh, and re-encodes them in
 * Version2007 form when the source is another version. InfillInternalData re-encodes the Ptg
 * arrays for the target version and writes header, blocks and formulas in the same order, and
 * GetEstimatedSize adds up the same block sizes. The remaining properties pack and unpack bit
 * ranges of the stored fields.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// This record specifies conditional formatting criteria.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.CF)]
internal class ConditionalFormatRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
    #region Consts
    /// <summary>
    /// Header length: 1 condition byte + 1 operator byte + 2 + 2 formula sizes + 4 option bytes + 2
    /// reserved bytes = 12.
    /// </summary>
    private const ushort DEF_MIN_RECORD_SIZE = 12;
    /// <summary>
    /// Width of the leading area of the font block, which ParseExtDatas skips and InfillExtDatas
    /// fills with zeros.
    /// </summary>
    private const int DEF_FONT_NAME_SIZE = 64;
    private const int DEF_FONT_RESERVED_SIZE = 3;
    private const int DEF_FONT_UNUSED_SIZE = 16;
    /// <summary>
    /// DEF_FONT_FORMAT_MASK and DEF_BORDER_FORMAT_MASK test m_uinFontFlags, while DEF_LOCKED_MASK
    /// and DEF_HIDDEN_MASK test m_uinProtectionFlags, so equal values here do not clash.
    /// </summary>
    private const uint DEF_FONT_FORMAT_MASK = 2u;
    private const uint DEF_BORDER_FORMAT_MASK = 128u;
    private const uint DEF_LOCKED_MASK = 2u;
    private const uint DEF_HIDDEN_MASK = 128u;
    /// <summary>
    /// Each border side's line style takes one 4-bit nibble of m_ushortBorderStyles: left in bits
    /// 0-3, right in 4-7, top in 8-11 and bottom in 12-15.
    /// </summary>
    private const ushort DEF_LEFT_BORDER_MASK = 0x000F;
    private const ushort DEF_RIGHT_BORDER_MASK = 0x00F0;
    private const ushort DEF_TOP_BORDER_MASK = 0x0F00;
    private const ushort DEF_BOTTOM_BORDER_MASK = 0xF000;
    /// <summary>
    /// Each border colour index is 7 bits wide: left in bits 0-6, right in 7-13, top in 16-22 and
    /// bottom in 23-29, and each shift below moves its bits down to bit 0.
    /// </summary>
    private const uint DEF_LEFT_COLOR_MASK = 0x0000007F;
    private const uint DEF_RIGHT_COLOR_MASK = 0x00003F80;
    private const uint DEF_TOP_COLOR_MASK = 0x007F0000;
    private const uint DEF_BOTTOM_COLOR_MASK = 0x3F800000;
    private const int DEF_LEFT_COLOR_SHIFT = 0;
    private const int DEF_RIGHT_COLOR_SHIFT = 7;
    private const int DEF_TOP_COLOR_SHIFT = 16;
    private const int DEF_BOTTOM_COLOR_SHIFT = 23;
    /// <summary>
    /// Pattern style takes bits 10-15 of m_ushortPatternStyle (6 bits, 0-63), and the fore and back
    /// colours take bits 0-6 and 7-13 of m_ushortPatternColors.
    /// </summary>
    private const ushort DEF_PATTERN_MASK = 0xFC00;
    private const ushort DEF_PATTERN_FORE_MASK = 0x007F;
    private const ushort DEF_PATTERN_BACK_MASK = 0x3F80;
    private const int DEF_PATTERN_SHIFT = 10;
    private const int DEF_PATTERN_BACK_SHIFT = 7;
    /// <summary>
    /// Font block: 64 + 4 + 4 + 2 + 2 + 1 + 3 + 4 + 4 + 4 + 4 + 4 + 16 + 2 = 118 bytes, the exact
    /// amount ParseExtDatas advances and InfillExtDatas writes.
    /// </summary>
    private const int DEF_FONT_BLOCK_SIZE = 118;
    /// <summary>
    /// Border block: 2 style bytes + 4 colour bytes + 2 trailing bytes = 8, and the pattern block
    /// below is 2 + 2 = 4.
    /// </summary>
    private const int DEF_BORDER_BLOCK_SIZE = 8;
    private const int DEF_PATTERN_BLOCK_SIZE = 4;

    /// <summary>
    /// Value of a color that is not set.
    /// </summary>
    public const uint UnsetValue = 0xFFFFFFFF;
    #endregion

    #region Fields
    /// <summary>
    /// Layout attributes give the byte offset and width of each header field, and these offsets
    /// match the order ParseStructure and InfillInternalData walk.
    /// </summary>
    [FieldLayout(0, 1)]
    private byte m_byteConditionType = 1;
    [FieldLayout(1, 1)]
    private byte m_byteComparisonOperator = 1;
    [FieldLayout(2, 2)]
    private UInt16 m_ushortFirstFormulaSize;
    [FieldLayout(4, 2)]
    private UInt16 m_ushortSecondFormulaSize;
    [FieldLayout(6, 4)]
    private UInt32 m_uinOptionsFlags;
    [FieldLayout(10, 2)]
    private UInt16 m_ushortReserved;

    /// <summary>
    /// These bit flags lie inside bytes 7 to 9 of the 4-byte options field at offset 6, so they are
    /// a second view of the same bytes rather than extra space.
    /// </summary>
    [FieldLayout(7, 2, TFieldType.Bit)]
    private Boolean m_bValueFlag = true;
    [FieldLayout(7, 3, TFieldType.Bit)]
    private Boolean m_bCategoryFlag = true;
    [FieldLayout(7, 4, TFieldType.Bit)]
    private Boolean m_bSeriesFlag = true;
    [FieldLayout(7, 5, TFieldType.Bit)]
    private Boolean m_bBubbleSizeFlag = true;
    [FieldLayout(8, 0, TFieldType.Bit)]
    private Boolean m_bOutlineFlag = true;
    [FieldLayout(8, 1, TFieldType.Bit)]
    private Boolean m_bShadowFlag = true;
    [FieldLayout(8, 2, TFieldType.Bit)]
    private Boolean m_bBorderFlag = true;
    /// <summary>
    /// Byte 9 bit 1 gates ParseFonts. The other byte 9 flags gate the font (bit 2), border (bit 4)
    /// and pattern (bit 5) blocks.
    /// </summary>
    [FieldLayout(9, 1, TFieldType.Bit)]
    private Boolean m_bFontFlag;
    [FieldLayout(9, 2, TFieldType.Bit)]
    private Boolean m_bIsMultiple;
    [FieldLayout(9, 4, TFieldType.Bit)]
    private Boolean m_bIsInverted;
    [FieldLayout(9, 5, TFieldType.Bit)]
    private Boolean m_bIsItalic;

    /// <summary>
    /// Starts at 0xFFFFFFFF, the same value as UnsetValue.
    /// </summary>
    private UInt32 m_uinUndefinedColor = 0xFFFFFFFF;
    private UInt32 m_uinFontFlags;
    private UInt16 m_usFontWeight = 400;
    private UInt16 m_ushortFontVerticalAlignment;
    private Byte m_byteUnderlineStyle;
    private Byte m_byteFontOption;
    private UInt32 m_uinFontColorIndex = 0xFFFFFFFF;
    /// <summary>
    /// 15 sets bits 0-3: bit 1 is set, so IsLocked starts false, and bit 7 is clear, so
    /// HasProtection starts true.
    /// </summary>
    private UInt32 m_uinProtectionFlags = 15;
    /// <summary>
    /// Stored as 1 by default, which the inverted ApplyFontFlag and ApplyAlignmentFlag getters
    /// report as false.
    /// </summary>
    private UInt32 m_uinApplyFontFlag = 1;
    private UInt32 m_uinApplyAlignmentFlag = 1;
    private UInt16 m_ushortBorderStyles;
    private UInt32 m_uinBorderColors;
    private UInt16 m_ushortPatternStyle;
    private UInt16 m_ushortPatternColors;

    /// <summary>
    /// The first formula's coding.
    /// </summary>
    private Byte[] m_arrFirstFormulaCode = new Byte[0];
    /// <summary>
    /// The second formula's coding.
    /// </summary>
    private Byte[] m_arrSecondFormulaCode = new Byte[0];
    /// <summary>
    /// The first Ptg formula.
    /// </summary>
    private Ptg[] m_arrFirstFormulaPtg;
    /// <summary>
    /// The second Ptg formula.
    /// </summary>
    private Ptg[] m_arrSecondFormulaPtg;
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets condition type.
    /// </summary>
    public ConditionalFormatType FormatType
    {
        // Casts the raw byte with no range check, so any parsed value comes back even if no enum
        // member has it.
        get { return (ConditionalFormatType)m_byteConditionType; }
        set { m_byteConditionType = (byte)value; }
    }

    /// <summary>
    /// Gets or sets comparison operator type.
    /// </summary>
    public ComparisonOperatorType ComparisonOperator
    {
        get { return (ComparisonOperatorType)m_byteComparisonOperator; }
        set { m_byteComparisonOperator = (byte)value; }
    }

    /// <summary>
    /// Gets the size of the first formula.
    /// </summary>
    public UInt16 FormulaOneSize
    {
        // Kept equal to the first formula's byte length by the FirstFormula setter, ParseStructure
        // and InfillInternalData.
        get { return m_ushortFirstFormulaSize; }
    }

    /// <summary>
    /// Gets the size of the second formula.
    /// </summary>
    public UInt16 FormulaTwoSize
    {
        get { return m_ushortSecondFormulaSize; }
    }

    /// <summary>
    /// Gets the option flags.
    /// </summary>
    public UInt32 OptionFlags
    {
        // Raw 4-byte value as last read or set by the constructor; the bool flags may differ from
        // its bits until InfillInternalData writes them over it.
        get { return m_uinOptionsFlags; }
    }

    /// <summary>
    /// Gets the reserved field.
    /// </summary>
    public UInt16 Reserved
    {
        get { return m_ushortReserved; }
    }

    /// <summary>
    /// The stored bit means shown, so the getter and setter both negate it; with the field default
    /// of true this reports false.
    /// </summary>
    public Boolean ValueHidden
    {
        get { return !m_bValueFlag; }
        set { m_bValueFlag = !value; }
    }

    public Boolean CategoryHidden
    {
        get { return !m_bCategoryFlag; }
        set { m_bCategoryFlag = !value; }
    }

    public Boolean SeriesHidden
    {
        get { return !m_bSeriesFlag; }
        set { m_bSeriesFlag = !value; }
    }

    public Boolean BubbleSizeHidden
    {
        get { return !m_bBubbleSizeFlag; }
        set { m_bBubbleSizeFlag = !value; }
    }

    /// <summary>
    /// Like the hidden flags above, returns the negation of the stored bit, so the default true
    /// field reads as false.
    /// </summary>
    public Boolean OutlineFlag
    {
        get { return !m_bOutlineFlag; }
        set { m_bOutlineFlag = !value; }
    }

    public Boolean ShadowFlag
    {
        get { return !m_bShadowFlag; }
        set { m_bShadowFlag = !value; }
    }

    public Boolean BorderFlag
    {
        get { return !m_bBorderFlag; }
        set { m_bBorderFlag = !value; }
    }

    /// <summary>
    /// Gets or sets whether the font block is present.
    /// </summary>
    public Boolean IsMultiple
    {
        // Stored in byte 9 bit 2, and when true adds the 118-byte block to GetEstimatedSize.
        get { return m_bIsMultiple; }
        set { m_bIsMultiple = value; }
    }

    /// <summary>
    /// Gets or sets whether the border block is present.
    /// </summary>
    public Boolean IsInverted
    {
        // Stored in byte 9 bit 4, and when true adds the 8-byte block to parsing, writing and
        // GetEstimatedSize.
        get { return m_bIsInverted; }
        set { m_bIsInverted = value; }
    }

    /// <summary>
    /// Gets or sets whether the pattern block is present.
    /// </summary>
    public Boolean IsItalic
    {
        // Stored in byte 9 bit 5, and when true adds the 4-byte block to parsing, writing and
        // GetEstimatedSize.
        get { return m_bIsItalic; }
        set { m_bIsItalic = value; }
    }

    /// <summary>
    /// Gets the minimum size of the record.
    /// </summary>
    public override int GetStoreSize3
    {
        // Covers only the fixed header; GetEstimatedSize adds the optional blocks and formula
        // sizes.
        get { return DEF_MIN_RECORD_SIZE; }
    }

    public UInt32 UndefinedColor
    {
        get { return m_uinUndefinedColor; }
        set
        {
            if (m_uinUndefinedColor != value)
            {
                m_uinUndefinedColor = value;
            }
        }
    }

    public Boolean HasFontFormat
    {
        // Tests bit 1 (value 2) of m_uinFontFlags, which ParseExtDatas reads and InfillExtDatas
        // writes only when IsMultiple is true.
        get { return (m_uinFontFlags & DEF_FONT_FORMAT_MASK) != 0; }
        set
        {
            if (value != HasFontFormat)
            {
                // The bit is cleared first, so the addition that follows acts as a bitwise OR.
                // Example: flags 0x80, set true gives 0x80 & ~2 = 0x80, then + 2 = 0x82.
                m_uinFontFlags &= ~DEF_FONT_FORMAT_MASK;
                if (value)
                {
                    m_uinFontFlags += DEF_FONT_FORMAT_MASK;
                }
            }
        }
    }

    public Boolean HasBorderFormat
    {
        // Uses bit 7 of the same m_uinFontFlags word as HasFontFormat, and is set the same way.
        get { return (m_uinFontFlags & DEF_BORDER_FORMAT_MASK) != 0; }
        set
        {
            if (value != HasBorderFormat)
            {
                m_uinFontFlags &= ~DEF_BORDER_FORMAT_MASK;
                if (value)
                {
                    m_uinFontFlags += DEF_BORDER_FORMAT_MASK;
                }
            }
        }
    }

    public UInt16 FontWeight
    {
        get { return m_usFontWeight; }
        set
        {
            if (m_usFontWeight != value)
            {
                m_usFontWeight = value;
            }
        }
    }

    /// <summary>
    /// Cast from the raw 16-bit value read in the font block, with no range check.
    /// </summary>
    public FontVertialAlignmentType FontVerticalAlignment
    {
        get { return (FontVertialAlignmentType)m_ushortFontVerticalAlignment; }
        set
        {
            if (m_ushortFontVerticalAlignment != (ushort)value)
            {
                m_ushortFontVerticalAlignment = (ushort)value;
            }
        }
    }

    public FontUnderlineType UnderlineStyle
    {
        get { return (FontUnderlineType)m_byteUnderlineStyle; }
        set
        {
            if (m_byteUnderlineStyle != (byte)value)
            {
                m_byteUnderlineStyle = (byte)value;
            }
        }
    }

    public UInt32 FontColorIndex
    {
        get { return m_uinFontColorIndex; }
        set
        {
            if (m_uinFontColorIndex != value)
            {
                m_uinFontColorIndex = value;
            }
        }
    }

    public Boolean IsLocked
    {
        // Inverted: locked when bit 1 is clear. Example: default 15 reads false; setting true
        // gives 15 & ~2 = 13, and setting false again adds 2 back.
        get { return (m_uinProtectionFlags & DEF_LOCKED_MASK) == 0; }
        set
        {
            if (value != IsLocked)
            {
                m_uinProtectionFlags &= ~DEF_LOCKED_MASK;
                if (!value)
                {
                    m_uinProtectionFlags += DEF_LOCKED_MASK;
                }
            }
        }
    }

    public Boolean HasProtection
    {
        // Inverted like IsLocked but on bit 7: default 15 reads true, and setting false gives 15 +
        // 128 = 143.
        get { return (m_uinProtectionFlags & DEF_HIDDEN_MASK) == 0; }
        set
        {
            if (value != HasProtection)
            {
                m_uinProtectionFlags &= ~DEF_HIDDEN_MASK;
                if (!value)
                {
                    m_uinProtectionFlags += DEF_HIDDEN_MASK;
                }
            }
        }
    }

    public Boolean ApplyFontFlag
    {
        // Inverted: a stored 0 reads as true, and the setter writes 0 for true and 1 for false.
        get { return m_uinApplyFontFlag == 0; }
        set { m_uinApplyFontFlag = value ? 0u : 1u; }
    }

    public Boolean ApplyAlignmentFlag
    {
        get { return m_uinApplyAlignmentFlag == 0; }
        set { m_uinApplyAlignmentFlag = value ? 0u : 1u; }
    }

    /// <summary>
    /// Gets or sets left border line style.
    /// </summary>
    public LineStyleType BorderLeftStyle
    {
        // The left nibble sits at bits 0-3, so no shift is needed, unlike the other three sides.
        get { return (LineStyleType)BiffRecordRaw.ctt(m_ushortBorderStyles, DEF_LEFT_BORDER_MASK); }
        set { BiffRecordRaw.ctt(ref m_ushortBorderStyles, DEF_LEFT_BORDER_MASK, (ushort)value); }
    }

    /// <summary>
    /// Gets or sets right border line style.
    /// </summary>
    public LineStyleType BorderRightStyle
    {
        // Shifts by 4 to move bits 4-7 down and back up. Example: style 2 is passed as 0x0020 and
        // read back as 0x0020 >> 4 = 2.
        get { return (LineStyleType)(BiffRecordRaw.ctt(m_ushortBorderStyles, DEF_RIGHT_BORDER_MASK) >> 4); }
        set { BiffRecordRaw.ctt(ref m_ushortBorderStyles, DEF_RIGHT_BORDER_MASK, (ushort)((int)value << 4)); }
    }

    /// <summary>
    /// Gets or sets top border line style.
    /// </summary>
    public LineStyleType BorderTopStyle
    {
        // Same as the right side with a shift of 8. Example: style 3 is stored as 0x0300.
        get { return (LineStyleType)(BiffRecordRaw.ctt(m_ushortBorderStyles, DEF_TOP_BORDER_MASK) >> 8); }
        set { BiffRecordRaw.ctt(ref m_ushortBorderStyles, DEF_TOP_BORDER_MASK, (ushort)((int)value << 8)); }
    }

    /// <summary>
    /// Gets or sets bottom border line style.
    /// </summary>
    public LineStyleType BorderBottomStyle
    {
        // Shift of 12 for the top nibble. Example: style 1 is stored as 0x1000.
        get { return (LineStyleType)(BiffRecordRaw.ctt(m_ushortBorderStyles, DEF_BOTTOM_BORDER_MASK) >> 12); }
        set { BiffRecordRaw.ctt(ref m_ushortBorderStyles, DEF_BOTTOM_BORDER_MASK, (ushort)((int)value << 12)); }
    }

    /// <summary>
    /// Gets or sets left border color index.
    /// </summary>
    public UInt32 BorderColorLeft
    {
        // The mask covers 7 bits, so indexes from 0 to 127 fit in the left slot.
        get { return BiffRecordRaw.ctt(m_uinBorderColors, DEF_LEFT_COLOR_MASK); }
        set { BiffRecordRaw.ctt(ref m_uinBorderColors, DEF_LEFT_COLOR_MASK, value); }
    }

    /// <summary>
    /// Gets or sets right border color index.
    /// </summary>
    public UInt32 BorderColorRight
    {
        // Example: index 10 is passed as 10 << 7 = 0x500, which lies inside mask 0x3F80.
        get { return BiffRecordRaw.ctt(m_uinBorderColors, DEF_RIGHT_COLOR_MASK) >> DEF_RIGHT_COLOR_SHIFT; }
        set { BiffRecordRaw.ctt(ref m_uinBorderColors, DEF_RIGHT_COLOR_MASK, value << DEF_RIGHT_COLOR_SHIFT); }
    }

    /// <summary>
    /// Gets or sets top border color index.
    /// </summary>
    public UInt32 BorderColorTop
    {
        // Bits 14-15 between the right and top slots belong to no colour mask.
        get { return BiffRecordRaw.ctt(m_uinBorderColors, DEF_TOP_COLOR_MASK) >> DEF_TOP_COLOR_SHIFT; }
        set { BiffRecordRaw.ctt(ref m_uinBorderColors, DEF_TOP_COLOR_MASK, value << DEF_TOP_COLOR_SHIFT); }
    }

    /// <summary>
    /// Gets or sets bottom border color index.
    /// </summary>
    public UInt32 BorderColorBottom
    {
        // Example: index 8 is passed as 8 << 23 = 0x04000000, inside mask 0x3F800000.
        get { return BiffRecordRaw.ctt(m_uinBorderColors, DEF_BOTTOM_COLOR_MASK) >> DEF_BOTTOM_COLOR_SHIFT; }
        set { BiffRecordRaw.ctt(ref m_uinBorderColors, DEF_BOTTOM_COLOR_MASK, value << DEF_BOTTOM_COLOR_SHIFT); }
    }

    /// <summary>
    /// Gets or sets fill pattern.
    /// </summary>
    public ExcelPatternType PatternType
    {
        // Six bits at 10-15. Example: pattern 1 is stored as 1 << 10 = 0x0400.
        get { return (ExcelPatternType)(BiffRecordRaw.ctt(m_ushortPatternStyle, DEF_PATTERN_MASK) >> DEF_PATTERN_SHIFT); }
        set { BiffRecordRaw.ctt(ref m_ushortPatternStyle, DEF_PATTERN_MASK, (ushort)((int)value << DEF_PATTERN_SHIFT)); }
    }

    /// <summary>
    /// Gets or sets pattern foreground color index.
    /// </summary>
    public UInt16 PatternForeColor
    {
        get { return BiffRecordRaw.ctt(m_ushortPatternColors, DEF_PATTERN_FORE_MASK); }
        set { BiffRecordRaw.ctt(ref m_ushortPatternColors, DEF_PATTERN_FORE_MASK, value); }
    }

    /// <summary>
    /// Gets or sets pattern background color index.
    /// </summary>
    public UInt16 PatternBackColor
    {
        // Bits 7-13, shifted down by 7 and cast back to 16 bits. Example: back colour 9 is stored
        // as 0x0480.
        get { return (UInt16)(BiffRecordRaw.ctt(m_ushortPatternColors, DEF_PATTERN_BACK_MASK) >> DEF_PATTERN_BACK_SHIFT); }
        set { BiffRecordRaw.ctt(ref m_ushortPatternColors, DEF_PATTERN_BACK_MASK, (ushort)(value << DEF_PATTERN_BACK_SHIFT)); }
    }

    /// <summary>
    /// The first formula, as a non-shared formula in RPN.
    /// </summary>
    public Ptg[] FirstFormula
    {
        get { return m_arrFirstFormulaPtg; }
        set
        {
            // Always encodes in Version2007 form whatever file version is later written;
            // InfillInternalData re-encodes for the real target. The bytes are built before any
            // field is assigned, so if FormulaUtil.cmh throws, all three fields keep their old
            // values.
            m_arrFirstFormulaCode = FormulaUtil.cmh(value, ExcelVersion.Version2007);
            m_arrFirstFormulaPtg = value;
            m_ushortFirstFormulaSize = (UInt16)m_arrFirstFormulaCode.Length;
        }
    }

    /// <summary>
    /// The second formula, as a non-shared formula in RPN.
    /// </summary>
    public Ptg[] SecondFormula
    {
        get { return m_arrSecondFormulaPtg; }
        set
        {
            // Same as FirstFormula: the bytes, the Ptg array and the size change together, and the
            // size is the encoded byte count.
            m_arrSecondFormulaCode = FormulaUtil.cmh(value, ExcelVersion.Version2007);
            m_arrSecondFormulaPtg = value;
            m_ushortSecondFormulaSize = (UInt16)m_arrSecondFormulaCode.Length;
        }
    }

    /// <summary>
    /// The first formula bytes.
    /// </summary>
    public Byte[] FirstFormulaBytes
    {
        // Returns the internal array itself, not a copy, and after InfillInternalData with an
        // empty formula it can be null.
        get { return m_arrFirstFormulaCode; }
    }

    /// <summary>
    /// The second formula bytes.
    /// </summary>
    public Byte[] SecondFormulaBytes
    {
        get { return m_arrSecondFormulaCode; }
    }

    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the record.
    /// </summary>
    public ConditionalFormatRecord()
    {
        // Sets default option bits; InfillInternalData later writes the bool flag fields over
        // bytes 7-9 of this value, so those fields decide the bits they cover.
        m_uinOptionsFlags |= 0x0038C3FF;
    }

    /// <summary>
    /// Initializes a new instance of the record from a stream.
    /// </summary>
    public ConditionalFormatRecord(Stream arrData, out int iOffset)
        : base(arrData, out iOffset)
    {
    }

    /// <summary>
    /// Initializes a new instance of the record.
    /// </summary>
    public ConditionalFormatRecord(int iLength) : base(iLength)
    {
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Parses the record data.
    /// </summary>
    /// <param name="arrData">Data which contain this record.</param>
    /// <param name="iOffset">Offset in data array.</param>
    /// <param name="iRecordLength">Length of record to parse.</param>
    public override void ParseStructure(DataProvider arrData, Int32 iOffset, Int32 iRecordLength, ExcelVersion version)
    {
        // Reads the header strictly in layout order; each step moves iOffset by the width just
        // read.
        m_byteConditionType = arrData.ReadByte(iOffset);
        iOffset++;
        m_byteComparisonOperator = arrData.ReadByte(iOffset);
        iOffset++;
        m_ushortFirstFormulaSize = arrData.ReadUInt16(iOffset);
        iOffset += 2;
        m_ushortSecondFormulaSize = arrData.ReadUInt16(iOffset);
        iOffset += 2;
        // Reads all four option bytes at offset 6 but advances by only one, so the following bit
        // reads address bytes 7, 8 and 9 of that same value. Example: a record starting at 0
        // leaves iOffset at 7 here.
        m_uinOptionsFlags = arrData.ReadUInt32(iOffset);
        iOffset++;
        m_bValueFlag = arrData.ReadBit(iOffset, 2);
        m_bCategoryFlag = arrData.ReadBit(iOffset, 3);
        m_bSeriesFlag = arrData.ReadBit(iOffset, 4);
        m_bBubbleSizeFlag = arrData.ReadBit(iOffset, 5);
        iOffset++;
        m_bOutlineFlag = arrData.ReadBit(iOffset, 0);
        m_bShadowFlag = arrData.ReadBit(iOffset, 1);
        m_bBorderFlag = arrData.ReadBit(iOffset, 2);
        iOffset++;
        m_bFontFlag = arrData.ReadBit(iOffset, 1);
        m_bIsMultiple = arrData.ReadBit(iOffset, 2);
        // Bits 3 and 6 of byte 9 are kept only in locals, used to skip their blocks later in this
        // method.
        bool bHasNumberBlock = arrData.ReadBit(iOffset, 3);
        m_bIsInverted = arrData.ReadBit(iOffset, 4);
        m_bIsItalic = arrData.ReadBit(iOffset, 5);
        bool bHasProtectionBlock = arrData.ReadBit(iOffset, 6);
        iOffset++;
        // Reserved field at offset 10; afterwards iOffset sits 12 bytes past the start, equal to
        // DEF_MIN_RECORD_SIZE.
        m_ushortReserved = arrData.ReadUInt16(iOffset);
        iOffset += 2;

        // Optional parts follow in a fixed order: ParseFonts, font block, 8-byte block, border,
        // pattern, 2-byte block. Each helper moves iOffset by ref and returns at once when its
        // flag is off.
        this.ParseFonts(arrData, ref iOffset);
        this.ParseExtDatas(arrData, ref iOffset);
        if (bHasNumberBlock)
        {
            iOffset += 8;
        }
        this.ParseBorders(arrData, ref iOffset);
        this.ParsePatterns(arrData, ref iOffset);
        if (bHasProtectionBlock)
        {
            iOffset += 2;
        }

        // Formula bytes follow the blocks, and their lengths come from the header sizes read
        // above.
        m_arrFirstFormulaCode = new byte[m_ushortFirstFormulaSize];
        arrData.ReadArray(iOffset, m_arrFirstFormulaCode);
        iOffset += m_ushortFirstFormulaSize;
        m_arrSecondFormulaCode = new byte[m_ushortSecondFormulaSize];
        arrData.ReadArray(iOffset, m_arrSecondFormulaCode);

        // Each byte array is wrapped in a ByteArrayDataProvider and passed to FormulaUtil.cmh with
        // the source version, which yields the Ptg arrays.
        m_arrFirstFormulaPtg = FormulaUtil.cmh(new ByteArrayDataProvider(m_arrFirstFormulaCode), m_ushortFirstFormulaSize, version);
        m_arrSecondFormulaPtg = FormulaUtil.cmh(new ByteArrayDataProvider(m_arrSecondFormulaCode), m_ushortSecondFormulaSize, version);

        // For Version2007 input the bytes are kept as read; for any other version the nonempty
        // formulas are re-encoded below, so the stored bytes always end up in Version2007 form,
        // the same form the FirstFormula setter uses.
        if (version == ExcelVersion.Version2007)
        {
            return;
        }
        // The size check leaves an empty formula's zero-length array and size 0 untouched.
        if (m_ushortFirstFormulaSize > 0)
        {
            m_arrFirstFormulaCode = FormulaUtil.cmh(m_arrFirstFormulaPtg, ExcelVersion.Version2007);
            m_ushortFirstFormulaSize = (UInt16)m_arrFirstFormulaCode.Length;
        }
        if (m_ushortSecondFormulaSize > 0)
        {
            m_arrSecondFormulaCode = FormulaUtil.cmh(m_arrSecondFormulaPtg, ExcelVersion.Version2007);
            m_ushortSecondFormulaSize = (UInt16)m_arrSecondFormulaCode.Length;
        }
    }

    /// <summary>
    /// Infills internal data to array.
    /// </summary>
    /// <param name="arrData">Data to write to.</param>
    /// <param name="iOffset">Offset in array data.</param>
    public override void InfillInternalData(DataProvider arrData, Int32 iOffset, ExcelVersion version)
    {
        // Stores the value of GetStoreSize for the target version before any bytes are written.
        m_iLength = GetStoreSize(version);
        // The bytes come from the Ptg arrays, not the stored bytes, so they match the target
        // version. A null or empty array gives null bytes and size 0, which the header then
        // records and the final writes copy as zero bytes.
        if (m_arrFirstFormulaPtg != null && m_arrFirstFormulaPtg.Length > 0)
        {
            m_arrFirstFormulaCode = FormulaUtil.cmh(m_arrFirstFormulaPtg, version);
            m_ushortFirstFormulaSize = (UInt16)m_arrFirstFormulaCode.Length;
        }
        else
        {
            m_arrFirstFormulaCode = null;
            m_ushortFirstFormulaSize = 0;
        }
        if (m_arrSecondFormulaPtg != null && m_arrSecondFormulaPtg.Length > 0)
        {
            m_arrSecondFormulaCode = FormulaUtil.cmh(m_arrSecondFormulaPtg, version);
            m_ushortSecondFormulaSize = (UInt16)m_arrSecondFormulaCode.Length;
        }
        else
        {
            m_arrSecondFormulaCode = null;
            m_ushortSecondFormulaSize = 0;
        }

        arrData.WriteByte(iOffset, m_byteConditionType);
        iOffset++;

        arrData.WriteByte(iOffset, m_byteComparisonOperator);
        iOffset++;

        arrData.WriteUInt16(iOffset, this.m_ushortFirstFormulaSize);
        iOffset += 2;

        arrData.WriteUInt16(iOffset, this.m_ushortSecondFormulaSize);
        iOffset += 2;

        // Writes all four option bytes and then advances by one, so the WriteBit calls below
        // overwrite chosen bits of bytes 7, 8 and 9 of the value just written.
        arrData.WriteUInt32(iOffset, this.m_uinOptionsFlags);
        iOffset++;

        arrData.WriteBit(iOffset, m_bValueFlag, 2);
        arrData.WriteBit(iOffset, m_bCategoryFlag, 3);
        arrData.WriteBit(iOffset, m_bSeriesFlag, 4);
        arrData.WriteBit(iOffset, m_bBubbleSizeFlag, 5);
        iOffset++;

        arrData.WriteBit(iOffset, m_bOutlineFlag, 0);
        arrData.WriteBit(iOffset, m_bShadowFlag, 1);
        arrData.WriteBit(iOffset, m_bBorderFlag, 2);
        iOffset++;

        // Only bits 1, 2, 4 and 5 of byte 9 are passed to WriteBit; bits 3 and 6 keep whatever
        // m_uinOptionsFlags held.
        arrData.WriteBit(iOffset, m_bFontFlag, 1);
        arrData.WriteBit(iOffset, m_bIsMultiple, 2);
        arrData.WriteBit(iOffset, m_bIsInverted, 4);
        arrData.WriteBit(iOffset, m_bIsItalic, 5);
        iOffset++;

        // The reserved field closes the 12-byte header at offset 10.
        arrData.WriteUInt16(iOffset, this.m_ushortReserved);
        iOffset += 2;

        // Writes the font, border and pattern blocks in the order ParseStructure reads them, each
        // gated by the same flag as on parse.
        this.InfillExtDatas(arrData, ref iOffset);
        this.InfillBorders(arrData, ref iOffset);
        this.InfillPatterns(arrData, ref iOffset);

        // Formula bytes come last, written with the sizes just put into the header, so the two
        // always agree.
        arrData.WriteBytes(iOffset, m_arrFirstFormulaCode, 0, m_ushortFirstFormulaSize);
        iOffset += m_ushortFirstFormulaSize;
        arrData.WriteBytes(iOffset, m_arrSecondFormulaCode, 0, m_ushortSecondFormulaSize);
        iOffset += m_ushortSecondFormulaSize;
    }

    // Parse: Font related data field.
    private void ParseFonts(DataProvider arrData, ref int iOffset)
    {
        // Gated by byte 9 bit 1, not by IsMultiple, which gates the font block in ParseExtDatas.
        if (!m_bFontFlag)
        {
            return;
        }
        bool bSingleByte = (m_ushortReserved & 0x8000) == 1;
        if (bSingleByte)
        {
            iOffset += 1;
            m_byteFontOption = arrData.ReadByte(iOffset);
            iOffset += 1;
            return;
        }
        // The 2-byte value read here is not kept; ReadStringUpdateOffset receives iOffset by ref
        // and reads the string after it.
        arrData.ReadUInt16(iOffset);
        iOffset += 2;
        int l = 0;
        arrData.ReadStringUpdateOffset(ref iOffset, l);
    }

    // Parse: Font block data field.
    private void ParseExtDatas(DataProvider arrData, ref int iOffset)
    {
        if (!IsMultiple)
        {
            return;
        }
        // The 64 leading bytes are skipped without being read; InfillExtDatas writes zeros there.
        iOffset += DEF_FONT_NAME_SIZE;
        this.m_uinUndefinedColor = arrData.ReadUInt32(iOffset);
        iOffset += 4;
        this.m_uinFontFlags = arrData.ReadUInt32(iOffset);
        iOffset += 4;
        this.m_usFontWeight = arrData.ReadUInt16(iOffset);
        iOffset += 2;
        this.m_ushortFontVerticalAlignment = arrData.ReadUInt16(iOffset);
        iOffset += 2;
        this.m_byteUnderlineStyle = arrData.ReadByte(iOffset);
        iOffset += 1;
        iOffset += DEF_FONT_RESERVED_SIZE;
        this.m_uinFontColorIndex = arrData.ReadUInt32(iOffset);
        iOffset += 4;
        // Skips 4 bytes between the colour index and the protection flags; InfillExtDatas writes 0
        // there.
        iOffset += 4;
        this.m_uinProtectionFlags = arrData.ReadUInt32(iOffset);
        iOffset += 4;
        this.m_uinApplyFontFlag = arrData.ReadUInt32(iOffset);
        iOffset += 4;
        this.m_uinApplyAlignmentFlag = arrData.ReadUInt32(iOffset);
        iOffset += 4;
        // Skips the 16-byte area and a final 2 bytes, which brings the total advance to 118.
        iOffset += DEF_FONT_UNUSED_SIZE;
        iOffset += 2;
    }

    // Parse: Borders field
    private void ParseBorders(DataProvider arrData, ref int iOffset)
    {
        if (!IsInverted)
        {
            return;
        }
        // 2 style bytes, 4 colour bytes and 2 bytes skipped make the 8-byte border block.
        this.m_ushortBorderStyles = arrData.ReadUInt16(iOffset);
        iOffset += 2;
        this.m_uinBorderColors = arrData.ReadUInt32(iOffset);
        iOffset += 4;
        iOffset += 2;
    }

    // Parse: Patterns field
    private void ParsePatterns(DataProvider arrData, ref int iOffset)
    {
        if (!IsItalic)
        {
            return;
        }
        // Two 16-bit values, 4 bytes in all, matching DEF_PATTERN_BLOCK_SIZE.
        this.m_ushortPatternStyle = arrData.ReadUInt16(iOffset);
        iOffset += 2;
        this.m_ushortPatternColors = arrData.ReadUInt16(iOffset);
        iOffset += 2;
    }

    // Infill: Font block data field.
    private void InfillExtDatas(DataProvider arrData, ref int iOffset)
    {
        // The null check runs before the IsMultiple test, so a null provider throws here even when
        // no font block is written.
        if (arrData == null)
        {
            throw new ArgumentNullException("arrData");
        }
        if (!IsMultiple)
        {
            return;
        }
        // Writes 64 zero bytes, which ParseExtDatas skips without reading.
        for (Int32 iCount = 0; iCount < DEF_FONT_NAME_SIZE; iCount++)
        {
            arrData.WriteByte(iOffset, 0);
            iOffset += 1;
        }
        arrData.WriteUInt32(iOffset, this.m_uinUndefinedColor);
        iOffset += 4;
        arrData.WriteUInt32(iOffset, this.m_uinFontFlags);
        iOffset += 4;
        arrData.WriteUInt16(iOffset, this.m_usFontWeight);
        iOffset += 2;
        arrData.WriteUInt16(iOffset, this.m_ushortFontVerticalAlignment);
        iOffset += 2;
        arrData.WriteByte(iOffset, this.m_byteUnderlineStyle);
        iOffset += 1;
        for (Int32 iCount = 0; iCount < DEF_FONT_RESERVED_SIZE; iCount++)
        {
            arrData.WriteByte(iOffset, 0);
            iOffset += 1;
        }
        arrData.WriteUInt32(iOffset, this.m_uinFontColorIndex);
        iOffset += 4;
        // Writes 4 zero bytes in the slot that ParseExtDatas skips.
        arrData.WriteUInt32(iOffset, 0);
        iOffset += 4;
        arrData.WriteUInt32(iOffset, this.m_uinProtectionFlags);
        iOffset += 4;
        arrData.WriteUInt32(iOffset, this.m_uinApplyFontFlag);
        iOffset += 4;
        arrData.WriteUInt32(iOffset, this.m_uinApplyAlignmentFlag);
        iOffset += 4;
        for (Int32 iCount = 0; iCount < DEF_FONT_UNUSED_SIZE; iCount++)
        {
            arrData.WriteByte(iOffset, 0);
            iOffset += 1;
        }
        // The closing 2 bytes are always written as 1; ParseExtDatas skips them on read.
        arrData.WriteUInt16(iOffset, 1);
        iOffset += 2;
    }

    // Infill: Borders field
    private void InfillBorders(DataProvider arrData, ref int iOffset)
    {
        if (!IsInverted)
        {
            return;
        }
        // Unlike InfillExtDatas, the null check comes after the flag test, so a null provider with
        // IsInverted false returns without error.
        if (arrData == null)
        {
            throw new ArgumentNullException("arrData");
        }
        arrData.WriteUInt16(iOffset, this.m_ushortBorderStyles);
        iOffset += 2;
        arrData.WriteUInt32(iOffset, this.m_uinBorderColors);
        iOffset += 4;
        // Writes 2 zero bytes to complete the 8-byte border block.
        arrData.WriteUInt16(iOffset, 0);
        iOffset += 2;
    }

    // Infill: Patterns field.
    private void InfillPatterns(DataProvider arrData, ref int iOffset)
    {
        if (!IsItalic)
        {
            return;
        }
        if (arrData == null)
        {
            throw new ArgumentNullException("arrData");
        }
        arrData.WriteUInt16(iOffset, this.m_ushortPatternStyle);
        iOffset += 2;
        arrData.WriteUInt16(iOffset, this.m_ushortPatternColors);
        iOffset += 2;
    }

    #endregion

    /// <summary>
    /// Length of the record in file
    /// </summary>
    /// <param name="version">Excel file format version</param>
    /// <returns>Returns the length of this record.</returns>
    public override int GetEstimatedSize(ExcelVersion version)
    {
        // Starts at the 12-byte header and adds each flagged block. Example: IsMultiple and
        // IsItalic true, IsInverted false gives 12 + 118 + 4 = 134 before the formula sizes.
        Int32 iSize = DEF_MIN_RECORD_SIZE;
        if (IsMultiple)
        {
            iSize += DEF_FONT_BLOCK_SIZE;
        }
        if (IsInverted)
        {
            iSize += DEF_BORDER_BLOCK_SIZE;
        }
        if (IsItalic)
        {
            iSize += DEF_PATTERN_BLOCK_SIZE;
        }
        // Formula sizes come from FormulaSizeCalculator.baah on the Ptg arrays for the given
        // version, not from the stored byte arrays.
        iSize += FormulaSizeCalculator.baah(m_arrFirstFormulaPtg, version, true);
        iSize += FormulaSizeCalculator.baah(m_arrSecondFormulaPtg, version, true);
        return iSize;
    }

    #region ICloneable members
    /// <summary>
    /// Returns clone of this object.
    /// </summary>
    /// <returns>Clone of this object.</returns>
    public override object Clone()
    {
        // base.Clone copies the scalar fields, and the four arrays are then replaced with copies
        // so the clone and the source share no formula data.
        ConditionalFormatRecord res = (ConditionalFormatRecord)base.Clone();
        res.m_arrFirstFormulaCode = DeepCopyHelper.CopyByteArray(m_arrFirstFormulaCode);
        res.m_arrSecondFormulaCode = DeepCopyHelper.CopyByteArray(m_arrSecondFormulaCode);
        res.m_arrFirstFormulaPtg = DeepCopyHelper.ClonePtgArray(m_arrFirstFormulaPtg);
        res.m_arrSecondFormulaPtg = DeepCopyHelper.ClonePtgArray(m_arrSecondFormulaPtg);
        return res;
    }
    #endregion

    #region Equals and GetHashcode

    /// <summary>
    /// Returns this object hash code.
    /// </summary>
    /// <returns>HashCode of this object.</returns>
    public override int GetHashCode()
    {
        // XORs the hash codes of the scalar fields only; formula content is left out, so records
        // that differ only in formulas hash alike while Equals still tells them apart.
        int result = m_byteConditionType.GetHashCode() ^
        m_byteComparisonOperator.GetHashCode() ^
        m_ushortFirstFormulaSize.GetHashCode() ^
        m_ushortSecondFormulaSize.GetHashCode() ^
        m_uinOptionsFlags.GetHashCode() ^
        m_ushortReserved.GetHashCode() ^
        m_bValueFlag.GetHashCode() ^
        m_bCategoryFlag.GetHashCode() ^
        m_bSeriesFlag.GetHashCode() ^
        m_bBubbleSizeFlag.GetHashCode() ^
        m_bOutlineFlag.GetHashCode() ^
        m_bShadowFlag.GetHashCode() ^
        m_bBorderFlag.GetHashCode() ^
        m_bFontFlag.GetHashCode() ^
        m_bIsMultiple.GetHashCode() ^
        m_bIsInverted.GetHashCode() ^
        m_bIsItalic.GetHashCode() ^
        m_uinUndefinedColor.GetHashCode() ^
        m_uinFontFlags.GetHashCode() ^
        m_usFontWeight.GetHashCode() ^
        m_ushortFontVerticalAlignment.GetHashCode() ^
        m_byteUnderlineStyle.GetHashCode() ^
        m_byteFontOption.GetHashCode() ^
        m_uinFontColorIndex.GetHashCode() ^
        m_uinProtectionFlags.GetHashCode() ^
        m_uinApplyFontFlag.GetHashCode() ^
        m_uinApplyAlignmentFlag.GetHashCode() ^
        m_ushortBorderStyles.GetHashCode() ^
        m_uinBorderColors.GetHashCode() ^
        m_ushortPatternStyle.GetHashCode() ^
        m_ushortPatternColors.GetHashCode();
        return result;
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">The object to compare with the current object. </param>
    /// <returns>
    /// true if the specified object is equal to the current object; otherwise, false.
    /// </returns>
    public override bool Equals(object obj)
    {
        // Any object that is not a ConditionalFormatRecord, including null, compares unequal.
        ConditionalFormatRecord cf = obj as ConditionalFormatRecord;
        if (cf == null)
            return false;
        bool result = this.m_byteConditionType == cf.m_byteConditionType &&
            this.m_byteComparisonOperator == cf.m_byteComparisonOperator &&
            this.m_ushortFirstFormulaSize == cf.m_ushortFirstFormulaSize &&
            this.m_ushortSecondFormulaSize == cf.m_ushortSecondFormulaSize &&
            this.m_uinOptionsFlags == cf.m_uinOptionsFlags &&
            this.m_bValueFlag == cf.m_bValueFlag &&
            this.m_bCategoryFlag == cf.m_bCategoryFlag &&
            this.m_bSeriesFlag == cf.m_bSeriesFlag &&
            this.m_bBubbleSizeFlag == cf.m_bBubbleSizeFlag &&
            this.m_bOutlineFlag == cf.m_bOutlineFlag &&
            this.m_bShadowFlag == cf.m_bShadowFlag &&
            this.m_bBorderFlag == cf.m_bBorderFlag &&
            this.m_bFontFlag == cf.m_bFontFlag &&
            this.m_bIsMultiple == cf.m_bIsMultiple &&
            this.m_bIsInverted == cf.m_bIsInverted &&
            this.m_bIsItalic == cf.m_bIsItalic &&
            this.m_uinUndefinedColor == cf.m_uinUndefinedColor &&
            this.m_uinFontFlags == cf.m_uinFontFlags &&
            this.m_usFontWeight == cf.m_usFontWeight &&
            this.m_ushortFontVerticalAlignment == cf.m_ushortFontVerticalAlignment &&
            this.m_byteUnderlineStyle == cf.m_byteUnderlineStyle &&
            this.m_byteFontOption == cf.m_byteFontOption &&
            this.m_uinFontColorIndex == cf.m_uinFontColorIndex &&
            this.m_uinProtectionFlags == cf.m_uinProtectionFlags &&
            this.m_uinApplyFontFlag == cf.m_uinApplyFontFlag &&
            this.m_uinApplyAlignmentFlag == cf.m_uinApplyAlignmentFlag &&
            this.m_ushortBorderStyles == cf.m_ushortBorderStyles &&
            this.m_uinBorderColors == cf.m_uinBorderColors &&
            this.m_ushortPatternStyle == cf.m_ushortPatternStyle &&
            this.m_ushortPatternColors == cf.m_ushortPatternColors;
        // Formulas are compared by their encoded bytes through BiffRecordRaw.CompareArrays, not by
        // Ptg arrays, and only once every scalar field has matched.
        result = result && BiffRecordRaw.CompareArrays(m_arrFirstFormulaCode, cf.m_arrFirstFormulaCode);
        result = result && BiffRecordRaw.CompareArrays(m_arrSecondFormulaCode, cf.m_arrSecondFormulaCode);
        return result;
    }
    #endregion
}
