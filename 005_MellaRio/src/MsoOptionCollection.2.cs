/*
 * Holds a drawing property table as an ordered list of six-byte entries, each with a 14-bit id, a
 * blip flag, a complex flag and a 32-bit value. Parsing reads all fixed entries first and then, in
 * the same order, the extra bytes of each complex entry, whose value gives their count. Writing
 * mirrors that layout: InfillInternalData emits every fixed entry, then every complex payload, and
 * recomputes m_iLength and the instance from the ids. Lookup and edit methods match entries by id,
 * and InsertSorted keeps ascending id order only if the list already has it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtOPT)]
internal partial class MsoOptionCollection : BiffRecord, ICloneable, IOptionCollection
{
    #region MsoOption

    /// <summary>
    /// Represents a single property entry of the property table.
    /// </summary>
    internal class MsoOption : ICloneable
    {
        /// <summary>
        /// Low 14 bits of the entry header; the top two header bits are kept separately in m_isBlip
        /// and m_isComplex.
        /// </summary>
        private ushort m_id;
        private bool m_isBlip;
        private bool m_isComplex;
        /// <summary>
        /// For a complex entry this is the byte length of m_complexData, which follows all fixed
        /// entries in the record.
        /// </summary>
        private uint m_value;
        private byte[] m_complexData;

        internal MsoOptions GetOptionId()
        {
            return (MsoOptions)m_id;
        }

        internal void SetOptionId(MsoOptions value)
        {
            m_id = (ushort)value;
        }

        internal bool GetIsBlip()
        {
            return m_isBlip;
        }

        internal void SetIsBlip(bool value)
        {
            m_isBlip = value;
        }

        internal bool GetIsComplex()
        {
            return m_isComplex;
        }

        internal void SetIsComplex(bool value)
        {
            m_isComplex = value;
        }

        internal uint GetValue()
        {
            return m_value;
        }

        internal void SetValue(uint value)
        {
            m_value = value;
        }

        internal int GetValueInt()
        {
            return (int)m_value;
        }

        internal void SetValueInt(int value)
        {
            m_value = (uint)value;
        }

        /// <summary>
        /// Element content.
        /// </summary>
        internal byte[] GetComplexData()
        {
            return m_complexData;
        }

        /// <summary>
        /// Element content.
        /// </summary>
        internal void SetComplexData(byte[] value)
        {
            m_complexData = value;
        }

        /// <summary>
        /// Used to return current record data.
        /// </summary>
        /// <returns>Return encoded byte array.</returns>
        internal byte[] ToBytes()
        {
            // Example: id 0x0104 with the blip flag set and value 5 gives header 0x4104 in bytes
            // 0-1 and the value in bytes 2-5; complex data is never part of this result.
            byte[] result = new byte[GetRecordSize()];
            ushort header = (ushort)(m_id & 0x3FFF);
            if (m_isBlip)
                header |= 0x4000;
            if (m_isComplex)
                header |= 0x8000;

            BitConverter.GetBytes(header).CopyTo(result, 0);
            BitConverter.GetBytes(m_value).CopyTo(result, 2);

            return result;
        }

        /// <summary>
        /// Returns the byte length of one property entry.
        /// </summary>
        internal static int GetRecordSize()
        {
            return 6;
        }

        #region Constructor

        public MsoOption()
        {

        }

        /// <summary>
        /// Consumes exactly GetRecordSize bytes and advances offset past them, so entries can be
        /// read back to back.
        /// </summary>
        public MsoOption(byte[] data, ref int offset)
        {
            ushort header = BitConverter.ToUInt16(data, offset);
            m_id = (ushort)(header & 0x3FFF);
            m_isBlip = ((header & 0x4000) == 0 ? false : true);
            m_isComplex = ((header & 0x8000) == 0 ? false : true);
            offset += 2;
            m_value = BitConverter.ToUInt32(data, offset);
            offset += 4;
        }

        public MsoOption(Stream stream)
        {
            ushort header = BiffRecord.ReadUInt16(stream);
            m_id = (ushort)(header & 0x3FFF);
            m_isBlip = ((header & 0x4000) == 0 ? false : true);
            m_isComplex = ((header & 0x8000) == 0 ? false : true);
            m_value = BiffRecord.ReadUInt32(stream);
        }

        #endregion

        /// <summary>
        /// Must run only after every fixed entry has been read, because complex payloads follow the
        /// whole fixed part; non-complex entries leave offset unchanged.
        /// </summary>
        public void ReadFromBuffer(byte[] data, ref int offset)
        {
            if (GetIsComplex())
            {
                // Value and length are compared as unsigned, so a huge value cannot wrap into a
                // passing negative count.
                if (offset < 0 || offset > data.Length || GetValue() > (uint)(data.Length - offset))
                    throw new InvalidDataException("Complex property data exceeds the record bounds.");
                m_complexData = new byte[GetValue()];
                Array.Copy(data, offset, m_complexData, 0, (int)GetValue());
                offset += (int)GetValue();
            }
        }

        public void ReadFromStream(Stream stream)
        {
            if (GetIsComplex())
            {
                // The int.MaxValue test comes before the cast below, and the remaining-bytes test
                // applies only to seekable streams.
                if (GetValue() > int.MaxValue ||
                    (stream.CanSeek && GetValue() > stream.Length - stream.Position))
                    throw new InvalidDataException("Complex property data exceeds the record bounds.");
                int length = (int)GetValue();
                m_complexData = new byte[length];
                stream.Read(m_complexData, 0, length);
            }
        }

        /// <summary>
        /// Create a deep copy of this instance.
        /// </summary>
        /// <returns>A new deep copied instance.</returns>
        public object Clone()
        {
            MsoOption result = (MsoOption)MemberwiseClone();
            if (m_complexData != null)
                result.m_complexData = ArrayCloner.DeepClone(m_complexData);
            return result;
        }
    }

    #endregion

    /// <summary>
    /// Entry order is file order; it decides both write order and how the instance is computed.
    /// </summary>
    private List<MsoOption> m_options;

    #region Constructor

    public MsoOptionCollection(BiffRecord parent)
        : base(parent)
    {
        m_options = new List<MsoOption>();
    }

    public MsoOptionCollection(BiffRecord parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
        m_options = new List<MsoOption>();
    }

    #endregion

    /// <summary>
    /// Example: m_iLength 20, a plain entry (offset 6), then a complex entry with value 8 (offset
    /// 12, length 12) ends the loop, and the second loop reads those 8 bytes.
    /// </summary>
    public override void ParseStructure(Stream stream)
    {
        int offset = 0, length = m_iLength;

        // offset counts only fixed entries while length shrinks by each complex size, so the loop
        // stops where the complex payload area starts.
        while (offset < length)
        {
            MsoOption option = new MsoOption(stream);
            AddOption(option);
            offset += MsoOption.GetRecordSize();
            if (option.GetIsComplex())
            {
                // Math.Max keeps the bound at zero rather than negative before the unsigned
                // comparison.
                if (option.GetValue() > (uint)Math.Max(0, length - offset))
                    throw new InvalidDataException("Complex property data exceeds the record bounds.");
                length -= (int)option.GetValue();
            }
        }

        // Payloads are stored in the same order as their entries, so reading them in list order
        // matches each with its owner.
        for (int i = 0, count = m_options.Count; i < count; i++)
        {
            MsoOption option = m_options[i];
            option.ReadFromStream(stream);
        }
    }

    public override void InfillInternalData(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // A zero header option value is replaced with 51 before writing.
        if (GetHeaderOptions() == 0)
            m_headerOptions = 51;

        int count = m_options.Count;
        if (count > 0)
        {
            // instance counts how many times the id rises above its running maximum, starting at 1
            // if the first id is above zero. Example: ids 4, 5, 3, 7 give 1, 2, 2, 3.
            int maxId = (int)m_options[0].GetOptionId();
            int instance = maxId > 0 ? 1 : 0;
            int firstId = maxId;

            for (int i = 1; i < count; i++)
            {
                MsoOption option = m_options[i];
                if ((int)option.GetOptionId() > maxId)
                {
                    maxId = (int)option.GetOptionId();
                    instance++;
                }
            }

            // The count is lowered by one only when the first id is at most 4, the last id is
            // above 100, instance is above 10, and either the last id exceeds 1000 or some id
            // failed to raise the maximum.
            if (firstId <= 4)
            {
                int lastId = (int)m_options[m_options.Count - 1].GetOptionId();
                if (lastId > 1000 || instance != m_options.Count)
                {
                    if (instance > 10 && lastId > 100)
                        instance--;
                }
            }

            SetInstance(instance);
        }

        // Length is rebuilt from what is written: six bytes per entry plus every non-null payload.
        m_iLength = 0;
        for (int i = 0; i < count; i++)
        {
            byte[] data = m_options[i].ToBytes();
            stream.Write(data, 0, data.Length);
            m_iLength += data.Length;
        }

        for (int i = 0; i < count; i++)
        {
            byte[] complexData = m_options[i].GetComplexData();
            if (complexData != null)
            {
                stream.Write(complexData, 0, complexData.Length);
                m_iLength += complexData.Length;
            }
        }
    }

    public override object Clone2()
    {
        return CloneInternal();
    }

    protected override object CloneInternal()
    {
        MsoOptionCollection result = (MsoOptionCollection)base.CloneInternal();
        // The option list is copied entry by entry so the clone's entries and payloads are not
        // shared with this record.
        result.m_options = ArrayCloner.DeepClone<MsoOption>(m_options);
        return result;
    }

    /// <summary>
    /// Returns a new array, so changing it does not change the collection; Options below returns
    /// the live list instead.
    /// </summary>
    public MsoOption[] OptionsArray
    {
        get
        {
            return m_options.ToArray();
        }
    }

    public MsoOption this[int index]
    {
        get
        {
            if (index < 0 || index >= m_options.Count)
                throw new ArgumentOutOfRangeException("index", "Specified argument was out of the range of valid values.");
            return m_options[index];
        }
    }

    public IList<MsoOption> Options
    {
        get
        {
            return m_options;
        }
    }

    public void AddOption(MsoOption option)
    {
        m_options.Add(option);
    }

    public void AddOptions(ICollection collection)
    {
        foreach (MsoOption option in collection)
            AddOption(option);
    }

    /// <summary>
    /// Replaces the first entry with the same id, or appends when none exists, since IndexOf
    /// returns Count on a miss.
    /// </summary>
    public void SetOption(MsoOption option)
    {
        int index = IndexOf(option);
        if (index == m_options.Count)
            m_options.Add(option);
        else
            m_options[index] = option;
    }

    /// <summary>
    /// Finds the first entry whose id is not below the new id, then replaces it if the ids match or
    /// inserts before it otherwise. Example: ids 2, 5, 9 with a new 5 replace the middle entry, and
    /// a new 6 goes before 9.
    /// </summary>
    public void InsertSorted(MsoOption option)
    {
        int index = 0, count = m_options.Count;
        MsoOptions id = option.GetOptionId();

        while (index < count && (int)m_options[index].GetOptionId() < (int)id)
            index++;

        if (index >= count)
            m_options.Add(option);
        else if (m_options[index].GetOptionId() != id)
            m_options.Insert(index, option);
        else
            m_options[index] = option;
    }

    private int IndexOf(MsoOption option)
    {
        return IndexOf(option.GetOptionId());
    }

    /// <summary>
    /// Removes only the first entry with this id and does nothing when there is no match.
    /// </summary>
    public void RemoveOption(int id)
    {
        for (int i = 0, count = m_options.Count; i < count; i++)
        {
            MsoOption option = m_options[i];
            if ((int)option.GetOptionId() == id)
            {
                m_options.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Returns the index of the first matching entry, or Count rather than -1 when no entry has
    /// this id.
    /// </summary>
    public int IndexOf(MsoOptions id)
    {
        int index = 0, count = m_options.Count;
        while (index < count)
        {
            if (m_options[index].GetOptionId() == id)
                break;
            index++;
        }
        return index;
    }
}
