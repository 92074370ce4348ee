using System;
using System.Linq;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System.Drawing;
using MellaRio.Core.Interface;

/// <summary>
/// Font. This record occurs 1 to * times.
/// </summary>
[RecordType(TBIFFRecord.Font)]
class FontRecord : BiffRecordRaw, IRecordStorage
{
    #region Const
    private const int INDEX_INVALID = -1;
    private const int MAX_ATTRIBUTES_COUNT = 15;

    /// <summary>
    /// Color index that means the color is automatic
    /// </summary>
    public const int DefaultColorIndex = Int16.MaxValue;

    #endregion

    #region Fields
    /// <summary>
    /// Height of the font (in twips = 1/20th of a point)
    /// </summary>
    [RecordField(0, 2)]
    private ushort _font_height = 200;

    /// <summary>
    /// Font attribute options
    /// </summary>
    [RecordField(2, 2)]
    private FontFlags _options;

    /// <summary>
    /// Color index. If equals to  <see cref="DefaultColorIndex"/>, the color is automatic
    /// </summary>
    [RecordField(4, 2)]
    private ushort _colorIndex = DefaultColorIndex;

    /// <summary>
    /// Font weight (100-1000). Standard values are 
    /// 0x190 (400) and 0x2BC (700).
    /// </summary>
    [RecordField(6, 2)]
    private ushort _weight = 400;

    /// <summary>
    /// Offset for escapement (superscript/subscript).
    /// </summary>
    [RecordField(8, 2)]
    private ushort _escapement;

    /// <summary>
    /// The data (type <see cref="FontUnderlineType"/>) for underline formatting.
    /// </summary>
    [RecordField(10, 1)]
    private byte _underline;

    /// <summary>
    /// Font family. Operating system font family. This value is introduced for 
    /// information only. Excel will always use the font name 
    /// as additional information for the look of fonts.
    /// </summary>
    [RecordField(11, 1)]
    private byte _family;

    /// <summary>
    /// Character set
    /// </summary>
    [RecordField(12, 1)]
    private byte _CharacterSet;

    /// <summary>
    /// Font scheme byte.
    /// </summary>
    [RecordField(13, 1)]
    private byte _reserved;

    /// <summary>
    /// Font name. Byte string, 8-bit string length.
    /// </summary>
    [RecordField(14, TFieldType.String)]
    private string _name;
    
    /// <summary>
    /// Cached hash code
    /// </summary>
    private int m_iHashCode;
    #endregion

    #region Properties

    /// <summary>
    /// Raw font attribute flags
    /// </summary>
    public ushort RawFlags
    {
        get { return (ushort)_options; }
    }

