/*
 * Holds the property table of a drawing record as a list of fixed six-byte entries, each with an
 * option id, two flag bits and a 32-bit value. A complex entry's value is the byte length of extra
 * data that is stored after all the headers. Parse reads the headers until only the complex data
 * is left, then reads that data in entry order. Write emits the headers and then the complex
 * blocks in the same order, recomputing the instance and length as it goes. The insert, replace
 * and delete helpers keep ids unique within the list.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

#region Using Directives

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

#endregion

[MsoRecord(MsoRecords.msofbtOPT)]
[CLSCompliant(false)]
internal partial class MsoOptionCollection : BiffRecord, ICloneable, IRecordCollection
{
    /// <summary>
    /// One property: the id sits in the low 14 bits of the first word, bit 14 is the blip-id flag
    /// and bit 15 is the complex flag.
    /// </summary>
    internal class OptionEntry : ICloneable
    {
        #region Fields

        private ushort m_iType;
        private bool m_bop_fBId;
        private bool m_bop_eComplex;
        private uint m_uiValue;
        /// <summary>
        /// Set only for complex entries, by ReadFromBuffer, ReadFromStream or the ComplexData
        /// setter.
        /// </summary>
        private byte[] m_aComplex;

        #endregion

        #region Properties

        public MsoOptions OptionId
        {
            get
            {
                return (MsoOptions)m_iType;
            }
            set { m_iType = (ushort)value; }
        }

        public bool HasBlipId
        {
            get
            {
                return m_bop_fBId;
            }
            set { m_bop_fBId = value; }
        }

        public bool IsComplex
        {
            get
            {
                return m_bop_eComplex;
            }
            set { m_bop_eComplex = value; }
        }

        public uint Value
        {
            get
            {
                return m_uiValue;
            }
            set { m_uiValue = value; }
        }

        /// <summary>
        /// Reinterprets the same 32 bits as signed, so 0xFFFFFFFF reads as -1.
        /// </summary>
        public int ValueAsInt
        {
            get
            {
                return (int)m_uiValue;
            }
            set { m_uiValue = (uint)value; }
        }

        /// <summary>
        /// Gets or sets the complex data.
        /// </summary>
        /// <value>The complex data.</value>
        public byte[] ComplexData
        {
            get
            {
                return m_aComplex;
            }
            set { m_aComplex = value; }
        }

        /// <summary>
        /// Gets the inner data as array of bytes.
        /// </summary>
        public byte[] Serialize
        {
            // Id 0x0104 with the blip-id flag packs to 0x4104, then the four value bytes follow.
            // The complex bytes are not included here and are written separately by the
            // collection.
            get
            {
                byte[] arrRes = new byte[HeaderSize];
                // Masking first keeps the id from spilling into the two flag bits.
                ushort shType = (ushort)(m_iType & 0x3FFF);

                if (m_bop_fBId)
                    shType += 0x4000;

                if (m_bop_eComplex)
                    shType += 0x8000;

                BitConverter.GetBytes(shType).CopyTo((Array)arrRes, 0);
                BitConverter.GetBytes(m_uiValue).CopyTo((Array)arrRes, 2);

                return arrRes;
            }
        }

        public static int HeaderSize
        {
            get { return 6; }
        }

        #endregion

        #region Constructors

        public OptionEntry()
        {
        }

        /// <summary>
        /// Reads only the six-byte header and moves iPos past it. Any complex data must be read
        /// afterwards with ReadFromBuffer.
        /// </summary>
        public OptionEntry(byte[] data, ref int iPos)
        {
            ushort shType = BitConverter.ToUInt16(data, iPos);
            m_iType = (ushort)(shType & 0x3FFF);
            m_bop_fBId = (shType & 0x4000) != 0;
            m_bop_eComplex = (shType & 0x8000) != 0;

            iPos += 2;

            m_uiValue = BitConverter.ToUInt32(data, iPos);
            iPos += 4;
        }

        public OptionEntry(Stream stream)
        {
            ushort shType = BiffRecord.ReadUInt16(stream);
            m_iType = (ushort)(shType & 0x3FFF);
            m_bop_fBId = (shType & 0x4000) != 0;
            m_bop_eComplex = (shType & 0x8000) != 0;

            m_uiValue = BiffRecord.ReadUInt32(stream);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing for simple entries. For complex ones, it copies Value bytes starting at
        /// iPos and moves iPos past them.
        /// </summary>
        public void ReadFromBuffer(byte[] data, ref int iPos)
        {
            if (IsComplex)
            {
                // Rejects a length longer than the bytes remaining after iPos before allocating.
                if (iPos < 0 || iPos > data.Length || Value > (uint)(data.Length - iPos))
                    throw new ArgumentOutOfRangeException("data", "Complex data length is out of range");

                m_aComplex = new byte[(long)Value];
                Array.Copy(data, iPos, m_aComplex, 0, (int)Value);
                iPos += (int)Value;
            }
        }

        public void ReadFromStream(Stream stream)
        {
            if (IsComplex)
            {
                int len = (int)Value;

                m_aComplex = new byte[len];
                stream.Read(m_aComplex, 0, len);
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies only the array reference, so the complex bytes are passed through
        /// ArrayCopier.Clone separately.
        /// </summary>
        public object Clone()
        {
            OptionEntry tag = (OptionEntry)MemberwiseClone();

            if (m_aComplex != null)
                tag.m_aComplex = ArrayCopier.Clone(m_aComplex);

            return tag;
        }

        #endregion
    }

    #region Fields

    private List<OptionEntry> m_arrProps;

    #endregion

    #region Properties

    /// <summary>
    /// The live list, so changes through it affect what Write emits.
    /// </summary>
    public IList<OptionEntry> Entries
    {
        get { return m_arrProps; }
    }

    /// <summary>
    /// A new array each call, so reordering it leaves the collection unchanged.
    /// </summary>
    public OptionEntry[] EntryArray
    {
        get { return (m_arrProps.ToArray()); }
    }

    #endregion

    #region Indexers

    public OptionEntry this[int iIndex]
    {
        get
        {
            if (iIndex < 0 || iIndex >= m_arrProps.Count)
                throw new ArgumentOutOfRangeException("id", "id is out of range");

            return m_arrProps[iIndex];
        }
    }

    #endregion

    #region Constructors

    public MsoOptionCollection(BiffRecord parent)
        : base(parent)
    {
        m_arrProps = new List<OptionEntry>();
    }

    public MsoOptionCollection(BiffRecord parent, byte[] data, int iPos)
        : base(parent, data, iPos)
    {
        m_arrProps = new List<OptionEntry>();
    }

    #endregion

    #region Methods

    /// <summary>
    /// m_iLength covers headers plus complex data. Each complex header lowers iEndProps by its data
    /// size, so the loop stops where the headers end. With length 20 and a first complex header
    /// whose value is 8, iEndProps drops to 12, so exactly two headers are read.
    /// </summary>
    public override void Parse(Stream stream)
    {
        int iPos = 0;
        int iEndProps = m_iLength;

        while (iPos < iEndProps)
        {
            OptionEntry tag = new OptionEntry(stream);
            AddEntry(tag);

            if (tag.IsComplex)
            {
                // Bytes still unclaimed after this header; a complex length larger than that
                // throws instead of driving iEndProps past iPos.
                int iRemaining = iEndProps - iPos - OptionEntry.HeaderSize;
                if (iRemaining < 0 || tag.Value > (uint)iRemaining)
                    throw new ArgumentOutOfRangeException("stream", "Complex data length is out of range");

                iEndProps -= (int)tag.Value;
            }

            iPos += OptionEntry.HeaderSize;
        }

        // Complex blocks follow all headers in header order, so they are read in a second pass.
        int iCount = m_arrProps.Count;
        for (int i = 0; i < iCount; i++)
        {
            OptionEntry tag = m_arrProps[i];
            tag.ReadFromStream(stream);
        }
    }

    /// <summary>
    /// The instance becomes the number of entries whose id exceeds the running maximum, counting
    /// the first only if its id is above 0. For ids 4, 10, 5, the count is 2.
    /// </summary>
    public override void Write(Stream stream, int iOffset, List<int> arrBreaks, List<List<BiffRecordRaw>> arrRecords)
    {
        if (GetVersion() == 0)
            m_iVersion = 51;

        int iCount = m_arrProps.Count;

        if (iCount > 0)
        {
            int iLastId = (int)m_arrProps[0].OptionId;
            int iInstance = iLastId > 0 ? 1 : 0;
            int iFirstId = iLastId;

            for (int i = 1; i < iCount; i++)
            {
                OptionEntry tag = m_arrProps[i];
                if ((int)tag.OptionId > iLastId)
                {
                    iLastId = (int)tag.OptionId;
                    iInstance++;
                }
            }

            // With a first id of at most 4, more than 10 rising ids, and a last id above 100, the
            // count drops by one when the last id exceeds 1000 or the ids were not strictly
            // increasing.
            if (iFirstId <= 4)
            {
                int iEndId = (int)m_arrProps[iCount - 1].OptionId;
                if ((iEndId > 1000 || iInstance != iCount) && iInstance > 10 && iEndId > 100)
                    iInstance--;
            }

            SetInstance(iInstance);
        }

        // The length is rebuilt from what is actually written: all headers, then complex blocks.
        m_iLength = 0;
        foreach (OptionEntry tag in m_arrProps)
        {
            byte[] arrData = tag.Serialize;
            int iLen = arrData.Length;
            stream.Write(arrData, 0, iLen);
            m_iLength += iLen;
        }

        foreach (OptionEntry tag in m_arrProps)
        {
            // Any entry with ComplexData is written here, whatever its IsComplex flag says, and in
            // the same order as its header.
            if (tag.ComplexData != null)
            {
                byte[] arrData = tag.ComplexData;
                int iLen = arrData.Length;
                stream.Write(arrData, 0, iLen);
                m_iLength += iLen;
            }
        }
    }

    public void AddEntry(OptionEntry tag)
    {
        m_arrProps.Add(tag);
    }

    /// <summary>
    /// Each item is cast to OptionEntry, so any other item type throws.
    /// </summary>
    public void Append(ICollection collection)
    {
        foreach (OptionEntry tag in collection)
            AddEntry(tag);
    }

    /// <summary>
    /// Appends and overwrites if the property already exists.
    /// </summary>
    public void SetOrAdd(OptionEntry tag)
    {
        // GetIndexOfEntry returns Count when the id is missing, which selects the append branch.
        int iIndex = GetIndexOfEntry(tag);
        if (iIndex == m_arrProps.Count)
            m_arrProps.Add(tag);
        else
            m_arrProps[iIndex] = tag;
    }

    /// <summary>
    /// Inserts the property in order of its identifier, replacing an existing one.
    /// </summary>
    public void InsertSorted(OptionEntry tag)
    {
        // The linear scan assumes the list is already sorted by id. It stops at the first id that
        // is not smaller, replacing an equal id or inserting before a larger one.
        int iCount = m_arrProps.Count;
        MsoOptions optType = tag.OptionId;
        int iIndex = 0;

        while (iIndex < iCount && (int)m_arrProps[iIndex].OptionId < (int)optType)
            iIndex++;

        if (iIndex >= iCount)
            m_arrProps.Add(tag);
        else if (m_arrProps[iIndex].OptionId != optType)
            m_arrProps.Insert(iIndex, tag);
        else
            m_arrProps[iIndex] = tag;
    }

    private int GetIndexOfEntry(OptionEntry tag)
    {
        return GetIndexOfPropertyType(tag.OptionId);
    }

    /// <summary>
    /// Removes only the first entry with that id; a missing id leaves the list unchanged.
    /// </summary>
    public void DeleteProperty(int optionId)
    {
        int iCount = m_arrProps.Count;
        for (int i = 0; i < iCount; i++)
        {
            OptionEntry tag = m_arrProps[i];

            if ((int)tag.OptionId == optionId)
            {
                m_arrProps.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Returns Count rather than -1 when nothing matches, so callers compare against Count.
    /// </summary>
    public int GetIndexOfPropertyType(MsoOptions optType)
    {
        int iCount = m_arrProps.Count;
        for (int i = 0; i < iCount; i++)
        {
            if (m_arrProps[i].OptionId == optType)
                return i;
        }

        return iCount;
    }
    #endregion


    #region ICloneable Members

    public override object Clone2()
    {
        return InternalClone();
    }

    protected override object InternalClone()
    {
        // The base clone is cast back, and its entry list is then replaced through
        // ArrayCopier.Clone.
        MsoOptionCollection rec = (MsoOptionCollection)base.InternalClone();

        rec.m_arrProps = ArrayCopier.Clone<OptionEntry>(m_arrProps);

        return rec;
    }

    #endregion
}
