/*
 * Holds a chart record's option list, whose payload is an 8-byte header with the body length at
 * bytes 4 to 7, then fixed-size option entries, then the extra data of each complex entry in entry
 * order. Refresh parses raw bytes into Items, ApplyFillOptions appends missing fill options, and
 * SplitRecords re-serializes Items and cuts the result into records of at most DEF_RECORD_MAX_SIZE
 * bytes, so it has to run after any change to Items.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

[BiffRecordAttribute(TBIFFRecord.ChartGelFrame)]
[CLSCompliant(false)]
internal class ChartGelFrameRecord : BiffRecordBase3
{
    #region Field
    private byte[] m_header = new byte[] { 227, 1, 11, 240 };
    private byte[] m_tail = new byte[] { };
    private List<OptionTable.OptionEntry> m_items = new List<OptionTable.OptionEntry>();
    #endregion
    #region Property

    public override bool IsValid()
    {
        return true;
    }

    public List<OptionTable.OptionEntry> Items
    {
        get { return m_items; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
            }
            m_items = value;
        }
    }

    #endregion
    #region Ctor

    public ChartGelFrameRecord()
    {
    }

    public ChartGelFrameRecord(int size) : base(size)
    {
    }

    #endregion

    public override void Refresh()
    {
        if (m_sourceData != null)
        {
            CheckTypeCode(TypeCode);
            base.Refresh();
            ParseOptions();
            m_continuePositions.Clear();
        }
    }

    /// <summary>
    /// Entries are read from offset 8 up to the body end, and the 6-byte check stops a partial
    /// entry from being read past the buffer. A complex entry's Value is the size of its extra
    /// data, which follows all fixed entries, so that size is taken off the end. Example: body size
    /// 30, 6-byte entries and one complex Value of 12 give end 38, then 26, so entries sit at 8, 14
    /// and 20 and the complex bytes start at 26.
    /// </summary>
    private void ParseOptions()
    {
        int pos = 8;
        uint size = BitConverter.ToUInt32(m_data, 4);
        long end = Math.Min((long)size + pos, (long)m_data.Length);
        while (pos < end && pos + 6 <= m_data.Length)
        {
            OptionTable.OptionEntry entry = new OptionTable.OptionEntry(m_data, ref pos);
            m_items.Add(entry);
            if (entry.IsComplex)
            {
                end -= entry.Value;
            }
        }
        int count = m_items.Count;
        // Second pass, in list order and over every entry, reads complex data from where the fixed
        // entries stopped.
        for (int i = 0; i < count; i++)
        {
            OptionTable.OptionEntry entry = m_items[i];
            entry.ReadComplexData(m_data, ref pos);
        }
    }

    public override void ApplyVersion(ExcelVersion version)
    {
    }

    /// <summary>
    /// Mirrors ParseOptions. The first pass totals the length and sets complexPos to 8 plus all
    /// fixed entry sizes, which is where complex data begins. Example: two 6-byte entries, one
    /// carrying 10 complex bytes, and an empty tail give length 12 + 10 + 8 = 30, a body length of
    /// 22 at offset 4, and complex data from offset 20.
    /// </summary>
    private void SerializeOptions()
    {
        m_iLength = 0;
        int complexPos = 8;
        int count = m_items.Count;
        for (int i = 0; i < count; i++)
        {
            OptionTable.OptionEntry entry = m_items[i];
            m_iLength += entry.ToBytes().Length;
            complexPos += entry.ToBytes().Length;
            if (entry.ComplexData != null && entry.ComplexData.Length > 0)
            {
                m_iLength += entry.ComplexData.Length;
            }
        }

        // The 8 is the four header bytes plus the four-byte length field.
        m_iLength += m_tail.Length + 8;
        m_data = new byte[m_iLength];
        m_header.CopyTo(m_data, 0);
        m_tail.CopyTo(m_data, m_iLength - m_tail.Length);
        Array.Copy(BitConverter.GetBytes(m_iLength - 8 - m_tail.Length), 0, m_data, 4, 4);

        int pos = 8;
        count = m_items.Count;
        for (int i = 0; i < count; i++)
        {
            OptionTable.OptionEntry entry = m_items[i];
            entry.ToBytes().CopyTo(m_data, pos);
            pos += entry.ToBytes().Length;
            if (entry.ComplexData != null && entry.ComplexData.Length > 0)
            {
                entry.ComplexData.CopyTo(m_data, complexPos);
                complexPos += entry.ComplexData.Length;
            }
        }
    }

    /// <summary>
    /// The first two chunks keep the ChartGelFrame code and later ones become Continue records.
    /// When the data fits in one chunk, this record itself is returned with its new m_data.
    /// Example: a payload of 2.5 times the maximum gives two full ChartGelFrame records and one
    /// Continue record holding the last half.
    /// </summary>
    public List<BiffRecordRaw> SplitRecords()
    {
        SerializeOptions();
        List<BiffRecordRaw> result = new List<BiffRecordRaw>();
        int remaining = m_data.Length;
        BiffRecord2 record = this;
        int offset = 0;
        int count = 0;

        // The comparison is strictly greater, so a remainder equal to the maximum becomes the
        // final chunk below instead of an empty record.
        while (remaining > DEF_RECORD_MAX_SIZE)
        {
            TBIFFRecord code = count < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (BiffRecord2)RecordFactory.CreateRecord(code);
            byte[] chunk = new byte[DEF_RECORD_MAX_SIZE];
            Array.Copy(m_data, offset, chunk, 0, DEF_RECORD_MAX_SIZE);
            record.SetData(chunk);
            record.Length = DEF_RECORD_MAX_SIZE;
            result.Add(record);
            offset += DEF_RECORD_MAX_SIZE;
            count++;
            remaining -= DEF_RECORD_MAX_SIZE;
        }

        if (offset == 0)
        {
            result.Add(record);
        }
        else
        {
            TBIFFRecord code = count < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (BiffRecord2)RecordFactory.CreateRecord(code);
            int length = m_data.Length - offset;
            byte[] chunk = new byte[length];
            Array.Copy(m_data, offset, chunk, 0, length);
            record.SetData(chunk);
            record.Length = length;
            result.Add(record);
        }
        return result;
    }

    /// <summary>
    /// The clone gets its own list of separately cloned entries instead of sharing the original's
    /// list.
    /// </summary>
    public override object Clone()
    {
        ChartGelFrameRecord clone = (ChartGelFrameRecord)base.Clone();
        clone.m_items = new List<OptionTable.OptionEntry>();
        int count = m_items.Count;
        for (int i = 0; i < count; i++)
        {
            OptionTable.OptionEntry entry = m_items[i];
            clone.m_items.Add((OptionTable.OptionEntry)entry.Clone());
        }
        return clone;
    }

    /// <summary>
    /// Missing codes from 384 to 412 inclusive, and then NoFillHitTest, are appended in code order,
    /// because TryFindOption gives the list count as the index when nothing matches. Existing
    /// entries keep their values. New Transparency and GradientTransparency entries get 65535,
    /// GradientColorType gets 1, and the rest keep the entry defaults.
    /// </summary>
    public void ApplyFillOptions()
    {
        m_iLength = -1;
        int index;
        for (int code = 384; code <= 412; code++)
        {
            MsoOptions option = (MsoOptions)code;
            if (TryFindOption(option, out index))
            {
                continue;
            }
            OptionTable.OptionEntry entry = new OptionTable.OptionEntry();
            entry.Code = option;
            if (entry.Code == MsoOptions.Transparency || entry.Code == MsoOptions.GradientTransparency)
            {
                entry.Value = 65535u;
            }
            if (entry.Code == MsoOptions.GradientColorType)
            {
                entry.Value = 1u;
            }
            m_items.Insert(index, entry);
        }

        if (!TryFindOption(MsoOptions.NoFillHitTest, out index))
        {
            OptionTable.OptionEntry hitTest = new OptionTable.OptionEntry();
            hitTest.Code = MsoOptions.NoFillHitTest;
            m_items.Insert(index, hitTest);
        }
    }

    /// <summary>
    /// A linear scan finds the first entry with the code. On a miss, index ends equal to the count,
    /// which callers use as the append position.
    /// </summary>
    private bool TryFindOption(MsoOptions option, out int index)
    {
        index = 0;
        int count = m_items.Count;
        while (index < count)
        {
            if (m_items[index].Code == option)
            {
                break;
            }
            index = index + 1;
        }
        return index < m_items.Count;
    }
}
