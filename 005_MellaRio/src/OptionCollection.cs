/*
 * Holds the property table record of a drawing as an ordered list of option entries. When reading,
 * each entry's 6-byte header is read first, then the data of every entry whose bid flag is set, in
 * list order. Writing uses the same layout: all headers, then all data blocks, while m_iLength is
 * recomputed. Before writing, the number of rising option ids is counted and passed to fbi.
 * Callers edit the list through Add, AddOrUpdate, InsertSorted and RemoveOption; only InsertSorted
 * keeps ids in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[RecordType(MsoRecords.msofbtOPT)]
internal class OptionCollection : DrawingRecordBase, ICloneable, IRecordCollection
{
    /// <summary>
    /// One property: a 14-bit id, two flag bits, a 32-bit length and, for bid entries, the data
    /// bytes that follow the whole header table.
    /// </summary>
    internal class OptionEntry : ICloneable
    {
        #region Properties
        public MsoOptions Options
        {
            get { return (MsoOptions)optionBits; }
            set { optionBits = (UInt16)value; }
        }

        public bool IsComplex
        {
            get { return complexFlag; }
            set { complexFlag = value; }
        }

        public bool IsBid
        {
            get { return bidFlag; }
            set { bidFlag = value; }
        }

        public UInt32 DataLength
        {
            get { return dataLength; }
            set { dataLength = value; }
        }

        /// <summary>
        /// Casts without a check, so a stored length above Int32.MaxValue reads back as a negative
        /// number.
        /// </summary>
        public Int32 DataLengthAsInt
        {
            get { return (Int32)dataLength; }
            set { dataLength = (UInt32)value; }
        }

        public Byte[] Data
        {
            get { return dataBytes; }
            set { dataBytes = value; }
        }

        public Byte[] ToBytes
        {
            get
            {
                // Packs id and flags into one word. For example, id 0x0104 with only the bid flag
                // set gives 0x8104, followed by the 4-byte length.
                Byte[] arrRes = new Byte[HeaderSize];
                UInt16 uiId = (UInt16)(optionBits & 0x3fff);
                if (complexFlag)
                    uiId += 0x4000;
                if (bidFlag)
                    uiId += 0x8000;
                BitConverter.GetBytes(uiId).CopyTo(arrRes, 0);
                BitConverter.GetBytes(dataLength).CopyTo(arrRes, 2);
                return arrRes;
            }
        }

        public static Int32 HeaderSize
        {
            get { return 6; }
        }
        #endregion

        #region ctor
        public OptionEntry()
        {
        }

        /// <summary>
        /// Parses only the header and advances iOffset by the 6 header bytes; the data is fetched
        /// later with ReadFromBuffer.
        /// </summary>
        public OptionEntry(Byte[] arrData, ref Int32 iOffset)
        {
            UInt16 uiProp = BitConverter.ToUInt16(arrData, iOffset);
            optionBits = (UInt16)(uiProp & 0x3fff);
            complexFlag = ((uiProp & 0x4000) != 0);
            bidFlag = ((uiProp & 0x8000) != 0);
            iOffset += 2;
            dataLength = BitConverter.ToUInt32(arrData, iOffset);
            iOffset += 4;
        }

        public OptionEntry(System.IO.Stream strmStream)
        {
            UInt16 ushProp = DrawingRecordBase.__n6b86b273ff34fce19d6b804e(strmStream);
            optionBits = (UInt16)(ushProp & 0x3fff);
            complexFlag = ((ushProp & 0x4000) != 0);
            bidFlag = ((ushProp & 0x8000) != 0);
            dataLength = DrawingRecordBase.fbo(strmStream);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads DataLength bytes only when IsBid is set; otherwise dataBytes stays as it was and
        /// iOffset does not move.
        /// </summary>
        public void ReadFromBuffer(Byte[] arrData, ref Int32 iOffset)
        {
            if (IsBid)
            {
                // Rejects a null buffer, an offset outside the buffer, or a length that runs past
                // its end, before anything is allocated.
                if (arrData == null || iOffset < 0 || iOffset > arrData.Length ||
                    DataLength > (UInt32)(arrData.Length - iOffset))
                {
                    throw new InvalidDataException("Property data length exceeds the available data.");
                }
                dataBytes = new Byte[DataLength];
                Array.Copy(arrData, iOffset, dataBytes, 0, (Int32)DataLength);
                iOffset += (Int32)DataLength;
            }
        }

        public void ReadFromStream(Stream strmStream)
        {
            if (IsBid)
            {
                // A stream that cannot seek is checked only against Int32.MaxValue, because its
                // remaining length is unknown.
                if (DataLength > (UInt32)Int32.MaxValue ||
                    (strmStream.CanSeek && DataLength > strmStream.Length - strmStream.Position))
                {
                    throw new InvalidDataException("Property data length exceeds the available data.");
                }
                Int32 iLength = (Int32)DataLength;
                dataBytes = new Byte[iLength];
                strmStream.Read(dataBytes, 0, iLength);
            }
        }
        #endregion

        #region Private stuff
        /// <summary>
        /// Property id. 14 bits.
        /// </summary>
        private UInt16 optionBits;

        private Boolean complexFlag;

        private Boolean bidFlag;

        private UInt32 dataLength;

        private byte[] dataBytes;
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone would share the data array reference, so when data is present it is
            // replaced with the result of ArrayCopier.siw.
            OptionEntry res = (OptionEntry)this.MemberwiseClone();
            if (dataBytes != null)
                res.dataBytes = ArrayCopier.siw(dataBytes);
            return res;
        }

        #endregion
    }

    #region Properties and methods

    /// <summary>
    /// Returns a new array of the current entries, while Entries exposes the live list, whose edits
    /// change what is written.
    /// </summary>
    public OptionEntry[] EntryArray
    {
        get
        {
            return entries.ToArray();
        }
    }

    public OptionEntry this[int index]
    {
        get
        {
            if (index < 0 || index >= entries.Count)
            {
                throw new ArgumentOutOfRangeException("index", "index");
            }
            return entries[index];
        }
    }

    public IList<OptionEntry> Entries
    {
        get { return entries; }
    }

    public void Add(OptionEntry opt)
    {
        entries.Add(opt);
    }

    /// <summary>
    /// Each element is cast to OptionEntry by the foreach, so an element of any other type throws
    /// InvalidCastException.
    /// </summary>
    public void AddPropertiesRange(ICollection props)
    {
        foreach (OptionEntry opt in props)
            Add(opt);
    }

    /// <summary>
    /// IndexOf returns Count when the id is absent, and that value makes this append. Otherwise the
    /// first entry with the same id is replaced.
    /// </summary>
    public void AddOrUpdate(OptionEntry opt)
    {
        int iPos = IndexOf(opt);
        if (iPos == entries.Count)
        {
            entries.Add(opt);
        }
        else
        {
            entries[iPos] = opt;
        }
    }

    /// <summary>
    /// Stops at the first entry whose id is greater than or equal to the new one. An equal id is
    /// replaced, a greater one gets the new entry inserted before it. With ids 4, 128, 260,
    /// inserting 200 puts it at index 2. Order is kept only if the list was already sorted.
    /// </summary>
    public void InsertSorted(OptionEntry optNewOption)
    {
        int i;
        MsoOptions opt = optNewOption.Options;
        for (i = 0; i < entries.Count; i++)
        {
            if ((int)entries[i].Options >= (int)opt)
                break;
        }
        if (i >= entries.Count)
        {
            entries.Add(optNewOption);
        }
        else
        {
            if (entries[i].Options != optNewOption.Options)
            {
                entries.Insert(i, optNewOption);
            }
            else
            {
                entries[i] = optNewOption;
            }
        }
    }

    private int IndexOf(OptionEntry opt)
    {
        return IndexOf(opt.Options);
    }

    /// <summary>
    /// Removes the first entry with this id only; any later duplicates stay.
    /// </summary>
    public void RemoveOption(int optId)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            if (optId == (int)entries[i].Options)
            {
                entries.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Returns index of the option with the given id. If not found then
    /// returns the number of options.
    /// </summary>
    public int IndexOf(MsoOptions opt)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            if (entries[i].Options == opt)
                return i;
        }
        return entries.Count;
    }

    #endregion Properties

    #region ctor
    public OptionCollection(DrawingRecordBase parent)
        : base(parent)
    {
        entries = new List<OptionEntry>();
    }
    public OptionCollection(DrawingRecordBase parent, Byte[] arrData, Int32 iOffset)
        :base(parent, arrData, iOffset)
    {
        entries = new List<OptionEntry>();
    }
    #endregion

    #region Methods

    /// <summary>
    /// m_iLength covers the headers plus the bid data, so each bid entry's length is taken off the
    /// budget and the loop stops once only header bytes are counted. With m_iLength 30 and one bid
    /// entry of 12 bytes, the budget drops to 18 and three headers are read.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stream driver)
    {
        int iPos = 0;
        int iLength = m_iLength;
        while (iPos < iLength)
        {
            OptionEntry opt = new OptionEntry(driver);
            Add(opt);
            if (opt.IsBid)
                iLength -= (int)opt.DataLength;
            iPos += OptionEntry.HeaderSize;
        }

        // Data blocks follow the whole header table in the same order, so they are read only after
        // every header.
        int iCount = entries.Count;
        for (int i = 0; i < iCount; i++)
        {
            entries[i].ReadFromStream(driver);
        }
    }

    public override void __n5feceb66ffc86f38d952786c(Stream driver, Int32 iBaseOffset, List<int> lstRecordsPosition, List<List<BiffRecordRaw>> lstContinue)
    {
        if (fbh() == 0)
            fba = 51;

        int iCount = entries.Count;
        if (iCount > 0)
        {
            // Counts how often the id rises above the largest seen so far, starting at 1 when the
            // first id is above zero. Ids 4, 128, 260 give 3.
            int iMaxId = (int)entries[0].Options;
            int iInstance = iMaxId > 0 ? 1 : 0;
            int iFirstId = iMaxId;
            for (int i = 1; i < iCount; i++)
            {
                OptionEntry opt = entries[i];
                if ((int)opt.Options > iMaxId)
                {
                    iMaxId = (int)opt.Options;
                    iInstance++;
                }
            }

            // Lowers the count by one only when the first id is at most 4, the count is above 10,
            // the last id is above 100, and either the last id exceeds 1000 or some ids did not
            // rise.
            if (iFirstId <= 4)
            {
                int iLastId = (int)entries[entries.Count - 1].Options;
                if ((iLastId > 1000 || iInstance != entries.Count) && iInstance > 10 && iLastId > 100)
                    iInstance--;
            }

            fbi(iInstance);
        }

        // m_iLength is rebuilt from the bytes actually written: 6 per header plus the length of
        // each non-null data array.
        m_iLength = 0;
        for (int i = 0; i < iCount; i++)
        {
            Byte[] data = entries[i].ToBytes;
            driver.Write(data, 0, data.Length);
            m_iLength += data.Length;
        }

        // Data is written for every entry whose Data is non-null, whatever its bid flag, in the
        // same order as the headers.
        for (int i = 0; i < iCount; i++)
        {
            OptionEntry opt = entries[i];
            if (opt.Data != null)
            {
                Byte[] data = opt.Data;
                driver.Write(data, 0, data.Length);
                m_iLength += data.Length;
            }
        }
    }

    public override object Clone2()
    {
        return __nef2d127de37b942baad06145();
    }

    protected override object __nef2d127de37b942baad06145()
    {
        // The base clone would share the entry list, so entries is replaced with the result of
        // ArrayCopier.siw.
        OptionCollection res = (OptionCollection)base.__nef2d127de37b942baad06145();
        res.entries = ArrayCopier.siw<OptionEntry>(entries);
        return res;
    }

    #endregion

    #region Private data
    /// <summary>
    /// List order is the order of both the written headers and the data blocks.
    /// </summary>
    private List<OptionEntry> entries;
    #endregion
}
