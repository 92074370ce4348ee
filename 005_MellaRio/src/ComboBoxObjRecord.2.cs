/*
 * Models the list-box or combo-box data subrecord of a sheet drawing object: ParseData reads a
 * little-endian byte layout into fields, and WriteData writes those fields back in the same order.
 * The layout is an optional formula block, then the item count and drop-down line count, then
 * option and extra flag words, then the combo item data and per-item selection bytes. The options
 * word packs several flags that the properties below decode. The rgbSelect array exists only in
 * multi-select mode and is kept sized to ItemCount. The isParsed flag records a short source
 * record, so WriteData stops at the same point where ParseData stopped.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// List box data &amp; 表示类型为otComboBox的records
/// </summary>
[CLSCompliant(false)]
internal partial class ComboBoxObjRecord : ObjSubRecord, ICloneable
{
    public byte[] RawData
    {
        get
        {
            return this.rawData;
        }
        set
        {
            this.rawData = value;
        }
    }

    /// <summary>
    /// Reads and writes a flag in the rawData copy at offset 10, not in the parsed fields that
    /// WriteData writes.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            return BiffRecordRaw.GetBit(this.rawData, 10, 3);
        }
        set
        {
            BiffRecordRaw.SetBit(this.rawData, 10, value, 3);
        }
    }

    public int ItemCount
    {
        get
        {
            return this.itemCount;
        }
        // When the selection array exists, it is resized and keeps the leading entries. For
        // example, going from 5 to 3 items keeps the first 3 flags, and going from 3 to 5 adds two
        // false entries.
        set
        {
            if (this.itemCount == value)
            {
                return;
            }
            this.itemCount = value;
            // Check if resizing is necessary
            if (this.rgbSelect != null)
            {
                bool[] oldArray = this.rgbSelect;
                this.rgbSelect = new bool[value];
                System.Buffer.BlockCopy(oldArray, 0, this.rgbSelect, 0, Math.Min(oldArray.Length, value));
            }
        }
    }

    public Ptg[] Formula
    {
        get
        {
            return this.formula;
        }
        set
        {
            this.formula = value;
        }
    }

    public int DropDownLines
    {
        get
        {
            return this.dropDownRows;
        }
        set
        {
            this.dropDownRows = value;
        }
    }

    public int Options
    {
        get
        {
            return this.options;
        }
        set
        {
            this.options = value;
        }
    }

    public int ExtraFlags
    {
        get
        {
            return this.extraFlags;
        }
        set
        {
            this.extraFlags = value;
        }
    }

    public ComboItemsData ControlData
    {
        get
        {
            return this.controlData;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return ((options & 1) != 0);
        }
        set
        {
            this.options = (value ? (this.options | 1) : (this.options & ~1));
        }
    }

    /// <summary>
    /// The combo type sits in bits 8 to 15 of options but counts only while bit 0 is set. When the
    /// bit is clear, the getter reports Regular whatever the high byte holds.
    /// </summary>
    public ExcelComboType ComboType
    {
        get
        {
            if (!IsEnabled)
                return ExcelComboType.Regular;
            return (ExcelComboType)((options & 0xFF00) >> 8);
        }
        set
        {
            // For a type whose value is 2, options 0x0000 becomes 0x0200, and then the IsEnabled
            // step makes it 0x0201. Setting Regular clears the high byte and also clears bit 0.
            int shifted = (((int)value) << 8);
            options &= ~0xFF00;
            options |= shifted;
            IsEnabled = value != ExcelComboType.Regular;
        }
    }

    public bool HasDropDown
    {
        get
        {
            return ((options & 0x8) != 0);
        }
        set
        {
            if (value)
            {
                options |= 0x8;
            }
            else
            {
                options &= ~0x8;
            }
        }
    }

    /// <summary>
    /// Selection mode is the two-bit field at bits 4 and 5 of options, so (options &amp; 0x30)
    /// &gt;&gt; 4 yields a value from 0 to 3.
    /// </summary>
    public ExcelListSelectionType SelectionType
    {
        get
        {
            return (ExcelListSelectionType)((options & 0x30) >> 4);
        }
        set
        {
            // Work happens only when the mode changes. Switching to any multi-select mode
            // allocates a fresh all-false selection array, which drops earlier selections;
            // switching to Single discards the array.
            if (SelectionType != value)
            {
                int shifted = (((int)value) << 4);
                this.options &= ~0x30;
                this.options |= shifted;
                if (value != ExcelListSelectionType.Single)
                {
                    this.rgbSelect = new bool[Math.Max(0, this.ItemCount)];
                }
                else
                {
                    this.rgbSelect = null;
                }
            }
        }
    }

    public bool IsMultiSelect
    {
        get
        {
            return (this.SelectionType != ExcelListSelectionType.Single);
        }
    }

    /// <summary>
    /// 初始化一个新的ftLbsData实例
    /// </summary>
    public ComboBoxObjRecord() :
            base(TObjSubRecordType.ftLbsData)
    {
        controlData = new ComboItemsData();
        cachedObjType = TObjType.otComboBox;
    }

    /// <summary>
    /// 初始化一个新的ftLbsData实例
    /// </summary>
    public ComboBoxObjRecord(TObjSubRecordType recordType, ushort recordLength, byte[] recordData) :
            base(recordType, recordLength, recordData)
    {
        controlData = new ComboItemsData();
        cachedObjType = TObjType.otComboBox;
    }

    /// <summary>
    /// 初始化一个新的ftLbsData实例
    /// </summary>
    public ComboBoxObjRecord(TObjSubRecordType recordType, ushort recordLength, byte[] recordData, TObjType objType) :
            base(recordType)
    {
        controlData = new ComboItemsData();
        cachedObjType = TObjType.otComboBox;
        ArrayInit(recordLength);
        // The caller's object type replaces the default before parsing, because ParseData reads
        // the combo item data only when the cached type is otComboBox.
        cachedObjType = objType;
        ParseData(recordData);
    }

    protected override void ParseData(byte[] records)
    {
        // Keeps a private copy of the source bytes, so later changes to the caller's array do not
        // reach RawData.
        this.rawData = ((byte[])(records.Clone()));
        int pos = 0;
        int cbFmla = System.BitConverter.ToInt16(records, pos);
        pos += 2;
        if ((cbFmla > 0))
        {
            // Inside the formula block, a 2-byte formula length and a 4-byte value are read; the
            // value is skipped. The length is clamped to the bytes that remain, so a bad length
            // cannot read past the array.
            int cch = System.BitConverter.ToInt16(records, pos);
            pos += 2;
            System.BitConverter.ToInt32(records, pos);
            pos += 4;
            cch = Math.Max(0, Math.Min(cch, this.rawData.Length - pos));
            byte[] tmpArray = new byte[cch];
            System.Buffer.BlockCopy(this.rawData, pos, tmpArray, 0, cch);
            formula = FormulaUtil.ReadFmlaSubStreamForRwColS(new ByteArrayDataProvider(tmpArray), cch, ExcelVersion.Version97to2003);
            // Jumps to the end of the whole block rather than following cch, so any padding is
            // skipped. For example, cbFmla 14 puts the item count at offset 16.
            pos = (cbFmla + 2);
        }
        itemCount = System.BitConverter.ToInt16(records, pos);
        pos += 2;
        dropDownRows = System.BitConverter.ToInt16(records, pos);
        pos += 2;
        // A record that ends right after the two counts is marked isParsed, and WriteData then
        // stops at the same point.
        if ((pos >= records.Length))
        {
            isParsed = true;
            return;
        }
        options = System.BitConverter.ToInt16(records, pos);
        pos += 2;
        extraFlags = System.BitConverter.ToInt16(records, pos);
        pos += 2;
        if ((cachedObjType == TObjType.otComboBox))
        {
            pos = this.controlData.Parse(new ByteArrayDataProvider(records), pos);
        }
        if (this.IsMultiSelect)
        {
            pos = this.ReadRgbSelect(records, pos);
        }
    }

    /// <summary>
    /// A negative item count yields an empty array. If the data runs out early, the remaining items
    /// stay unselected, and the returned position points just past the last byte read.
    /// </summary>
    private int ReadRgbSelect(byte[] records, int pos)
    {
        int i;
        this.rgbSelect = new bool[Math.Max(0, this.itemCount)];
        for (i = 0; ((i < this.rgbSelect.Length) && (pos < records.Length)); i++)
        {
            this.rgbSelect[i] = (records[pos] != 0);
            pos++;
        }
        return pos;
    }

    /// <summary>
    /// clone a new ftLbsData object
    /// </summary>
    public override object Clone()
    {
        // Arrays and the combo item data are copied, so a clone never shares selection flags,
        // formula tokens or raw bytes with the source.
        ComboBoxObjRecord tmpResult = ((ComboBoxObjRecord)(base.Clone()));
        tmpResult.rawData = ArrayCopier.Copy(rawData);
        tmpResult.formula = ArrayCopier.Copy(formula);
        tmpResult.controlData = controlData.Clone();
        tmpResult.rgbSelect = ArrayCopier.Copy(rgbSelect);
        return tmpResult;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // The size starts from the stored formula length rounded up to an even count, plus 8 bytes
        // of block header when a formula exists. The fixed fields add 8 bytes, or 14 when the
        // record was not short. The combo item data and one byte per selection flag are then
        // added.
        int tmpResult = FormulaSizer.GetFormulaLengthWhenStored(this.formula, ExcelVersion.Version97to2003, false);
        if ((tmpResult % 2) != 0)
        {
            tmpResult += 1;
        }
        if (tmpResult > 0)
        {
            tmpResult += 8;
        }
        if (!this.isParsed)
        {
            tmpResult += 6;
        }
        tmpResult += 8;
        if ((this.cachedObjType == TObjType.otComboBox))
        {
            tmpResult += this.controlData.GetStoreSize();
        }
        if ((this.rgbSelect != null))
        {
            tmpResult += this.rgbSelect.Length;
        }
        return tmpResult;
    }

    protected override void WriteData(DataProvider dataProvider, int pos)
    {
        int cbFmla;
        byte[] tmpArray;
        int cBuf;
        bool hasPadding;
        if ((this.formula == null))
        {
            tmpArray = new byte[0];
        }
        else
        {
            tmpArray = FormulaUtil.FormulaToBytes(this.formula, ExcelVersion.Version97to2003);
        }
        cBuf = tmpArray.Length;
        // The block size counts the formula bytes plus 6 bytes for the length and the reserved
        // value, then rounds up to an even number. For example, 7 formula bytes give 13, padded to
        // 14; with no formula, the block size is 0 and no block follows.
        cbFmla = ((cBuf > 0) ? (cBuf + 2 + 4) : 0);
        hasPadding = ((cbFmla % 2) != 0);
        if (hasPadding)
        {
            cbFmla++;
        }
        dataProvider.WriteInt16(pos, ((Int16)(cbFmla)));
        pos += 2;
        if ((cBuf > 0))
        {
            dataProvider.WriteInt16(pos, ((Int16)(cBuf)));
            pos += 2;
            dataProvider.WriteInt32(pos, 0);
            pos += 4;
            dataProvider.WriteBytes(pos, tmpArray);
            pos += cBuf;
            if ((hasPadding))
            {
                // formula is padded to a 2-byte boundary
                dataProvider.WriteByte(pos, 240);
                pos++;
            }
        }
        dataProvider.WriteInt16(pos, ((Int16)(this.itemCount)));
        pos += 2;
        dataProvider.WriteInt16(pos, ((Int16)(this.dropDownRows)));
        pos += 2;
        // Short records that ended after the counts are written back just as short.
        if (this.isParsed)
        {
            return;
        }
        dataProvider.WriteInt16(pos, ((Int16)(this.options)));
        pos += 2;
        dataProvider.WriteInt16(pos, ((Int16)(this.extraFlags)));
        pos += 2;
        if ((cachedObjType == TObjType.otComboBox))
        {
            // Before writing, the combo item data is synced to the current item count, and for
            // AutoFilter combos its style is forced to 2.
            this.controlData.SetLineCount((short)this.itemCount);
            if ((ComboType == ExcelComboType.AutoFilter))
            {
                this.controlData.SetStyle((short)2);
            }
            this.controlData.Write(dataProvider, pos);
        }
        if ((this.rgbSelect != null))
        {
            pos = this.WriteRgbSelect(dataProvider, pos);
        }
    }

    /// <summary>
    /// Writes one byte per item, 1 for selected and 0 otherwise, and returns the position just past
    /// the last byte.
    /// </summary>
    private int WriteRgbSelect(DataProvider dataProvider, int pos)
    {
        int i;
        for (i = 0; (i < this.rgbSelect.Length); i = (i + 1))
        {
            dataProvider.WriteByte(pos, ((byte)(this.rgbSelect[i] ? 1 : 0)));
            pos++;
        }
        return pos;
    }

    static byte[] defaultData = new byte[] {
            0x00,
            0x00,
            0x08,
            0x00,
            0x04,
            0x00,
            0x01,
            0x03,
            0x00,
            0x00,
            0x02,
            0x00,
            0x14,
            0x00,
            0xa2,
            0x00};
    private byte[] rawData;
    private int itemCount;
    private Ptg[] formula;
    private int dropDownRows;
    private int options;
    private int extraFlags;
    private ComboItemsData controlData;
    /// <summary>
    /// Selection flags are one per item and are non-null only in multi-select mode.
    /// </summary>
    private bool[] rgbSelect;
    /// <summary>
    /// Set when the source record ended right after the drop-down line count.
    /// </summary>
    private bool isParsed;
    private TObjType cachedObjType;
}