    /// <summary>
    /// Height of the font (in twips = 1/20th of a point): 200 is default
    /// </summary>
    public ushort Height
    {
        get { return _font_height; }
        set
        {
            if (_font_height != value)
            {
                _font_height = value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// Color index of the font.
    /// </summary>
    public ushort ColorIndex
    {
        get { return _colorIndex; }
        set
        {
            if (_colorIndex != value)
            {
                _colorIndex = value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// Font weight (100-1000). Standard values are 
    /// 0x190 (400) and 0x2BC (700).
    /// </summary>
    public ushort Weight
    {
        get { return _weight; }
        set
        {
            if (_weight != value)
            {
                _weight = value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// Offset for escapement (superscript/subscript).
    /// </summary>
    public FontVertialAlignmentType VerticalAlignment
    {
        get { return (FontVertialAlignmentType)_escapement; }
        set
        {
            if (_escapement != (ushort)value)
            {
                _escapement = (ushort)value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// Font underlining type
    /// </summary>
    public FontUnderlineType Underline
    {
        get { return (FontUnderlineType)_underline; }
        set
        {
            if (_underline != (byte)value)
            {
                _underline = (byte)value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// Operating system font family. This value is introduced for 
    /// information only. Excel will always use the font name 
    /// as additional information for the look of fonts.
    /// </summary>
    public byte Family
    {
        get { return _family; }
        set
        {
            if (_family != value)
            {
                _family = value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// Character set
    /// </summary>
    public byte Charset
    {
        get { return _CharacterSet; }
        set
        {
            if (_CharacterSet != value)
            {
                _CharacterSet = value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// Font name
    /// </summary>
    public string FontName
    {
        get { return _name; }
        set
        {
            if (_name != value)
            {
                _name = value;
                m_iHashCode = INDEX_INVALID;
            }
        }
    }

    /// <summary>
    /// True if this font has Italic attribute
    /// </summary>
    public bool IsItalic
    {
        get { return (_options & FontFlags.Italic) != 0; }
        set
        {
            if (value)
                _options |= FontFlags.Italic;
            else
                _options = (FontFlags)_options & ~FontFlags.Italic;
            m_iHashCode = INDEX_INVALID;
        }
    }

    /// <summary>
    /// True if font is strikethrough
    /// </summary>
    public bool IsStrikeout
    {
        get { return (_options & FontFlags.Strikeout) != 0; }
        set
        {
            if (value)
                _options |= FontFlags.Strikeout;
            else
                _options = (FontFlags)_options & ~FontFlags.Strikeout;
            m_iHashCode = INDEX_INVALID;
        }
    }

    /// <summary>
    /// True if font is superscript
    /// </summary>
    public bool IsSuperscript
    {
        get { return (_options & FontFlags.Superscript) != 0; }
        set
        {
            if (value)
                _options |= FontFlags.Superscript;
            else
                _options = (FontFlags)_options & ~FontFlags.Superscript;
            m_iHashCode = INDEX_INVALID;
        }
    }

    /// <summary>
    /// True if font has shadow
    /// </summary>
    public bool IsShadow
    {
        get { return (_options & FontFlags.Shadow) != 0; }
        set
        {
            if (value)
                _options |= FontFlags.Shadow;
            else
                _options = (FontFlags)_options & ~FontFlags.Shadow;
            m_iHashCode = INDEX_INVALID;
        }
    }

    /// <summary>
    /// Font scheme byte
    /// </summary>
    public byte Scheme
    {
        get { return _reserved; }
    }

    #endregion

    #region  Override
    /// <summary>
    /// Gets the fixed part size of this record.
    /// </summary>
    public override int GetFixedSize()
    {
        return 16;
    }
    #endregion

    #region Ctor
    /// <summary>
    /// Initializes a new instance of the FontRecord class.
    /// </summary>
    public FontRecord()
        : base()
    {
        _name = string.Empty;
        m_iHashCode = INDEX_INVALID;
    }

    /// <summary>
    /// Initializes a new instance of the FontRecord class 
    /// with specific expected length.
    /// </summary>
    public FontRecord(int expectedLength)
        : base(expectedLength)
    {
        _name = string.Empty;
        m_iHashCode = INDEX_INVALID;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Updates record's inner data from underlying array values.
    /// override record_ParseStructure
    /// </summary>
    /// <param name="provider">High level wrapper around source array.</param>
    /// <param name="arrayIndex">Start index of record in array.</param>
    /// <param name="recordIndex">Index of record in all records.</param>
    /// <param name="iExcelVersion">Excel version of the source array.</param>
    public override void ParseStructure(DataProvider provider, int arrayIndex, int recordIndex, ExcelVersion iExcelVersion)
    {
        _font_height = provider.ReadUInt16(arrayIndex);
        _options = (FontFlags)provider.ReadUInt16(arrayIndex + 2);
        _colorIndex = provider.ReadUInt16(arrayIndex + 4);
        _weight = provider.ReadUInt16(arrayIndex + 6);
        _escapement = provider.ReadUInt16(arrayIndex + 8);
        _underline = provider.ReadByte(arrayIndex + 10);
        _family = provider.ReadByte(arrayIndex + 11);
        _CharacterSet = provider.ReadByte(arrayIndex + 12);
        _reserved = provider.ReadByte(arrayIndex + 13);
        _name = provider.ReadString8Bit(arrayIndex + 14, out recordIndex);
    }

    /// <summary>
    /// Save record's inner data
    /// override record_InfillInternalData
    /// </summary>
    /// <param name="provider">High level wrapper around target array.</param>
    /// <param name="arrayIndex">Start index in array of current record.</param>
    /// <param name="iExcelVersion">Excel version of the target array.</param>
    public override void InfillInternalData
        (DataProvider provider, int arrayIndex, ExcelVersion iExcelVersion)
    {
        m_iLength = GetStoreSize(iExcelVersion);

        provider.WriteUInt16(arrayIndex, _font_height);
        arrayIndex += 2;
        provider.WriteUInt16(arrayIndex, (ushort)_options);
        arrayIndex += 2;
        provider.WriteUInt16(arrayIndex, _colorIndex);
        arrayIndex += 2;
        provider.WriteUInt16(arrayIndex, _weight);
        arrayIndex += 2;
        provider.WriteUInt16(arrayIndex, (ushort)_escapement);
        arrayIndex += 2;
        provider.WriteByte(arrayIndex, _underline);
        ++arrayIndex;
        provider.WriteByte(arrayIndex, _family);
        ++arrayIndex;
        provider.WriteByte(arrayIndex, _CharacterSet);
        ++arrayIndex;
        provider.WriteByte(arrayIndex, _reserved);
        ++arrayIndex;

        int count = _name.Length;
        provider.WriteByte(arrayIndex, (byte)count);
        ++arrayIndex;
        if (count > 0)
            provider.WriteStringNoLenUpdateOffset(ref arrayIndex, _name);
    }

    /// <summary>
    /// Returns size of the record data.
    /// </summary>
    /// <returns>Returns size of the fixed part plus the font name.</returns>
    public override int GetStoreSize3(ExcelVersion version)
    {
        return 16 + _name.Length * 2;
    }
    #endregion

    #region Besics

    /// <summary>
    /// Equals record to another
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        FontRecord font = obj as FontRecord;
        return
            font != null &&
            font._name == this._name &&
            font._font_height == this._font_height &&
            font._colorIndex == this._colorIndex &&
            font._weight == this._weight &&
            font._underline == this._underline &&
            font._escapement == this._escapement &&
            font._family == this._family &&
            font._CharacterSet == this._CharacterSet &&
            (font._options & FontFlags.StyleMask) == (this._options & FontFlags.StyleMask);
    }

    /// <summary>
    /// Returns hash code for this font record
    /// </summary>
    /// <returns>Returns hash code</returns>
    public int GetHashCode2()
    {
        if (m_iHashCode == INDEX_INVALID)
            m_iHashCode = this._font_height.GetHashCode() +
                (this._options & FontFlags.StyleMask).GetHashCode() +
                this._colorIndex.GetHashCode() +
                this._weight.GetHashCode() +
                this._escapement.GetHashCode() +
                this._underline.GetHashCode() +
                this._family.GetHashCode() +
                this._CharacterSet.GetHashCode() +
                this._name.GetHashCode();

        return m_iHashCode;
    }

    /// <summary>
    /// Copies data to another FontRecord
    /// </summary>
    /// <param name="copy">Record to copy data to. Should be FontRecord</param>
    public override void CopyTo(BiffRecordRaw copy)
    {
        FontRecord fontCopy = copy as FontRecord;
        if (fontCopy == null)
            throw new ArgumentNullException(Properties.Resources.FontMismatch);

        fontCopy._font_height = this._font_height;
        fontCopy._options = this._options;
        fontCopy._colorIndex = this._colorIndex;
        fontCopy._weight = this._weight;
        fontCopy._escapement = this._escapement;
        fontCopy._underline = this._underline;
        fontCopy._family = this._family;
        fontCopy._CharacterSet = this._CharacterSet;
        fontCopy._name = this._name;

        fontCopy.m_iHashCode = this.m_iHashCode;
    }

    /// <summary>
    /// Compares this record to another one.
    /// </summary>
    /// <param name="obj">Font record to compare to.</param>
    /// <returns>Returns 0 if both object equal.</returns>
    public int CompareFonts(FontRecord obj)
    {
        if (obj == null)
            return 1;

        int result = GetHashCode() - obj.GetHashCode();
        if (result != 0)
            return result;
        result = _font_height - obj._font_height;
        if (result != 0)
            return result;
        result = _name.CompareTo(obj._name);
        if (result != 0)
            return result;
        result = (_options & FontFlags.StyleMask).CompareTo(obj._options & FontFlags.StyleMask);
        if (result != 0)
            return result;
        result = _colorIndex - obj._colorIndex;
        if (result != 0)
            return result;
        result = _weight - obj._weight;
        if (result != 0)
            return result;
        result = _escapement - obj._escapement;
        if (result != 0)
            return result;
        result = _underline - obj._underline;
        if (result != 0)
            return result;
        result = _family - obj._family;
        if (result != 0)
            return result;
        result = _CharacterSet - obj._CharacterSet;
        if (result != 0)
            return result;

        return 0;
    }


    #endregion

    #region Enums

    /// <summary>
    /// Font options
    /// </summary>
    [Flags]
    private enum FontFlags : ushort
    {
        Italic = 2,
        Strikeout = 8,
        Superscript = 16,
        Shadow = 32,
        StyleMask = Italic | Strikeout | Superscript | Shadow
    }
    #endregion

}
