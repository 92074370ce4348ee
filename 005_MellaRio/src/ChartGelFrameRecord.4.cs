/*
 * Holds a chart frame's formatting as a list of drawing option entries, parsing them from the raw
 * record bytes and writing them back. Reset loads the raw bytes, and ReadProperties fills the list
 * from an entry table followed by the extra data of entries flagged IsBid. SaveToEx rebuilds the
 * bytes in the same layout: header, length, entry table, extra data, then footer. SplitRecords
 * runs SaveToEx and cuts the result into records no larger than DEF_RECORD_MAX_SIZE.
 * NormalizeOptions appends missing entries to the list, and Clone copies each entry so copies do
 * not share them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// This record contains formatting information for a chart frame.
/// </summary>
[RecordTypeAttribute2(TBIFFRecord.ChartGelFrame)]
[CLSCompliant(false)]
internal partial class ChartGelFrameRecord : ChartRecordBase
{
    #region Property

    public override bool IsCompressible
    {
        get { return true; }
    }

    /// <summary>
    /// The setter rejects null, so the parsing, saving and cloning code can use the list without
    /// null checks.
    /// </summary>
    public List<OptionCollection.OptionEntry> Options
    {
        get
        {
            return options;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            options = value;
        }
    }

    #endregion

    #region Constructor

    public ChartGelFrameRecord()
        : base()
    {
        // SaveToEx writes these four bytes at offset 0 and the payload length right after them at
        // offset 4; with an empty footer, nothing follows the option data.
        header = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        footer = new byte[] {};
        options = new List<OptionCollection.OptionEntry>();
    }

    /// <summary>
    /// constructor
    /// </summary>
    public ChartGelFrameRecord(int code)
        : base(code)
    {
        header = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        footer = new byte[] { };
        options = new List<OptionCollection.OptionEntry>();
    }

    #endregion

    #region Override Methods

    /// <summary>
    /// Without a data provider there is nothing to load, so the record stays as it is. ReadData
    /// must run first because ReadProperties parses the m_data it fills.
    /// </summary>
    public override void Reset()
    {
        if (m_dataProvider == null)
            return;
        ReadData(TypeCode);
        base.Reset();
        ReadProperties();
        m_readCells.Clear();
    }

    private void ReadProperties()
    {
        // Parsing starts after the 8-byte prefix, whose last four bytes hold the payload length.
        // The end is clamped to the buffer so that an oversized length cannot run past m_data.
        int iPos = 8;
        uint uiLenth = BitConverter.ToUInt32(m_data, 4);
        long lastLength = Math.Min((long)uiLenth + iPos, (long)m_data.Length);

        while (iPos < lastLength)
        {
            OptionCollection.OptionEntry data = new OptionCollection.OptionEntry(m_data, ref iPos);
            options.Add(data);
            // An IsBid entry's extra data sits after the table but counts in the declared length,
            // so the table's end moves back by its size. For example, a length of 30 with one such
            // 10-byte entry ends the table at 8+30-10 = 28.
            if (data.IsBid)
                lastLength -= data.DataLength;
        }

        // Second pass: iPos now points just past the table, and each entry reads its extra data
        // from there in list order.
        int iIndex = 0;
        int iCount = options.Count;

        while (iIndex < iCount)
        {
            OptionCollection.OptionEntry data = options[iIndex];
            data.ReadFromBuffer(m_data, ref iPos);
            ++iIndex;
        }
    }

    public override void SetVersion(MellaRio.ExcelVersion version)
    {
    }

    /// <summary>
    /// Writes the options of this record to the output data array.
    /// </summary>
    private void SaveToEx()
    {
        // The first pass sizes the output: each entry's table bytes plus its extra data, plus the
        // 8-byte prefix and the footer. iPos ends at the start of the extra-data area.
        m_iLength = 0;
        int iPos = 8;
        int iIndex = 0;
        int iCount = options.Count;

        while (iIndex < iCount)
        {
            OptionCollection.OptionEntry entry = options[iIndex];
            m_iLength += entry.ToBytes().Length;
            iPos += entry.ToBytes().Length;
            if (entry.Data != null && entry.Data.Length > 0)
                m_iLength += entry.Data.Length;
            ++iIndex;
        }

        m_iLength += footer.Length + 8;
        m_data = new byte[m_iLength];
        header.CopyTo(m_data, 0);
        footer.CopyTo(m_data, m_iLength - footer.Length);
        // For example, take two entries with 6 table bytes each, one of them with 10 bytes of
        // data, and an empty footer. Then m_iLength is 30 and the length field holds 22. The table
        // fills offsets 8 to 19 and the data fills 20 to 29.
        Array.Copy(BitConverter.GetBytes(m_iLength - 8 - footer.Length), 0, m_data, 4, 4);

        int iOptionPos = 8;
        iIndex = 0;
        iCount = options.Count;

        while (iIndex < iCount)
        {
            OptionCollection.OptionEntry entry = options[iIndex];
            byte[] arrData = entry.ToBytes();
            arrData.CopyTo(m_data, iOptionPos);
            iOptionPos += arrData.Length;
            if (entry.Data != null && entry.Data.Length > 0)
            {
                entry.Data.CopyTo(m_data, iPos);
                iPos += entry.Data.Length;
            }
            ++iIndex;
        }
    }

    /// <summary>
    /// Rebuilds m_data, then cuts it into chunks: the first two are typed ChartGelFrame and any
    /// later ones Continue. For example, with a maximum size M and 2M+100 bytes, two M-byte
    /// ChartGelFrame records are followed by a 100-byte Continue.
    /// </summary>
    public List<BiffRecordRaw> SplitRecords()
    {
        SaveToEx();
        List<BiffRecordRaw> arrRecords = new List<BiffRecordRaw>();
        int len = m_data.Length;
        BiffRecordBase record = this;
        int tmpValue = 0;
        int iRecordCount = 0;
        TBIFFRecord dyVal;
        
        while (len > DEF_RECORD_MAX_SIZE)
        {
            if (iRecordCount < 2)
            {
                dyVal = TBIFFRecord.ChartGelFrame;
            }
            else
            {
                dyVal = TBIFFRecord.Continue;
            }

            record = (BiffRecordBase)BiffRecordFactory.GetRecord(dyVal);
            byte[] data = new byte[DEF_RECORD_MAX_SIZE];
            Array.Copy(m_data, tmpValue, data, 0, DEF_RECORD_MAX_SIZE);
            record.InitializeData(data);
            record.Length = DEF_RECORD_MAX_SIZE;
            arrRecords.Add((BiffRecordRaw)record);
            tmpValue += DEF_RECORD_MAX_SIZE;
            ++iRecordCount;
            len -= DEF_RECORD_MAX_SIZE;
        }

        // When the data fits in one record the loop never ran, so this record itself, holding the
        // freshly built m_data, is returned alone.
        if (tmpValue == 0)
        {
            arrRecords.Add((BiffRecordRaw)record);
            return arrRecords;
        }

        // The remainder follows the same type rule, based on how many full chunks came before it.
        if (iRecordCount < 2)
        {
            dyVal = TBIFFRecord.ChartGelFrame;
        }
        else
        {
            dyVal = TBIFFRecord.Continue;
        }

        record = (BiffRecordBase)BiffRecordFactory.GetRecord(dyVal);
        int count = m_data.Length - tmpValue;
        byte[] lastData = new byte[count];
        Array.Copy(m_data, tmpValue, lastData, 0, count);
        record.InitializeData(lastData);
        record.Length = count;
        arrRecords.Add((BiffRecordRaw)record);

        return arrRecords;
    }
    
    /// <summary>
    /// Each entry is cloned so that changes to the copy's options do not reach this record.
    /// </summary>
    public override object Clone()
    {
        ChartGelFrameRecord record = (ChartGelFrameRecord)base.Clone();
        record.options = new List<OptionCollection.OptionEntry>();

        int index = 0;
        int count = options.Count;
        while (index < count)
        {
            OptionCollection.OptionEntry data = options[index];
            record.options.Add((OptionCollection.OptionEntry)data.Clone());
            ++index;
        }

        return record;
    }

    #endregion

    /// <summary>
    /// Adds the fill options that are missing, then the no-fill hit test option.
    /// </summary>
    public void NormalizeOptions()
    {
        m_iLength = -1;
        int index;

        // Option ids 384 through 412 are checked in ascending order. FindProperty returns
        // options.Count for an absent one, so each missing entry is appended at the end of the
        // list.
        for (int iOption = 384; iOption <= 412; iOption++)
        {
            MsoOptions option = (MsoOptions)iOption;
            if (FindProperty(option, out index))
                continue;

            OptionCollection.OptionEntry opt = new OptionCollection.OptionEntry();
            opt.Options = option;
            // Only these three added entries get a DataLength set here; the others keep whatever
            // DataLength a new entry starts with.
            if (opt.Options == MsoOptions.Transparency || opt.Options == MsoOptions.GradientTransparency)
            {
                opt.DataLength = 65535u;
            }
            if (opt.Options == MsoOptions.GradientColorType)
            {
                opt.DataLength = 1u;
            }
            options.Insert(index, opt);
        }

        // NoFillHitTest is handled last and, like the others, is appended at the end only when
        // absent.
        if (FindProperty(MsoOptions.NoFillHitTest, out index))
            return;

        OptionCollection.OptionEntry hitTest = new OptionCollection.OptionEntry();
        hitTest.Options = MsoOptions.NoFillHitTest;
        options.Insert(index, hitTest);
    }

    /// <summary>
    /// Linear search for the first entry with the given option. iPos is its index, or options.Count
    /// when there is none, and callers use it as the insert position.
    /// </summary>
    private bool FindProperty(MsoOptions option, out int iPos)
    {
        iPos = 0;
        int count = options.Count;

        while (iPos < count)
        {
            if (options[iPos].Options == option)
                break;

            ++iPos;
        }
        return iPos < options.Count;
    }
}
