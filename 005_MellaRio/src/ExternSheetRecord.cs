/*
 * Holds a list of sheet-range entries, each made of three 16-bit values. It converts the list to
 * and from a record body: a 16-bit entry count followed by six bytes per entry. SyncLength parses
 * RecordBytes into the list, WriteEntries rebuilds RecordBytes from it, and GetDataSize gives the
 * matching byte count. Callers add entries through FindOrAddEntry, AddEntry, AddEntries or
 * InsertEntries and refer to them by list index, so entry positions matter.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Supported;
using System.IO;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExternSheet)]
internal class ExternSheetRecord : RawDataRecord, ICloneable
{
    #region Structs
    /// <summary>
    /// Holds one entry; the constructor casts its int arguments to ushort, so a value above 65535
    /// wraps.
    /// </summary>
    internal class SheetRange
    {
        private ushort m_iFirstSheet;
        private ushort m_iFirstTab;
        private ushort m_iLastTab;

        public ushort GetFirstSheet()
        {
            return m_iFirstSheet;
        }

        public void SetFirstSheet(ushort value)
        {
            m_iFirstSheet = value;
        }

        public ushort GetFirstTab()
        {
            return m_iFirstTab;
        }

        public void SetFirstTab(ushort value)
        {
            m_iFirstTab = value;
        }

        public ushort GetLastTab()
        {
            return m_iLastTab;
        }

        public void SetLastTab(ushort value)
        {
            m_iLastTab = value;
        }

        public SheetRange(int firstSheet, int firstTab, int lastTab)
        {
            SetFirstTab((ushort)firstTab);
            SetLastTab((ushort)lastTab);
            SetFirstSheet((ushort)firstSheet);
        }
    }
    #endregion

    #region Fields
    /// <summary>
    /// The count written at offset 0; SetItems and the add and insert methods keep it in step with
    /// the list length.
    /// </summary>
    private ushort m_iCount;
    private List<SheetRange> m_arrRefrenced;
    #endregion

    #region Properties
    public ushort GetItemCount()
    {
        return m_iCount;
    }

    public void SetItemCount(ushort value)
    {
        m_iCount = value;
    }

    public SheetRange[] GetItems()
    {
        if (m_arrRefrenced == null)
        {
            return null;
        }

        return m_arrRefrenced.ToArray();
    }

    public void SetItems(SheetRange[] value)
    {
        m_arrRefrenced = new List<SheetRange>();
        m_arrRefrenced.AddRange(value);
        m_iCount = (ushort)m_arrRefrenced.Count;
    }

    public List<SheetRange> GetEntryList()
    {
        return m_arrRefrenced;
    }

    public override int GetRecordSize()
    {
        return 2;
    }
    #endregion

    #region Constructors
    public ExternSheetRecord()
    {
    }

    public ExternSheetRecord(Stream stream, out int iReadBytes)
        : base(stream, out iReadBytes)
    {
    }

    public ExternSheetRecord(int recordLength)
        : base(recordLength)
    { }
    #endregion

    #region Refrences
    /// <summary>
    /// Searches linearly for an entry whose three values all match and returns its index. Otherwise
    /// it appends a new entry and returns m_iCount - 1, which is the new entry's index when the
    /// count matches the list, so repeated calls with the same triple reuse one entry.
    /// </summary>
    public int FindOrAddEntry(int firstSheet, int firstTab, int lastTab)
    {
        if (m_arrRefrenced != null)
        {
            int iCount = m_arrRefrenced.Count;
            for (int i = 0; i < iCount; i++)
            {
                SheetRange entry = m_arrRefrenced[i];
                if (entry.GetFirstSheet() == firstSheet &&
                    entry.GetFirstTab() == firstTab &&
                    entry.GetLastTab() == lastTab)
                {
                    return i;
                }
            }
        }

        SheetRange refData = new SheetRange(firstSheet, firstTab, lastTab);
        AddEntry(refData);

        return m_iCount - 1;
    }

    /// <summary>
    /// Returns the index of the first entry whose first-sheet value equals the argument, or -1 when
    /// none does; the tab values are not compared.
    /// </summary>
    public int FindEntryIndex(int index)
    {
        int iStart = 0;
        int iEnd = m_arrRefrenced.Count;

        for (int i = iStart; i < iEnd; i++)
        {
            if (m_arrRefrenced[i].GetFirstSheet() == index)
                return i;
        }

        return -1;
    }

    public void AddEntry(SheetRange newRecord)
    {
        if (m_arrRefrenced == null)
            m_arrRefrenced = new List<SheetRange>();
        m_arrRefrenced.Add(newRecord);
        this.m_iCount++;
    }

    public void AddEntries(IList<SheetRange> newRecords)
    {
        m_arrRefrenced.AddRange(newRecords);
        this.m_iCount += (ushort)newRecords.Count;
    }

    /// <summary>
    /// Inserts at the front, so the index of every existing entry shifts up by newRecords.Count.
    /// </summary>
    public void InsertEntries(IList<SheetRange> newRecords)
    {
        m_arrRefrenced.InsertRange(0, newRecords);
        this.m_iCount += (ushort)newRecords.Count;
    }
    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        ExternSheetRecord result = (ExternSheetRecord)base.Clone();

        result.m_arrRefrenced = CloneHelper.CloneBiffRecords<SheetRange>(m_arrRefrenced);
        return result;
    }

    #endregion

    #region Parser Methods
    public override void SyncLength()
    {
        m_iCount = BitConverter.ToUInt16(RecordBytes, 0);

        // The body must be exactly two count bytes plus six bytes per entry; for a count of 3 that
        // is 3 * 6 + 2 = 20 bytes, and any other length throws RecordFormatException.
        if (m_iLength != m_iCount * 6 + 2)
            throw new RecordFormatException();

        m_arrRefrenced = new List<SheetRange>((int)m_iCount);
        // An entry's three values sit at offset, offset + 2 and offset + 4, so the second entry
        // starts at byte 8.
        for (int i = 0, offset = 2; i < m_iCount; i++, offset += 6)
        {
            SheetRange data = new SheetRange(ReadUInt16(offset), ReadUInt16(offset + 2), ReadUInt16(offset + 4));
            m_arrRefrenced.Add(data);
        }
    }

    public override void WriteEntries(ExcelVersion version)
    {
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
        RecordBytes = new byte[m_iLength];

        // The stored count goes first, and the entries follow from offset 2 in the same six-byte
        // layout that SyncLength reads.
        WriteUInt16(0, m_iCount);

        if (m_arrRefrenced != null)
        {
            for (int i = 0, offset = 2; i < m_arrRefrenced.Count; i++, offset += 6)
            {
                WriteUInt16(offset, m_arrRefrenced[i].GetFirstSheet());
                WriteUInt16(offset + 2, m_arrRefrenced[i].GetFirstTab());
                WriteUInt16(offset + 4, m_arrRefrenced[i].GetLastTab());
            }
        }
    }

    public override int GetDataSize(ExcelVersion version)
    {
        int ret;
        if (m_arrRefrenced != null)
            ret = m_arrRefrenced.Count * 6;
        else
            ret = 0;

        // The two count bytes are counted even with no entries, so an empty record body is 2
        // bytes.
        return 2 + ret;
    }
    #endregion
}
