/*
 * Holds one conditional formatting rule as a binary record: a 12-byte header, up to three optional
 * formatting blocks, and two formula token streams. ParseStructure reads the header, then uses
 * three header bits to decide which of the font (118 bytes), border (8 bytes) and pattern (4
 * bytes) blocks follow, and reads both formulas and decodes them to Ptg arrays. InfillInternalData
 * re-encodes the Ptg arrays for the target version and writes the same layout back, and
 * GetStoreSize2 adds up the same parts to give the size. The typed properties read and write bit
 * ranges inside the packed block fields, and those values reach the output only when the matching
 * block-presence flag is set. Each formula is kept twice, as a Ptg array and as encoded bytes, and
 * the formula setters, parsing and serialization each refresh the bytes and the length field
 * together.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Conditional formatting rule record.
/// </summary>
[BiffRecord(TBIFFRecord.CF)]
[CLSCompliant(false)]
internal class CfRuleRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
    #region Constants

    /// <summary>
    /// The fixed header is 1+1+2+2+4+2 = 12 bytes (type, comparison, two formula lengths, option
    /// word, font formatting word), and GetStoreSize2 starts from this value.
    /// </summary>
    private const ushort DEF_HEADER_SIZE = 12;
    /// <summary>
    /// Size of the leading area of the font block. The parser skips it and the writer fills it with
    /// zeros.
    /// </summary>
    private const int MAX_FORMAT_LENGTH = 64;
    private const int UNUSED_LENGTH = 3;
    private const int RESERVED_LENGTH = 16;

    /// <summary>
    /// The option masks and the flag masks share the same bit values but are applied to different
    /// fields: m_uiFontOptions and m_uiFontModifiedFlags.
    /// </summary>
    private const uint FONT_OPTION_TWO_MASK = 0x00000002;
    private const uint FONT_OPTION_THREE_MASK = 0x00000080;
    private const uint FONT_FLAG_TWO_MASK = 0x00000002;
    private const uint FONT_FLAG_THREE_MASK = 0x00000080;

    /// <summary>
    /// m_hBorderLineStyles packs four 4-bit line styles: left in bits 0-3, top in 4-7, right in
    /// 8-11 and bottom in 12-15.
    /// </summary>
    private const ushort LEFT_LINE_STYLE_MASK = 0x000F;
    private const ushort TOP_LINE_STYLE_MASK = 0x00F0;
    private const ushort RIGHT_LINE_STYLE_MASK = 0x0F00;
    private const ushort BOTTOM_LINE_STYLE_MASK = 0xF000;

    /// <summary>
    /// m_uiBorderColors packs four fields: bits 0-6, 7-13, 16-22 and 23-29. Each offset is the
    /// shift that moves a value into the low bits of its mask.
    /// </summary>
    private const uint FILL_INDEX_MASK = 0x0000007F;
    private const uint FILL_FORE_COLOR_MASK = 0x00003F80;
    private const uint BORDER_INDEX_MASK = 0x007F0000;
    private const uint PROTECTION_FLAGS_MASK = 0x3F800000;
    private const int FILL_INDEX_OFFSET = 0;
    private const int FILL_FORE_COLOR_OFFSET = 7;
    private const int BORDER_INDEX_OFFSET = 16;
    private const int PROTECTION_FLAGS_OFFSET = 23;

    /// <summary>
    /// m_hPatternStyle keeps the pattern in bits 10-15. m_hPatternColors keeps the back color in
    /// bits 0-6 and the fore color in bits 7-13.
    /// </summary>
    private const ushort FILL_PATTERN_MASK = 0xFC00;
    private const ushort BACK_COLOR_MASK = 0x007F;
    private const ushort FORE_COLOR_MASK = 0x3F80;
    private const int FILL_PATTERN_OFFSET = 10;
    private const int FORE_COLOR_OFFSET = 7;

    /// <summary>
    /// Block sizes match the byte counts that the parse and write helpers walk through. For the
    /// font block that is 64 + 4+4+2+2+1+3+4+4+4+4+4+16+2 = 118.
    /// </summary>
    private const int FONT_BLOCK_SIZE = 118;
    private const int BORDER_BLOCK_SIZE = 8;
    private const int PATTERN_BLOCK_SIZE = 4;

    public const uint NoColorIndex = 0xFFFFFFFF;

    #endregion

    #region Fields

    /// <summary>
    /// FieldPosition gives the byte offset and size of each header field. For the bit fields it
    /// gives the byte offset and the bit number inside that byte.
    /// </summary>
    [FieldPosition(0, 1)]
    private byte m_hType = 1;

    [FieldPosition(1, 1)]
    private byte m_hComparison = 1;

    #region OptionFlags

    [FieldPosition(2, 2)]
    private ushort m_hFirstLength;

    [FieldPosition(4, 2)]
    private ushort m_hSecondLength;

    /// <summary>
    /// The option word spans bytes 6-9, so the bit fields placed at bytes 7, 8 and 9 lie inside it.
    /// </summary>
    [FieldPosition(6, 4)]
    private uint m_iOptionsFlags;

    [FieldPosition(10, 2)]
    private ushort m_hFontFormatting;

    /// <summary>
    /// These four bits default to true, and the matching properties return their negation. As a
    /// result, FontStyleApplied, FontSizeApplied, FontColorApplied and FontNameApplied all start as
    /// false.
    /// </summary>
    [FieldPosition(7, 2, TFieldType.Bit)]
    private bool _blockStyle = true;

    [FieldPosition(7, 3, TFieldType.Bit)]
    private bool _blockByte = true;

    [FieldPosition(7, 4, TFieldType.Bit)]
    private bool _borderStyle = true;

    [FieldPosition(7, 5, TFieldType.Bit)]
    private bool _patternStyle = true;

    [FieldPosition(8, 0, TFieldType.Bit)]
    private bool _borderLeftstyle = true;

    [FieldPosition(8, 1, TFieldType.Bit)]
    private bool _borderRightStyle = true;

    [FieldPosition(8, 2, TFieldType.Bit)]
    private bool _borderTopStyle = true;

    /// <summary>
    /// Bit 2 of byte 9 is read by BottomBorderApplied, which decides whether the 118-byte font
    /// block is present. It defaults to false, so a new record has no font block.
    /// </summary>
    [FieldPosition(9, 2, TFieldType.Bit)]
    private bool _track;

    /// <summary>
    /// Bits 4 and 5 of byte 9 (read by DiagonalBorderApplied and PatternApplied) decide whether the
    /// border and pattern blocks are present.
    /// </summary>
    [FieldPosition(9, 4, TFieldType.Bit)]
    private bool _forground;

    [FieldPosition(9, 5, TFieldType.Bit)]
    private bool _background;

    #endregion

    #region ByteInfo

    // font block
    private uint m_uiForegroundColor = NoColorIndex;
    /// <summary>
    /// The font block fields keep their defaults unless ParsePALTTEbyte runs: weight 400, both
    /// colors NoColorIndex, modified flags 15, and both "no font" words set to 1.
    /// </summary>
    private uint m_uiFontOptions;
    private ushort m_hFontWeight = 400;
    private ushort m_hVerticalAlignment;
    private byte m_underline;
    private uint m_uiBorderColor = NoColorIndex;
    /// <summary>
    /// The default of 15 has bit 0x2 set and bit 0x80 clear. So UsesFontFlagTwo starts false and
    /// UsesFontFlagThree starts true.
    /// </summary>
    private uint m_uiFontModifiedFlags = 15;
    private uint m_uiNoFontFlags = 1;
    private uint m_uiNoFontFlagThree = 1;

    // border block
    private ushort m_hBorderLineStyles;
    /// <summary>
    /// A single 32-bit word holding fill index, fill fore color, border index and protection flags.
    /// It is read and written through masks, never as a whole through a property.
    /// </summary>
    private uint m_uiBorderColors;

    // pattern block
    private ushort m_hPatternStyle;
    private ushort m_hPatternColors;

    #endregion

    /// <summary>
    /// Encoded formula bytes start as empty arrays. The Ptg arrays start null until set or parsed.
    /// </summary>
    private byte[] m_arrFirstFormulaTokens = new byte[0];
    private byte[] m_arrSecondFormulaTokens = new byte[0];
    private Ptg[] m_arrFirstFormula;
    private Ptg[] m_arrSecondFormula;

    #endregion

    #region Constructors

    /// <summary>
    /// The default constructor ORs a fixed set of bits into the option word. The separate bit
    /// fields keep their own initializers and are not derived from this value.
    /// </summary>
    public CfRuleRecord()
    {
        m_iOptionsFlags |= 0x38C3FF;
    }

    /// <summary>
    /// Passes the stream and item size straight to the base reader, with no extra setup here.
    /// </summary>
    public CfRuleRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public CfRuleRecord(int iReserve)
        : base(iReserve)
    {
    }

    #endregion

    #region Properties

    public ConditionalFormatType ConditionalFormatType
    {
        get { return (ConditionalFormatType)m_hType; }
        set { m_hType = (byte)value; }
    }

    public ComparisonOperatorType ComparisonOperator
    {
        get { return (ComparisonOperatorType)m_hComparison; }
        set { m_hComparison = (byte)value; }
    }

    /// <summary>
    /// These return the stored length fields. The lengths are updated by the formula setters, by
    /// ParseStructure and by InfillInternalData, so each reflects the most recent of those calls.
    /// </summary>
    public ushort FormulaSize
    {
        get { return m_hFirstLength; }
    }

    public ushort AlternateFormulaSize
    {
        get { return m_hSecondLength; }
    }

    public uint Options
    {
        get { return m_iOptionsFlags; }
    }

    public ushort HeaderFlags
    {
        get { return m_hFontFormatting; }
    }

    /// <summary>
    /// The setter stores the inverse, so setting true clears the underlying bit. The same inversion
    /// holds for the next six properties.
    /// </summary>
    public bool FontStyleApplied
    {
        get { return !_blockStyle; }
        set { _blockStyle = !value; }
    }

    public bool FontSizeApplied
    {
        get { return !_blockByte; }
        set { _blockByte = !value; }
    }

    public bool FontColorApplied
    {
        get { return !_borderStyle; }
        set { _borderStyle = !value; }
    }

    public bool FontNameApplied
    {
        get { return !_patternStyle; }
        set { _patternStyle = !value; }
    }

    public bool LeftBorderApplied
    {
        get { return !_borderLeftstyle; }
        set { _borderLeftstyle = !value; }
    }

    public bool RightBorderApplied
    {
        get { return !_borderRightStyle; }
        set { _borderRightStyle = !value; }
    }

    public bool TopBorderApplied
    {
        get { return !_borderTopStyle; }
        set { _borderTopStyle = !value; }
    }

    /// <summary>
    /// Not inverted, unlike the properties above: true here means the bit is set. While it is true,
    /// the font block is parsed, written and counted in the store size.
    /// </summary>
    public bool BottomBorderApplied
    {
        get { return _track; }
        set { _track = value; }
    }

    public bool DiagonalBorderApplied
    {
        get { return _forground; }
        set { _forground = value; }
    }

    public bool PatternApplied
    {
        get { return _background; }
        set { _background = value; }
    }

    /// <summary>
    /// Returns the header-size constant rather than the TBIFFRecord value named in the class
    /// attribute.
    /// </summary>
    public override int RecordId
    {
        get { return DEF_HEADER_SIZE; }
    }

    public uint ForegroundColor
    {
        get { return m_uiForegroundColor; }
        set { m_uiForegroundColor = value; }
    }

    /// <summary>
    /// The setter clears the bit and then adds the mask. Because the bit was just cleared, the
    /// addition acts as an OR and cannot carry into other bits. The equality check skips the work
    /// when nothing changes.
    /// </summary>
    public bool HasLeftBorder
    {
        get { return (m_uiFontOptions & FONT_OPTION_TWO_MASK) != 0; }
        set
        {
            if (value != HasLeftBorder)
            {
                m_uiFontOptions &= ~FONT_OPTION_TWO_MASK;
                if (value)
                    m_uiFontOptions += FONT_OPTION_TWO_MASK;
            }
        }
    }

    public bool HasTopBorder
    {
        get { return (m_uiFontOptions & FONT_OPTION_THREE_MASK) != 0; }
        set
        {
            if (value != HasTopBorder)
            {
                m_uiFontOptions &= ~FONT_OPTION_THREE_MASK;
                if (value)
                    m_uiFontOptions += FONT_OPTION_THREE_MASK;
            }
        }
    }

    public ushort FontWeight
    {
        get { return m_hFontWeight; }
        set { m_hFontWeight = value; }
    }

    public FontVertialAlignmentType VerticalAlignment
    {
        get { return (FontVertialAlignmentType)m_hVerticalAlignment; }
        set { m_hVerticalAlignment = (ushort)value; }
    }

    public FontUnderlineType Underline
    {
        get { return (FontUnderlineType)m_underline; }
        set { m_underline = (byte)value; }
    }

    public uint BorderColor
    {
        get { return m_uiBorderColor; }
        set { m_uiBorderColor = value; }
    }

    /// <summary>
    /// The logic is inverted: true means bit 0x2 is clear. Setting false adds the mask back after
    /// clearing it, so the bit ends up set exactly once.
    /// </summary>
    public bool UsesFontFlagTwo
    {
        get { return (m_uiFontModifiedFlags & FONT_FLAG_TWO_MASK) == 0; }
        set
        {
            if (value != UsesFontFlagTwo)
            {
                m_uiFontModifiedFlags &= ~FONT_FLAG_TWO_MASK;
                if (!value)
                    m_uiFontModifiedFlags += FONT_FLAG_TWO_MASK;
            }
        }
    }

    public bool UsesFontFlagThree
    {
        get { return (m_uiFontModifiedFlags & FONT_FLAG_THREE_MASK) == 0; }
        set
        {
            if (value != UsesFontFlagThree)
            {
                m_uiFontModifiedFlags &= ~FONT_FLAG_THREE_MASK;
                if (!value)
                    m_uiFontModifiedFlags += FONT_FLAG_THREE_MASK;
            }
        }
    }

    /// <summary>
    /// True stores 0 and false stores 1. Any other value read from a file makes the getter return
    /// false.
    /// </summary>
    public bool HasNoFontFlags
    {
        get { return m_uiNoFontFlags == 0; }
        set { m_uiNoFontFlags = value ? 0u : 1u; }
    }

    public bool HasNoFontFlagThree
    {
        get { return m_uiNoFontFlagThree == 0; }
        set { m_uiNoFontFlagThree = value ? 0u : 1u; }
    }

    /// <summary>
    /// Left uses the low nibble directly. The other three sides shift by 4, 8 or 12. For example,
    /// TopBorderStyle set to 3 passes 3 &lt;&lt; 4 = 0x30 under mask 0x00F0, and the getter shifts
    /// the masked value back down to 3.
    /// </summary>
    public LineStyleType LeftBorderStyle
    {
        get { return (LineStyleType)dsb(m_hBorderLineStyles, LEFT_LINE_STYLE_MASK); }
        set { dsb(ref m_hBorderLineStyles, LEFT_LINE_STYLE_MASK, (ushort)value); }
    }

    public LineStyleType TopBorderStyle
    {
        get { return (LineStyleType)(dsb(m_hBorderLineStyles, TOP_LINE_STYLE_MASK) >> 4); }
        set { dsb(ref m_hBorderLineStyles, TOP_LINE_STYLE_MASK, (ushort)((int)value << 4)); }
    }

    public LineStyleType RightBorderStyle
    {
        get { return (LineStyleType)(dsb(m_hBorderLineStyles, RIGHT_LINE_STYLE_MASK) >> 8); }
        set { dsb(ref m_hBorderLineStyles, RIGHT_LINE_STYLE_MASK, (ushort)((int)value << 8)); }
    }

    public LineStyleType BottomBorderStyle
    {
        get { return (LineStyleType)(dsb(m_hBorderLineStyles, BOTTOM_LINE_STYLE_MASK) >> 12); }
        set { dsb(ref m_hBorderLineStyles, BOTTOM_LINE_STYLE_MASK, (ushort)((int)value << 12)); }
    }

    /// <summary>
    /// Offset 0, so no shift is needed. The other three packed fields shift by their offsets, for
    /// example FillForeColorIndex 10 becomes 10 &lt;&lt; 7 = 0x500, which lies inside mask 0x3F80.
    /// </summary>
    public uint FillIndex
    {
        get { return dsb(m_uiBorderColors, FILL_INDEX_MASK); }
        set { dsb(ref m_uiBorderColors, FILL_INDEX_MASK, value); }
    }

    public uint FillForeColorIndex
    {
        get { return dsb(m_uiBorderColors, FILL_FORE_COLOR_MASK) >> FILL_FORE_COLOR_OFFSET; }
        set { dsb(ref m_uiBorderColors, FILL_FORE_COLOR_MASK, value << FILL_FORE_COLOR_OFFSET); }
    }

    public uint BorderIndex
    {
        get { return dsb(m_uiBorderColors, BORDER_INDEX_MASK) >> BORDER_INDEX_OFFSET; }
        set { dsb(ref m_uiBorderColors, BORDER_INDEX_MASK, value << BORDER_INDEX_OFFSET); }
    }

    public uint ProtectionFlags
    {
        get { return dsb(m_uiBorderColors, PROTECTION_FLAGS_MASK) >> PROTECTION_FLAGS_OFFSET; }
        set { dsb(ref m_uiBorderColors, PROTECTION_FLAGS_MASK, value << PROTECTION_FLAGS_OFFSET); }
    }

    /// <summary>
    /// The pattern occupies the top six bits, so pattern value 1 is stored as 1 &lt;&lt; 10 =
    /// 0x0400.
    /// </summary>
    public ExcelPatternType FillPattern
    {
        get { return (ExcelPatternType)(dsb(m_hPatternStyle, FILL_PATTERN_MASK) >> FILL_PATTERN_OFFSET); }
        set { dsb(ref m_hPatternStyle, FILL_PATTERN_MASK, (ushort)((int)value << FILL_PATTERN_OFFSET)); }
    }

    public ushort BackColorIndex
    {
        get { return dsb(m_hPatternColors, BACK_COLOR_MASK); }
        set { dsb(ref m_hPatternColors, BACK_COLOR_MASK, value); }
    }

    /// <summary>
    /// The fore color is shifted by 7 to sit in bits 7-13 above the 7-bit back color. For example,
    /// 5 is stored as 0x280.
    /// </summary>
    public ushort ForeColorIndex
    {
        get { return (ushort)(dsb(m_hPatternColors, FORE_COLOR_MASK) >> FORE_COLOR_OFFSET); }
        set { dsb(ref m_hPatternColors, FORE_COLOR_MASK, (ushort)(value << FORE_COLOR_OFFSET)); }
    }

    /// <summary>
    /// The setter always encodes with the 2007 format, independent of the version later used for
    /// writing. It updates the Ptg array, its bytes and the length field together, so FormulaSize
    /// matches FormulaBytes.
    /// </summary>
    public Ptg[] FormulaTokens
    {
        get { return m_arrFirstFormula; }
        set
        {
            m_arrFirstFormulaTokens = FormulaUtil.bazq(value, ExcelVersion.Version2007);
            m_arrFirstFormula = value;
            m_hFirstLength = (ushort)m_arrFirstFormulaTokens.Length;
        }
    }

    public Ptg[] AlternateFormulaTokens
    {
        get { return m_arrSecondFormula; }
        set
        {
            m_arrSecondFormulaTokens = FormulaUtil.bazq(value, ExcelVersion.Version2007);
            m_arrSecondFormula = value;
            m_hSecondLength = (ushort)m_arrSecondFormulaTokens.Length;
        }
    }

    /// <summary>
    /// The same array is returned, not a copy. It is replaced by the formula setter, by
    /// ParseStructure and by InfillInternalData.
    /// </summary>
    public byte[] FormulaBytes
    {
        get { return m_arrFirstFormulaTokens; }
    }

    public byte[] AlternateFormulaBytes
    {
        get { return m_arrSecondFormulaTokens; }
    }

    #endregion

    #region Functions

    #region Public

    #region Override

    /// <summary>
    /// Parses record data structure from specified provider.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="iOffset">The offset.</param>
    /// <param name="iLength">The length.</param>
    /// <param name="ver">The version.</param>
    public override void ParseStructure(DataProvider provider, int iOffset,
        int iLength, ExcelVersion ver)
    {
        #region Structure

        // Reads the 12-byte header in field order: type at 0, comparison at 1, first length at 2,
        // second length at 4, option word at 6.
        m_hType = provider.ReadByte(iOffset); iOffset++;
        m_hComparison = provider.ReadByte(iOffset); iOffset++;
        m_hFirstLength = provider.ReadUInt16(iOffset); iOffset += 2;
        m_hSecondLength = provider.ReadUInt16(iOffset); iOffset += 2;
        // Advances by only one byte after the 4-byte option word, so the bit reads that follow
        // come from bytes 7, 8 and 9 inside that word. The font formatting word then lands at
        // offset 10.
        m_iOptionsFlags = provider.ReadUInt32(iOffset); iOffset++;

        _blockStyle = provider.ReadBit(iOffset, 2);
        _blockByte = provider.ReadBit(iOffset, 3);
        _borderStyle = provider.ReadBit(iOffset, 4);
        _patternStyle = provider.ReadBit(iOffset, 5);
        iOffset++;

        //border bit info
        _borderLeftstyle = provider.ReadBit(iOffset, 0);
        _borderRightStyle = provider.ReadBit(iOffset, 1);
        _borderTopStyle = provider.ReadBit(iOffset, 2);
        iOffset++;

        // These three bits must be read before the block helpers run, because each helper checks
        // one of them to decide whether its block is present.
        _track = provider.ReadBit(iOffset, 2);
        _forground = provider.ReadBit(iOffset, 4);
        _background = provider.ReadBit(iOffset, 5);
        iOffset++;

        // After this word, iOffset is 12, the start of the optional blocks.
        m_hFontFormatting = provider.ReadUInt16(iOffset);
        iOffset += 2;

        // Block order is fixed (font, border, pattern), and each helper advances iOffset only when
        // its block is present. With all three present, formula one starts at 12+118+8+4 = 142.
        ParsePALTTEbyte(provider, ref iOffset);
        ParseBorder(provider, ref iOffset);
        ParsePattern(provider, ref iOffset);

        #region Read formula1
        // The formula byte arrays are sized from the header lengths. A length of zero gives an
        // empty array.
        m_arrFirstFormulaTokens = new byte[m_hFirstLength];
        provider.ReadArray(iOffset, m_arrFirstFormulaTokens);
        iOffset += m_hFirstLength;

        #endregion

        #region Read formula2
        m_arrSecondFormulaTokens = new byte[m_hSecondLength];
        provider.ReadArray(iOffset, m_arrSecondFormulaTokens);

        #endregion

        // Decodes the raw bytes into Ptg arrays using the version the record was read with.
        m_arrFirstFormula = FormulaUtil.bazq(
            new RecordPayloadSource(m_arrFirstFormulaTokens),
            m_hFirstLength, ver);

        m_arrSecondFormula = FormulaUtil.bazq(
            new RecordPayloadSource(m_arrSecondFormulaTokens),
            m_hSecondLength, ver);

        // For any other version, each non-empty formula is re-encoded in the 2007 format. The
        // stored bytes and lengths then match what the FormulaTokens setter would produce, while
        // the Ptg arrays stay as decoded.
        if (ver != ExcelVersion.Version2007)
        {
            if (m_hFirstLength > 0)
            {
                m_arrFirstFormulaTokens =
                    FormulaUtil.bazq(m_arrFirstFormula, ExcelVersion.Version2007);
                m_hFirstLength = (ushort)m_arrFirstFormulaTokens.Length;
            }

            if (m_hSecondLength > 0)
            {
                m_arrSecondFormulaTokens =
                    FormulaUtil.bazq(m_arrSecondFormula, ExcelVersion.Version2007);
                m_hSecondLength = (ushort)m_arrSecondFormulaTokens.Length;
            }
        }
        #endregion
    }

    /// <summary>
    /// Perform pre-Serialization operation in inherited record.
    /// </summary>
    /// <param name="provider">Data provider.</param>
    /// <param name="iOffset">Start offset.</param>
    /// <param name="ver">The version.</param>
    /// <remarks>
    /// Writes basic record informations to internal provider 
    /// (record always stores it's data in internal byte array)
    /// and increases iOffset to length of this record.
    /// </remarks>
    public override void InfillInternalData(DataProvider provider,
        int iOffset, ExcelVersion ver)
    {
        #region Structure

        // The record length is computed before the formulas are re-encoded below, from the current
        // Ptg arrays.
        m_iLength = GetStoreSize(ver);

        // A null or empty formula is written with length zero and no bytes. Otherwise the tokens
        // are encoded for the target version, replacing the bytes held since the last parse or
        // set, so FormulaBytes and FormulaSize then reflect this version.
        if (m_arrFirstFormula == null || m_arrFirstFormula.Length <= 0)
        {
            m_arrFirstFormulaTokens = null;
            m_hFirstLength = 0;
        }
        else
        {
            m_arrFirstFormulaTokens =
                FormulaUtil.bazq(m_arrFirstFormula, ver);
            m_hFirstLength = (ushort)m_arrFirstFormulaTokens.Length;
        }

        if (m_arrSecondFormula == null || m_arrSecondFormula.Length <= 0)
        {
            m_arrSecondFormulaTokens = null;
            m_hSecondLength = 0;
        }
        else
        {
            m_arrSecondFormulaTokens =
                FormulaUtil.bazq(m_arrSecondFormula, ver);
            m_hSecondLength = (ushort)m_arrSecondFormulaTokens.Length;
        }

        // Writes the header in the same order ParseStructure reads it, including the one-byte step
        // after the option word.
        provider.WriteByte(iOffset, m_hType); iOffset++;
        provider.WriteByte(iOffset, m_hComparison); iOffset++;
        provider.WriteUInt16(iOffset, m_hFirstLength); iOffset += 2;
        provider.WriteUInt16(iOffset, m_hSecondLength); iOffset += 2;
        provider.WriteUInt32(iOffset, m_iOptionsFlags); iOffset++;

        // The bit writes land on bytes 7 to 9 of the option word just written, so they must come
        // after it for the separate bit fields to take effect in those bytes.
        provider.WriteBit(iOffset, _blockStyle, 2);
        provider.WriteBit(iOffset, _blockByte, 3);
        provider.WriteBit(iOffset, _borderStyle, 4);
        provider.WriteBit(iOffset, _patternStyle, 5);
        iOffset++;

        provider.WriteBit(iOffset, _borderLeftstyle, 0);
        provider.WriteBit(iOffset, _borderRightStyle, 1);
        provider.WriteBit(iOffset, _borderTopStyle, 2);
        iOffset++;

        provider.WriteBit(iOffset, _track, 2);
        provider.WriteBit(iOffset, _forground, 4);
        provider.WriteBit(iOffset, _background, 5);
        iOffset++;

        provider.WriteUInt16(iOffset, m_hFontFormatting); iOffset += 2;

        // Each block writer checks the same presence flag as its parser, so written size and
        // layout match GetStoreSize2 and ParseStructure.
        WritePALTTEbyte(provider, ref iOffset);
        WriteBorder(provider, ref iOffset);
        WritePattern(provider, ref iOffset);

        // Writes formula one and then formula two straight after the last present block, using the
        // lengths set just above.
        provider.WriteBytes(iOffset, m_arrFirstFormulaTokens, 0, m_hFirstLength);
        iOffset += m_hFirstLength;
        provider.WriteBytes(iOffset, m_arrSecondFormulaTokens, 0, m_hSecondLength);
        iOffset += m_hSecondLength;

        #endregion
    }

    /// <summary>
    /// Size is the 12-byte header plus each present block plus both formula sizes. For example,
    /// font and pattern blocks alone give 12+118+4 = 134 before the formulas.
    /// </summary>
    public override int GetStoreSize2(ExcelVersion version)
    {
        int iSize = DEF_HEADER_SIZE;

        if (BottomBorderApplied)
            iSize += FONT_BLOCK_SIZE;

        if (DiagonalBorderApplied)
            iSize += BORDER_BLOCK_SIZE;

        if (PatternApplied)
            iSize += PATTERN_BLOCK_SIZE;

        // Formula sizes come from the Ptg arrays for the requested version, not from the stored
        // byte arrays.
        iSize += PtgArraySizer.axdp(m_arrFirstFormula, version, true);
        iSize += PtgArraySizer.axdp(m_arrSecondFormula, version, true);
        return iSize;
    }

    public override object Clone()
    {
        // After the base clone, the four array fields of the copy are reassigned from
        // ListCloner.rad, called with this record's arrays.
        CfRuleRecord clone = (CfRuleRecord)base.Clone();
        clone.m_arrFirstFormulaTokens = ListCloner.rad(m_arrFirstFormulaTokens);
        clone.m_arrSecondFormulaTokens = ListCloner.rad(m_arrSecondFormulaTokens);
        clone.m_arrFirstFormula = ListCloner.rad(m_arrFirstFormula);
        clone.m_arrSecondFormula = ListCloner.rad(m_arrSecondFormula);
        return clone;
    }

    public override int GetHashCode()
    {
        // XORs the header, bit and block fields. The formula arrays are left out of the hash.
        return m_hType.GetHashCode() ^ m_hComparison.GetHashCode() ^
            m_hFirstLength.GetHashCode() ^ m_hSecondLength.GetHashCode() ^
            m_iOptionsFlags.GetHashCode() ^ m_hFontFormatting.GetHashCode() ^
            _blockStyle.GetHashCode() ^ _blockByte.GetHashCode() ^
            _borderStyle.GetHashCode() ^ _patternStyle.GetHashCode() ^
            _borderLeftstyle.GetHashCode() ^ _borderRightStyle.GetHashCode() ^
            _borderTopStyle.GetHashCode() ^ _track.GetHashCode() ^
            _forground.GetHashCode() ^ _background.GetHashCode() ^
            m_uiForegroundColor.GetHashCode() ^ m_uiFontOptions.GetHashCode() ^
            m_hFontWeight.GetHashCode() ^ m_hVerticalAlignment.GetHashCode() ^
            m_underline.GetHashCode() ^ m_uiBorderColor.GetHashCode() ^
            m_uiFontModifiedFlags.GetHashCode() ^ m_uiNoFontFlags.GetHashCode() ^
            m_uiNoFontFlagThree.GetHashCode() ^ m_hBorderLineStyles.GetHashCode() ^
            m_uiBorderColors.GetHashCode() ^ m_hPatternStyle.GetHashCode() ^
            m_hPatternColors.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        CfRuleRecord record = obj as CfRuleRecord;

        if (record == null)
            return false;

        // The formulas are compared through their encoded byte arrays, not the Ptg arrays. The
        // outcome can therefore depend on which version each record was last parsed or serialized
        // with.
        return m_hType == record.m_hType &&
            m_hComparison == record.m_hComparison &&
            m_hFirstLength == record.m_hFirstLength &&
            m_hSecondLength == record.m_hSecondLength &&
            m_iOptionsFlags == record.m_iOptionsFlags &&
            _blockStyle == record._blockStyle &&
            _blockByte == record._blockByte &&
            _borderStyle == record._borderStyle &&
            _patternStyle == record._patternStyle &&
            _borderLeftstyle == record._borderLeftstyle &&
            _borderRightStyle == record._borderRightStyle &&
            _borderTopStyle == record._borderTopStyle &&
            _track == record._track &&
            _forground == record._forground &&
            _background == record._background &&
            m_uiForegroundColor == record.m_uiForegroundColor &&
            m_uiFontOptions == record.m_uiFontOptions &&
            m_hFontWeight == record.m_hFontWeight &&
            m_hVerticalAlignment == record.m_hVerticalAlignment &&
            m_underline == record.m_underline &&
            m_uiBorderColor == record.m_uiBorderColor &&
            m_uiFontModifiedFlags == record.m_uiFontModifiedFlags &&
            m_uiNoFontFlags == record.m_uiNoFontFlags &&
            m_uiNoFontFlagThree == record.m_uiNoFontFlagThree &&
            m_hBorderLineStyles == record.m_hBorderLineStyles &&
            m_uiBorderColors == record.m_uiBorderColors &&
            m_hPatternStyle == record.m_hPatternStyle &&
            m_hPatternColors == record.m_hPatternColors &&
            CompareArrays(m_arrFirstFormulaTokens, record.m_arrFirstFormulaTokens) &&
            CompareArrays(m_arrSecondFormulaTokens, record.m_arrSecondFormulaTokens);
    }

    #endregion

    #endregion

    #region Internal

    /// <summary>
    /// Runs only when the font block is present. It skips the 64-byte leading area, then reads
    /// fields at fixed positions, skipping the 3 unused bytes, a 4-byte gap after the border color,
    /// 16 reserved bytes and a final 2 bytes, for 118 bytes in all.
    /// </summary>
    private void ParsePALTTEbyte(DataProvider provider, ref int iOffset)
    {
        if (!BottomBorderApplied)
            return;

        iOffset += MAX_FORMAT_LENGTH;
        m_uiForegroundColor = provider.ReadUInt32(iOffset); iOffset += 4;
        m_uiFontOptions = provider.ReadUInt32(iOffset); iOffset += 4;
        m_hFontWeight = provider.ReadUInt16(iOffset); iOffset += 2;
        m_hVerticalAlignment = provider.ReadUInt16(iOffset); iOffset += 2;
        m_underline = provider.ReadByte(iOffset); iOffset += 1;
        iOffset += UNUSED_LENGTH;
        m_uiBorderColor = provider.ReadUInt32(iOffset); iOffset += 4;
        iOffset += 4;
        m_uiFontModifiedFlags = provider.ReadUInt32(iOffset); iOffset += 4;
        m_uiNoFontFlags = provider.ReadUInt32(iOffset); iOffset += 4;
        m_uiNoFontFlagThree = provider.ReadUInt32(iOffset); iOffset += 4;
        iOffset += RESERVED_LENGTH;
        iOffset += 2;
    }

    /// <summary>
    /// Reads the 2-byte line styles and the 4-byte packed colors, then skips 2 trailing bytes, for
    /// the 8-byte border block.
    /// </summary>
    private void ParseBorder(DataProvider provider, ref int iOffset)
    {
        if (!DiagonalBorderApplied)
            return;

        m_hBorderLineStyles = provider.ReadUInt16(iOffset); iOffset += 2;
        m_uiBorderColors = provider.ReadUInt32(iOffset); iOffset += 4;
        iOffset += 2;
    }

    /// <summary>
    /// Reads the two 16-bit pattern words, for the 4-byte pattern block.
    /// </summary>
    private void ParsePattern(DataProvider provider, ref int iOffset)
    {
        if (!PatternApplied)
            return;

        m_hPatternStyle = provider.ReadUInt16(iOffset); iOffset += 2;
        m_hPatternColors = provider.ReadUInt16(iOffset); iOffset += 2;
    }

    /// <summary>
    /// The null check comes before the presence test here, so a null provider throws even when no
    /// font block would be written.
    /// </summary>
    private void WritePALTTEbyte(DataProvider provider, ref int iOffset)
    {
        if (provider == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

        if (!BottomBorderApplied)
            return;

        // The skipped areas from parsing are written back as zeros, and the final 2-byte word as
        // the constant 1. Values that were read from those positions are not preserved.
        for (int i = 0; i < MAX_FORMAT_LENGTH; i++)
        {
            provider.WriteByte(iOffset, 0);
            iOffset += 1;
        }

        provider.WriteUInt32(iOffset, m_uiForegroundColor); iOffset += 4;
        provider.WriteUInt32(iOffset, m_uiFontOptions); iOffset += 4;
        provider.WriteUInt16(iOffset, m_hFontWeight); iOffset += 2;
        provider.WriteUInt16(iOffset, m_hVerticalAlignment); iOffset += 2;
        provider.WriteByte(iOffset, m_underline); iOffset += 1;

        for (int i = 0; i < UNUSED_LENGTH; i++)
        {
            provider.WriteByte(iOffset, 0);
            iOffset += 1;
        }

        provider.WriteUInt32(iOffset, m_uiBorderColor); iOffset += 4;
        provider.WriteUInt32(iOffset, 0u); iOffset += 4;
        provider.WriteUInt32(iOffset, m_uiFontModifiedFlags); iOffset += 4;
        provider.WriteUInt32(iOffset, m_uiNoFontFlags); iOffset += 4;
        provider.WriteUInt32(iOffset, m_uiNoFontFlagThree); iOffset += 4;

        for (int i = 0; i < RESERVED_LENGTH; i++)
        {
            provider.WriteByte(iOffset, 0);
            iOffset += 1;
        }

        provider.WriteUInt16(iOffset, 1); iOffset += 2;
    }

    /// <summary>
    /// Here the presence test comes first, so a null provider throws only when a border block is
    /// actually written. WritePattern follows the same order.
    /// </summary>
    private void WriteBorder(DataProvider provider, ref int iOffset)
    {
        if (!DiagonalBorderApplied)
            return;

        if (provider == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        provider.WriteUInt16(iOffset, m_hBorderLineStyles); iOffset += 2;
        provider.WriteUInt32(iOffset, m_uiBorderColors); iOffset += 4;
        // The 2 trailing bytes that ParseBorder skips are written as zero.
        provider.WriteUInt16(iOffset, 0); iOffset += 2;
    }

    private void WritePattern(DataProvider provider, ref int iOffset)
    {
        if (!PatternApplied)
            return;

        if (provider == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

        // Writes the two pattern words in the order ParsePattern reads them.
        provider.WriteUInt16(iOffset, m_hPatternStyle); iOffset += 2;
        provider.WriteUInt16(iOffset, m_hPatternColors); iOffset += 2;
    }
    #endregion

    #endregion
}
