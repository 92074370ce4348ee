/*
 * Keeps a list of MsoOptionItem entries and converts it to and from the raw buffer dnb, which
 * starts with an 8-byte header whose bytes 4 to 7 hold the body size. ResetState fills the list
 * through ParseOptions. ParseOptions reads every option's fixed part first, then in a second pass
 * reads the extra data stored after all fixed parts. SerializeOptions writes the same layout back.
 * SplitIntoRecords runs it before cutting dnb into records of at most DEF_RECORD_MAX_SIZE bytes.
 * EnsureDefaultOptions adds missing option ids before the list is written.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.ChartGelFrame)]
internal partial class DrawingOptionsRecord : DrawingRecordBase
{
    public override bool IsContinuable()
    {
        return true;
    }

    public List<MsoOptionItem> GetOptionList()
    {
        return optionList;
    }

    public void SetOptionList(List<MsoOptionItem> value)
    {
        // Rejecting null keeps optionList non-null, as the constructors also do, because
        // ParseOptions, SerializeOptions and Clone use it without checks.
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        optionList = value;
    }

    public DrawingOptionsRecord()
    {
        headerBytes = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        trailerBytes = new byte[] { };
        optionList = new List<MsoOptionItem>();
    }
    public DrawingOptionsRecord(int defNum) : base(defNum)
    {
        headerBytes = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
        trailerBytes = new byte[] { };
        optionList = new List<MsoOptionItem>();
    }

    public override void ResetState()
    {
        // Nothing is reset while jjn is null. Otherwise the base reset runs, then ParseOptions
        // appends options read from dnb, and jjp is cleared last.
        if (jjn == null)
            return;

        __n5feceb66ffc86f38d952786c(TypeCode);

        base.ResetState();

        ParseOptions();
        jjp.Clear();
    }

    void ParseOptions()
    {
        MsoOptionItem option;
        int offset = 8;

        // The body size comes from bytes 4 to 7; for example, a size of 12 gives end 20, which is
        // clamped to dnb.Length for a shorter buffer.
        uint size = BitConverter.ToUInt32(dnb, 4);
        uint end = size + (uint)offset;

        if (end > (uint)dnb.Length)
            end = (uint)dnb.Length;

        while (offset < end && offset < dnb.Length)
        {
            option = new MsoOptionItem(dnb, ref offset);
            optionList.Add(option);
            // An option whose tbv() is true shrinks end by tbw(), so this loop stops before the
            // extra bytes that the second loop then reads from offset onward.
            if (option.tbv())
                end -= option.tbw();
        }

        for (int index = 0, count = optionList.Count; index < count; index++)
        {
            optionList[index].tbt(dnb, ref offset);
        }
    }

    public override void ApplyExcelVersion(ExcelVersion version)
    {
    }

    void SerializeOptions()
    {
        MsoOptionItem option;
        int extraOffset, fixedOffset, count, index;

        // After the first loop, extraOffset points just past the header and all fixed parts, which
        // is where the extra data is written.
        m_iLength = 0; extraOffset = 8; count = optionList.Count;

        for (index = 0; index < count; index++)
        {
            option = optionList[index];
            m_iLength += option.tbz().Length;
            extraOffset += option.tbz().Length;
            if (option.tby() != null && option.tby().Length > 0)
                m_iLength += option.tby().Length;
        }

        // For example, two options with 6-byte tbz() parts and one 4-byte tby() give a length of
        // 12+4+8 = 24 and a size field of 16. Fixed parts go at 8 and 14 and the extra data at 20.
        m_iLength += trailerBytes.Length + 8;
        dnb = new byte[m_iLength];
        headerBytes.CopyTo(dnb, 0);
        trailerBytes.CopyTo(dnb, m_iLength - trailerBytes.Length);
        Array.Copy(BitConverter.GetBytes(m_iLength - 8 - trailerBytes.Length), 0, dnb, 4, 4);

        fixedOffset = 8; count = optionList.Count;

        for (index = 0; index < count; index++)
        {
            option = optionList[index];
            option.tbz().CopyTo(dnb, fixedOffset);
            fixedOffset += option.tbz().Length;
            if (option.tby() != null && option.tby().Length > 0)
            {
                option.tby().CopyTo(dnb, extraOffset);
                extraOffset += option.tby().Length;
            }
        }
    }

    public List<BiffRecordRaw> SplitIntoRecords()
    {
        SerializeOptions();

        List<BiffRecordRaw> recs = new List<BiffRecordRaw>();
        BiffRecord2 record = this;
        int remaining = dnb.Length; int offset = 0; int chunkCount = 0;

        // A buffer no larger than DEF_RECORD_MAX_SIZE skips the loop, and this record itself is
        // returned. A larger buffer is cut into full-size chunks, the first two tagged
        // ChartGelFrame and later ones Continue.
        while (remaining > DEF_RECORD_MAX_SIZE)
        {
            TBIFFRecord code = chunkCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (BiffRecord2)RecordFactory2.loj(code);
            byte[] data = new byte[DEF_RECORD_MAX_SIZE];
            Array.Copy(dnb, offset, data, 0, DEF_RECORD_MAX_SIZE);
            record.dnd(data);
            record.Length = DEF_RECORD_MAX_SIZE;
            recs.Add((BiffRecordRaw)record);
            offset += DEF_RECORD_MAX_SIZE;
            chunkCount++;
            remaining -= DEF_RECORD_MAX_SIZE;
        }

        if (offset == 0)
        {
            recs.Add((BiffRecordRaw)record);
        }
        else
        {
            // The last chunk, which can be exactly DEF_RECORD_MAX_SIZE bytes long, is tagged by
            // the same rule, based on how many chunks came before it.
            TBIFFRecord code = chunkCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (BiffRecord2)RecordFactory2.loj(code);
            int length = dnb.Length - offset;
            byte[] data = new byte[length];
            Array.Copy(dnb, offset, data, 0, length);
            record.dnd(data);
            record.Length = length;
            recs.Add((BiffRecordRaw)record);
        }

        return recs;
    }

    public override object Clone()
    {
        DrawingOptionsRecord clone = (DrawingOptionsRecord)base.Clone();
        // The clone gets its own list of cloned items instead of sharing this list.
        clone.optionList = new List<MsoOptionItem>();
        for (int index = 0, count = optionList.Count; index < count; index++)
        {
            clone.optionList.Add((MsoOptionItem)optionList[index].Clone());
        }

        return clone;
    }

    public void EnsureDefaultOptions()
    {
        int position;
        MsoOptions optionId;
        MsoOptionItem option;

        m_iLength = -1;

        // Each id from 384 through 412 is added when absent. FindOption then leaves position at
        // the list's end, so the new item is appended.
        for (int id = 384; id <= 412; id++)
        {
            optionId = (MsoOptions)id;
            if (FindOption(optionId, out position))
                continue;

            option = new MsoOptionItem();
            option.tbt(optionId);

            // Only these new options get a value: Transparency and GradientTransparency get
            // 0xFFFF, and GradientColorType gets 1.
            if (option.tbs() == MsoOptions.Transparency ||
                option.tbs() == MsoOptions.GradientTransparency)
            {
                option.tbt(0xFFFFu);
            }

            if (option.tbs() == MsoOptions.GradientColorType)
            {
                option.tbt(1u);
            }

            optionList.Insert(position, option);
        }

        if (!FindOption(MsoOptions.NoFillHitTest, out position))
        {
            MsoOptionItem noFill = new MsoOptionItem();
            noFill.tbt(MsoOptions.NoFillHitTest);
            optionList.Insert(position, noFill);
        }
    }

    /// <summary>
    /// A linear scan for the first item whose tbs() matches. When none matches, optionPos ends
    /// equal to the count and false is returned.
    /// </summary>
    private bool FindOption(MsoOptions option, out int optionPos)
    {
        int count = optionList.Count;

        for (optionPos = 0; optionPos < count; optionPos++)
        {
            if (optionList[optionPos].tbs() == option)
                break;
        }
        return optionPos < optionList.Count;
    }
}
