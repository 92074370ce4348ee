/*
 * Holds a chart record body built from a list of drawing option entries, whose raw bytes start
 * with an 8-byte header followed by fixed-size option entries and then their complex data.
 * SyncLength calls ParseOptions to turn loaded RecordBytes into the list. SplitIntoRecords runs
 * the reverse: ComposeData rebuilds the bytes from the list, and those bytes are cut into records
 * no larger than DEF_RECORD_MAX_SIZE. AddFrameOptions fills in missing frame options before such a
 * rebuild.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[RecordType(TBIFFRecord.ChartGelFrame)]
[CLSCompliant(false)]
internal class ChartGelFrameRecord : EncryptedRecordBase2
{
    #region Constants

    /// <summary>
    /// FrameDataStart and FrameDataEnd bound an inclusive range of option ids, 29 ids in all, that
    /// AddFrameOptions walks.
    /// </summary>
    public const int FrameDataStart = 384;
    public const int FrameDataEnd = 412;
    public const int HeaderSize = 8;

    private readonly byte[] m_defaultHeader = { 0xE3, 0x01, 0x0B, 0xF0 };
    private readonly byte[] m_default = { };

    #endregion

    #region Fields

    /// <summary>
    /// Entries stay in list order, and ComposeData writes their complex data in this same order
    /// after all fixed entries.
    /// </summary>
    private List<MsoOptionTable.OptionEntry> m_fopts;

    #endregion

    #region Properties

    public override bool IsStreamable
    {
        get { return true; }
    }

    public List<MsoOptionTable.OptionEntry> GelFrames
    {
        get
        {
            return m_fopts;
        }
        set
        {
            // A null list is rejected, so m_fopts is never null after construction.
            if (value == null)
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"Ë", 2));

            this.m_fopts = value;
        }
    }

    #endregion

    #region Ctors

    public ChartGelFrameRecord()
    {
        m_fopts = new List<MsoOptionTable.OptionEntry>();
    }

    public ChartGelFrameRecord(int typeCode)
        : base(typeCode)
    {
        m_fopts = new List<MsoOptionTable.OptionEntry>();
    }

    #endregion

    #region Methods

    public override void SyncLength()
    {
        // Parsing happens only while a reader is attached; ParseOptions reads RecordBytes, so it
        // runs after the base length sync.
        if (recordReader != null)
        {
            ValidateTypeCode(TypeCode);

            base.SyncLength();

            ParseOptions();

            recordOffsets.Clear();
        }
    }

    private void ParseOptions()
    {
        MsoOptionTable.OptionEntry opt;

        int current = 8; //skip container header
        // The end is the header's 32-bit length at offset 4 plus the 8 header bytes, capped at the
        // buffer size so a too-large declared length cannot overrun the buffer.
        long length = Math.Min((long)System.BitConverter.ToUInt32(RecordBytes, 4) + current, (long)RecordBytes.Length);

        while (current < length)
        {
            opt = new MsoOptionTable.OptionEntry(RecordBytes, ref current);

            m_fopts.Add(opt);

            // The declared length also counts complex data, which follows every fixed entry, so
            // each complex entry's size is taken off the end. For example, declared length 40 with
            // one complex entry of DataValue 10 stops fixed entries at offset 38.
            if (opt.HasComplexData)
                length -= opt.DataValue;
        }

        // Complex data blocks are read in list order starting where the fixed entries ended.
        for (int i = 0; i < m_fopts.Count; i++)
        {
            m_fopts[i].ReadComplexData(RecordBytes, ref current);
        }
    }

    public override void ApplyVersion(MellaRio.ExcelVersion version)
    {
    }

    private void ComposeData()
    {
        MsoOptionTable.OptionEntry opt = null;

        int dataOffset, current;

        // The total is every serialized entry, plus each non-empty complex block, plus m_default
        // and the 8-byte header; dataOffset ends up just past the last fixed entry, where complex
        // data begins.
        m_iLength = 0;
        dataOffset = 8;

        for (int i = 0; i < m_fopts.Count; i++)
        {
            opt = m_fopts[i];

            m_iLength += opt.Serialize().Length;
            dataOffset += opt.Serialize().Length;

            if (opt.ComplexData != null && opt.ComplexData.Length > 0)
                m_iLength += opt.ComplexData.Length;
        }

        m_iLength += m_default.Length + 8;
        RecordBytes = new byte[m_iLength];

        //Copy the header
        m_defaultHeader.CopyTo(RecordBytes, 0);
        m_default.CopyTo(RecordBytes, m_iLength - m_default.Length);
        // length of the option data
        System.Array.Copy(System.BitConverter.GetBytes((m_iLength - 8 - m_default.Length)), 0, RecordBytes, 4, 4);

        // now copy the option list
        current = 8;

        for (int i = 0; i < m_fopts.Count; i++)
        {
            opt = m_fopts[i];

            opt.Serialize().CopyTo(RecordBytes, current);
            current += opt.Serialize().Length;

            if (opt.ComplexData != null && opt.ComplexData.Length > 0)
            {
                opt.ComplexData.CopyTo(RecordBytes, dataOffset);
                dataOffset += opt.ComplexData.Length;
            }
        }
    }

    public List<BiffRecordRaw> SplitIntoRecords()
    {
        RawDataRecord rec;

        ComposeData();

        List<BiffRecordRaw> records = new List<BiffRecordRaw>();
        int length = RecordBytes.Length;
        // If the bytes fit in one record, this instance itself is the only entry returned.
        rec = this;
        int current = 0;
        int num = 0;

        while (length > DEF_RECORD_MAX_SIZE)
        {
            // The first two pieces get the ChartGelFrame type and later ones Continue. For bytes
            // 2.5 times the maximum, two full ChartGelFrame pieces are made, then a Continue piece
            // holding the last half.
            TBIFFRecord recordType = num < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            rec = (RawDataRecord)BiffRecordFactory.CreateRecord(recordType);
            byte[] recordData = new byte[DEF_RECORD_MAX_SIZE];
            System.Array.Copy(RecordBytes, current, recordData, 0, DEF_RECORD_MAX_SIZE);
            rec.LoadData(recordData);
            rec.Length = DEF_RECORD_MAX_SIZE;
            records.Add(rec);
            current = current + DEF_RECORD_MAX_SIZE;
            num += 1;
            length = length - DEF_RECORD_MAX_SIZE;
        }

        if (current == 0)
        {
            records.Add(rec);
        }
        else
        {
            TBIFFRecord recordType = num < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            rec = (RawDataRecord)BiffRecordFactory.CreateRecord(recordType);
            int size = RecordBytes.Length - current;
            byte[] recordData = new byte[size];
            System.Array.Copy(RecordBytes, current, recordData, 0, size);
            rec.LoadData(recordData);
            rec.Length = size;
            records.Add(rec);
        }

        return records;
    }

    public override object Clone()
    {
        ChartGelFrameRecord rec = (ChartGelFrameRecord)base.Clone();

        // Entries are cloned one by one so the copy's list and entries are not shared with the
        // source.
        rec.m_fopts = new List<MsoOptionTable.OptionEntry>();
        for (int i = 0; i < m_fopts.Count; i++)
        {
            rec.m_fopts.Add((MsoOptionTable.OptionEntry)m_fopts[i].Clone());
        }

        return rec;
    }

    /// <summary>
    /// Adds a default entry for every missing fill option
    /// and for the no fill hit test option
    /// </summary>
    public void AddFrameOptions()
    {
        int index;
        MsoOptionTable.OptionEntry option;

        m_iLength = -1;

        for (int i = FrameDataStart; i <= FrameDataEnd; i++)
        {
            MsoOptions optionId = (MsoOptions)i;

            // Existing options are kept as they are; only missing ids get a new entry.
            if (FindOption(optionId, out index))
                continue;

            option = new MsoOptionTable.OptionEntry();
            option.Option = optionId;

            //Default Transparency
            if (option.Option == MsoOptions.Transparency || option.Option == MsoOptions.GradientTransparency)
                option.DataValue = 65535;

            if (option.Option == MsoOptions.GradientColorType)
                option.DataValue = 1;

            // FindOption leaves index at the list count when the id is absent, so each new entry
            // is appended at the end.
            m_fopts.Insert(index, option);
        }

        if (!FindOption(MsoOptions.NoFillHitTest, out index))
        {
            option = new MsoOptionTable.OptionEntry();
            option.Option = MsoOptions.NoFillHitTest;
            m_fopts.Insert(index, option);
        }
    }

    private bool FindOption(MsoOptions option, out int index)
    {
        index = 0;
        // The search is linear, and only the first entry with a matching id is found.
        int count = m_fopts.Count;

        while (index < count)
        {
            if (m_fopts[index].Option == option)
                break;

            index = index + 1;
        }

        return index < m_fopts.Count;
    }
    #endregion
}
