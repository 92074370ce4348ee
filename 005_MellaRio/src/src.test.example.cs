/*
 * Reads and writes a BIFF name record: a 14-byte fixed header of option bits, lengths and indexes,
 * then a variable part holding the name, the encoded formula and four optional text strings.
 * ParseStructure fills the header through ReadFixedPart and then reads the variable part in a
 * fixed order, mapping a one-character built-in name to its BuiltInNames entry and decoding the
 * formula into Ptg tokens. InfillInternalData goes the other way: it re-encodes the tokens, writes
 * the header with WriteFixedPart and then writes the same fields in the same order. The setters
 * keep each length byte in step with its string, and SetFormula keeps formulaBytes and formulaSize
 * in step with the tokens. GetStoreSize9 computes a byte size from the same fields, while Clone
 * and ClearData handle the token and byte forms of the formula.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Each private field tagged with RecordField gives its byte offset within the fixed header, and
/// then either its width in bytes or, for TFieldType.Bit, its bit position. The same offsets are
/// hard-coded in ReadFixedPart and WriteFixedPart, so those methods must change together with these
/// tags.
/// </summary>
[RecordType(TBIFFRecord.Name)]
[CLSCompliant(false)]
internal class NameRecord3 : BiffRecordRaw, IRecordStorage, ICloneable
{
    #region Record data

    /// <summary>
    /// 0x0FC0 selects bits 6 through 11 of options, which are six bits, so a function group ranges
    /// from 0 to 63.
    /// </summary>
    public const ushort FunctionGroupMask = 0x0FC0;
    /// <summary>
    /// Byte length of the header that ReadFixedPart and WriteFixedPart cover: offsets 0 to 13.
    /// </summary>
    private const int FixedSize = 14;
    /// <summary>
    /// Lookup table of sixteen entries, built at type load through RecordTableEnumerator.b. A
    /// built-in name is stored in the record as one byte that indexes this array, so the order of
    /// the entries is part of the format.
    /// </summary>
    public static readonly string[] BuiltInNames = new string[]
    {
        RecordTableEnumerator.b("ÿÿ", 19),
        RecordTableEnumerator.b("INET", 19),
        RecordTableEnumerator.b("file", 19),
        RecordTableEnumerator.b("mailto", 19),
        RecordTableEnumerator.b("mhtml", 19),
        RecordTableEnumerator.b("mk", 19),
        RecordTableEnumerator.b("ms-its", 19),
        RecordTableEnumerator.b("ms-help", 19),
        RecordTableEnumerator.b("ms-sfs", 19),
        RecordTableEnumerator.b("mso-anywhere", 19),
        RecordTableEnumerator.b("mso-hta", 19),
        RecordTableEnumerator.b("mso-msp", 19),
        RecordTableEnumerator.b("mso-msspub", 19),
        RecordTableEnumerator.b("mso-publisher", 19),
        RecordTableEnumerator.b("mso-www", 19),
        RecordTableEnumerator.b("MSWorks", 19)
    };
    /// <summary>
    /// Whole first header word; WriteFixedPart writes it first and then overlays the flag bits
    /// below onto its low byte.
    /// </summary>
    [RecordField(0, 2)]
    private ushort options;

    /// <summary>
    /// Bits 0 through 5 of header byte 0 each map to one flag, and isProcedureGroup is bit 4 of
    /// byte 1.
    /// </summary>
    [RecordField(0, 0, TFieldType.Bit)]
    private bool isHidden;
    [RecordField(0, 1, TFieldType.Bit)]
    private bool isFunction;
    [RecordField(0, 2, TFieldType.Bit)]
    private bool isVbProcedure;
    [RecordField(0, 3, TFieldType.Bit)]
    private bool isProcedure;
    [RecordField(0, 4, TFieldType.Bit)]
    private bool isCalculatedExpression;
    [RecordField(0, 5, TFieldType.Bit)]
    private bool isBuiltIn;
    [RecordField(1, 4, TFieldType.Bit)]
    private bool isProcedureGroup;
    [RecordField(2, 1)]
    private byte keyboardShortcut;
    /// <summary>
    /// Character count of the name; for a built-in name SetName sets it to 1, because only the
    /// table index is stored.
    /// </summary>
    [RecordField(3, 1)]
    private byte nameLength;
    /// <summary>
    /// Byte length of the encoded formula, kept equal to formulaBytes.Length by SetFormula and
    /// InfillInternalData.
    /// </summary>
    [RecordField(4, 2)]
    private ushort formulaSize;
    [RecordField(6, 2)]
    private ushort nameIndex;
    [RecordField(8, 2)]
    private ushort sheetIndex;
    [RecordField(10, 1)]
    private byte customMenuTextLength;
    [RecordField(11, 1)]
    private byte descriptionLength;
    [RecordField(12, 1)]
    private byte helpTopicLength;
    [RecordField(13, 1)]
    private byte statusTextLength;
    #endregion
    #region Internal data

    private string name = string.Empty;
    private string customMenuText = string.Empty;
    private string description = string.Empty;
    private string helpTopic = string.Empty;
    private string statusText = string.Empty;
    /// <summary>
    /// Encoded form of formulaTokens; null when there is no formula.
    /// </summary>
    private byte[] formulaBytes;

    #endregion

    #region Record data properties
    /// <summary>
    /// When set, InfillInternalData drops the formula and writes it with size zero instead of
    /// re-encoding the tokens.
    /// </summary>
    private bool formulaDirty = false;
    private Ptg[] formulaTokens;
    public bool GetIsHidden() { return this.isHidden; }
    public void SetIsHidden(bool value) { this.isHidden = value; }
    public bool GetFormulaDirty() { return this.formulaDirty; }
    public void SetFormulaDirty(bool value) { this.formulaDirty = value; }
    public bool GetIsFunction() { return this.isFunction; }
    public void SetIsFunction(bool value) { this.isFunction = value; }
    public bool GetIsVbProcedure() { return this.isVbProcedure; }
    public void SetIsVbProcedure(bool value) { this.isVbProcedure = value; }
    public bool GetIsProcedure() { return this.isProcedure; }
    public void SetIsProcedure(bool value) { this.isProcedure = value; }
    public bool GetIsCalculatedExpression() { return this.isCalculatedExpression; }
    public void SetIsCalculatedExpression(bool value) { this.isCalculatedExpression = value; }
    public bool GetIsBuiltIn() { return this.isBuiltIn; }
    public void SetIsBuiltIn(bool value) { this.isBuiltIn = value; }
    public bool GetIsProcedureGroup() { return this.isProcedureGroup; }
    public void SetIsProcedureGroup(bool value) { this.isProcedureGroup = value; }
    /// <summary>
    /// Returns the value cvc gives for options and FunctionGroupMask, shifted right by six so that
    /// it lands in 0 to 63.
    /// </summary>
    public ushort GetFunctionGroup() { return (ushort)(BiffRecordRaw.cvc(this.options, FunctionGroupMask) >> 6); }
    public void SetFunctionGroup(ushort value)
    {
        // Values above 63 do not fit in the six bits of FunctionGroupMask, so they are rejected
        // before options is touched.
        if (value > 63) throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("âáâáÜßÆåäßáÂÙâÒÙËÈâÆçÐÆçÞáÔÞ", 7));
        // Shifting up by six puts the group under the mask; for example, 5 becomes 0x140.
        BiffRecordRaw.cvc(ref this.options, FunctionGroupMask, (ushort)(value << 6));
    }
    public byte GetKeyboardShortcut() { return this.keyboardShortcut; }
    public void SetKeyboardShortcut(byte value) { this.keyboardShortcut = value; }
    public byte GetNameLength() { return this.nameLength; }
    public ushort GetFormulaSize() { return this.formulaSize; }
    public ushort GetSheetIndex() { return this.sheetIndex; }
    public void SetSheetIndex(ushort value) { this.sheetIndex = value; }
    public byte GetShortcutKey() { return this.keyboardShortcut; }
    public byte GetDescriptionLength() { return this.descriptionLength; }
    public byte GetHelpTopicLength() { return this.helpTopicLength; }
    public byte GetStatusTextLength() { return this.statusTextLength; }
    public string GetName() { return this.name; }
    /// <summary>
    /// A name that begins with any BuiltInNames entry gets length 1, and any other name gets its
    /// character count. The byte cast keeps only the low eight bits, so a 300-character name
    /// records 44. A null value throws from IsBuiltInName after the field is already assigned.
    /// </summary>
    public void SetName(string value) { this.name = value; this.nameLength = (byte)(IsBuiltInName(this.name) ? 1 : (this.name == null ? 0 : this.name.Length)); }
    public Ptg[] GetFormula() { return formulaTokens; }
    /// <summary>
    /// Keeps formulaBytes and formulaSize in step with the tokens. It always encodes for
    /// ExcelVersion.Version2007, whatever version the record is later written for, and a null value
    /// clears both.
    /// </summary>
    public void SetFormula(Ptg[] value)
    {
        formulaTokens = value;
        if (value != null)
        {
            int size;
            formulaBytes = FormulaUtil.cmz(value, out size, ExcelVersion.Version2007);
            formulaSize = (ushort)size;
        }
        else { formulaSize = 0; formulaBytes = null; }
    }
    public string GetCustomMenuText() { return customMenuText; }
    /// <summary>
    /// As with the other text setters below, the length byte follows the string, and lengths over
    /// 255 wrap through the byte cast.
    /// </summary>
    public void SetCustomMenuText(string value) { customMenuText = value; this.customMenuTextLength = (byte)(customMenuText == null ? 0 : customMenuText.Length); }
    public string GetDescription() { return description; }
    public void SetDescription(string value) { description = value; this.descriptionLength = (byte)(description == null ? 0 : description.Length); }
    public string GetHelpTopic() { return helpTopic; }
    public void SetHelpTopic(string value) { helpTopic = value; this.helpTopicLength = (byte)(helpTopic == null ? 0 : helpTopic.Length); }
    public string GetStatusText() { return statusText; }
    public void SetStatusText(string value) { statusText = value; this.statusTextLength = (byte)(statusText == null ? 0 : statusText.Length); }
    public ushort GetNameIndex() { return nameIndex; }

    public override int GetFixedSize()
    {
        return FixedSize;
    }
    #endregion
    #region NameRecord3 Members

    public NameRecord3() { }
    public NameRecord3(System.IO.Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }
    public NameRecord3(int length) : base(length)
    {

    }

    /// <summary>
    /// The variable part is read in a fixed order: name, formula, custom menu text, description,
    /// help topic, status text. Each read advances position, so every step depends on the ones
    /// before it.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.ReadFixedPart(provider, offset);
        int position = offset + FixedSize;
        // An empty name still takes one byte, which is skipped here.
        if (this.nameLength == 0)
        {
            position++;
        }
        else
        {
            this.name = provider.ReadStringUpdateOffset(ref position, (int)this.nameLength);
        }
        // A built-in name arrives as one character whose code indexes BuiltInNames, so code 3
        // becomes BuiltInNames[3]. A code of 16 or more is left as the raw character.
        if (this.GetIsBuiltIn() && this.name.Length == 1 && (int)this.name[0] < BuiltInNames.Length)
        {
            this.name = BuiltInNames[(int)this.name[0]];
        }
        try
        {
            // The formula is decoded from formulaSize bytes, which moves position past them.
            // SetFormula then re-encodes the tokens so that formulaBytes and formulaSize describe
            // this record.
            this.SetFormula(FormulaUtil.cmz(provider, position, (int)this.formulaSize, out position, version));
        }
        catch (Exception)
        {
            throw;
        }
        this.customMenuText = provider.ReadStringUpdateOffset(ref position, (int)this.customMenuTextLength);
        this.description = provider.ReadStringUpdateOffset(ref position, (int)this.descriptionLength);
        this.helpTopic = provider.ReadStringUpdateOffset(ref position, (int)this.helpTopicLength);
        this.statusText = provider.ReadStringUpdateOffset(ref position, (int)this.statusTextLength);
        // After the status text the read position must land exactly on m_iLength; otherwise the
        // record is rejected as malformed.
        if (position != m_iLength)
        {
            throw new RecordFormatException(RecordTableEnumerator.b("ÊÍÐ×ÊÅ", FixedSize));
        }
    }

    /// <summary>
    /// Serialises the record at offset. The formula is encoded first, so that formulaSize is final
    /// before WriteFixedPart stores it and before m_iLength is recomputed.
    /// </summary>
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The flag is the negation of what RawDataRecord.__n5feceb66ffc86f38d952786c returns for
        // the name, and it is passed only to the two writes of the name.
        bool unicode = !RawDataRecord.__n5feceb66ffc86f38d952786c(this.name);
        // Only a clean, non-empty token list is re-encoded for the target version; a dirty, null
        // or empty list leaves the record with no formula and size zero.
        if (!this.formulaDirty && this.formulaTokens != null && this.formulaTokens.Length > 0)
        {
            int size;
            this.formulaBytes = FormulaUtil.cmz(this.formulaTokens, out size, version);
            this.formulaSize = (ushort)size;
        }
        else
        {
            this.formulaBytes = null;
            this.formulaSize = 0;
        }
        m_iLength = GetStoreSize(version);
        this.WriteFixedPart(provider, offset);
        offset += FixedSize;
        if (this.GetIsBuiltIn())
        {
            // A built-in name found in the table is written as a zero byte followed by its
            // one-byte table index, two bytes in all. A name that is not in the table is written
            // out in full after the zero byte.
            provider.WriteByte(offset, 0);
            int index = FindBuiltInIndex(this.name);
            if (index == -1)
            {
                provider.WriteStringNoLenUpdateOffset(ref offset, this.name, unicode);
            }
            else
            {
                provider.WriteByte(offset + 1, (byte)index);
                offset += 2;
            }
        }
        else
        {
            provider.WriteStringNoLenUpdateOffset(ref offset, this.name, unicode);
        }
        // Matches the single byte that ParseStructure skips when nameLength is zero.
        if (this.nameLength == 0)
        {
            provider.WriteByte(offset, 0);
            offset++;
        }
        if (this.formulaBytes != null)
        {
            provider.WriteBytes(offset, this.formulaBytes, 0, this.formulaBytes.Length);
            offset += this.formulaBytes.Length;
        }
        // The four texts are written in the order ParseStructure reads them, using their lengths
        // from the header.
        provider.WriteStringNoLenUpdateOffset(ref offset, this.customMenuText);
        provider.WriteStringNoLenUpdateOffset(ref offset, this.description);
        provider.WriteStringNoLenUpdateOffset(ref offset, this.helpTopic);
        provider.WriteStringNoLenUpdateOffset(ref offset, this.statusText);
    }


    private void WriteFixedPart(DataProvider provider, int offset)
    {
        // The raw options word goes down first, so the flag bits written next override its bits 0
        // to 5 in byte 0 and bit 4 in byte 1.
        provider.WriteUInt16(offset, this.options);
        provider.WriteBit(offset, this.isHidden, 0);
        provider.WriteBit(offset, this.isFunction, 1);
        provider.WriteBit(offset, this.isVbProcedure, 2);
        provider.WriteBit(offset, this.isProcedure, 3);
        provider.WriteBit(offset, this.isCalculatedExpression, 4);
        provider.WriteBit(offset, this.isBuiltIn, 5);
        offset++;
        provider.WriteBit(offset, this.isProcedureGroup, (int)4);
        offset++;
        provider.WriteByte(offset, this.keyboardShortcut);
        offset++;
        provider.WriteByte(offset, this.nameLength);
        offset++;
        provider.WriteUInt16(offset, this.formulaSize);
        offset += 2;
        provider.WriteUInt16(offset, this.nameIndex);
        offset += 2;
        provider.WriteUInt16(offset, this.sheetIndex);
        offset += 2;
        provider.WriteByte(offset, this.customMenuTextLength);
        offset++;
        provider.WriteByte(offset, this.descriptionLength);
        offset++;
        provider.WriteByte(offset, this.helpTopicLength);
        offset++;
        provider.WriteByte(offset, this.statusTextLength);
        offset++;
    }
    /// <summary>
    /// Each read uses a fixed offset from the start of the header, matching the RecordField tags
    /// and the writes in WriteFixedPart.
    /// </summary>
    private void ReadFixedPart(DataProvider provider, int offset)
    {
        this.options = provider.ReadUInt16(offset);
        this.isHidden = provider.ReadBit(offset, 0);
        this.isFunction = provider.ReadBit(offset, 1);
        this.isVbProcedure = provider.ReadBit(offset, 2);
        this.isProcedure = provider.ReadBit(offset, 3);
        this.isCalculatedExpression = provider.ReadBit(offset, 4);
        this.isBuiltIn = provider.ReadBit(offset, 5);
        this.isProcedureGroup = provider.ReadBit(offset + 1, 4);
        this.keyboardShortcut = provider.ReadByte(offset + 2);
        this.nameLength = provider.ReadByte(offset + 3);
        this.formulaSize = provider.ReadUInt16(offset + 4);
        this.nameIndex = provider.ReadUInt16(offset + 6);
        this.sheetIndex = provider.ReadUInt16(offset + 8);
        this.customMenuTextLength = provider.ReadByte(offset + 10);
        this.descriptionLength = provider.ReadByte(offset + 11);
        this.helpTopicLength = provider.ReadByte(offset + 12);
        this.statusTextLength = provider.ReadByte(offset + 13);
    }
    /// <summary>
    /// Adds up the fixed header, the name, the formula size for the version and the four texts. A
    /// name found in BuiltInNames costs two bytes, and any other name costs its encoded byte count
    /// plus one; for example, five characters in Encoding.Unicode give 10 + 1 = 11.
    /// </summary>
    public override int GetStoreSize9(ExcelVersion version)
    {
        int size = FixedSize;
        bool useUtf8 = RawDataRecord.__n5feceb66ffc86f38d952786c(this.name);
        Encoding encoding = useUtf8 ? Encoding.UTF8 : Encoding.Unicode;
        if (this.GetIsBuiltIn() && System.Array.IndexOf<string>(BuiltInNames, this.name) != -1)
        {
            size += 2;
        }
        else
        {
            size += encoding.GetByteCount(this.name) + 1;
        }
        size += FormulaSizeCalculator.babc(this.formulaTokens, version, true);
        size += this.GetStringSize(this.customMenuText);
        size += this.GetStringSize(this.description);
        size += this.GetStringSize(this.helpTopic);
        return size + this.GetStringSize(this.statusText);
    }
    /// <summary>
    /// Null or empty text costs nothing; otherwise the cost is the UTF-16 byte count plus one, so
    /// "Note" costs 8 + 1 = 9.
    /// </summary>
    private int GetStringSize(string value)
    {
        if (value == null || value.Length <= 0)
        {
            return 0;
        }
        return Encoding.Unicode.GetByteCount(value) + 1;
    }
    /// <summary>
    /// A null value throws ArgumentNullException and an empty string returns false.
    /// </summary>
    public static bool IsBuiltInName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ÍÞÙÒÍÕÎÜÏ¯Í×ÏÓÙ", 0));
        }
        return NameRecord3.FindBuiltInIndex(value) >= 0;
    }
    /// <summary>
    /// Returns the first table index whose entry is a prefix of value, so entry order decides ties.
    /// An empty string returns -1 before the loop, and a null value throws ArgumentNullException.
    /// </summary>
    public static int FindBuiltInIndex(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ÎËÎâÍÓÎÛÐßâ×äÂÑÂ¾ÐÙÏÖÙÍÐÙÙ", 18));
        }
        int result = -1;
        if (value.Length <= 0)
        {
            return result;
        }
        for (int i = 0, count = NameRecord3.BuiltInNames.Length; i < count; i++)
        {
            if (value.StartsWith(NameRecord3.BuiltInNames[i]))
            {
                result = i;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// After the base copy, the clone gets the array returned by CloneHelper.ClonePtgArray, and
    /// SetFormula re-encodes it so that formulaBytes and formulaSize belong to the clone.
    /// </summary>
    public override object Clone()
    {
        NameRecord3 nameRecord = (NameRecord3)base.Clone();
        nameRecord.SetFormula(CloneHelper.ClonePtgArray(this.formulaTokens));
        return nameRecord;
    }
    /// <summary>
    /// Drops both forms of the formula; formulaSize and the other header fields keep their values.
    /// </summary>
    public override void ClearData()
    {
        this.formulaBytes = null;
        this.formulaTokens = null;
    }

    #endregion
}
