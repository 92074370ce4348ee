/*
 * Reads and writes a drawing property table laid out as a run of 6-byte entry headers followed by
 * the variable-length data of complex entries, in header order. ParseStructure reads every header
 * first, shrinking the header region by each complex size, then reads the complex data in a second
 * pass. InfillInternalData derives the instance value from the option numbers, writes all headers
 * and then all complex data, and recomputes m_iLength from what it wrote. Entries stay in
 * insertion order unless callers use InsertSorted, and every lookup is a linear search by option
 * number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Holds the property table of a drawing object.
/// </summary>
[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtOPT)]
internal class OptionTable : BiffRecordBase, ICloneable, IBiffSerializable
{
    private List<OptionEntry> m_entries;

    public OptionTable(BiffRecordBase parent) : base(parent)
    {
        m_entries = new List<OptionEntry>();
    }

    public OptionTable(BiffRecordBase parent, byte[] data, int offset) : base(parent, data, offset)
    {
        m_entries = new List<OptionEntry>();
    }

    public override void ParseStructure(Stream stream)
    {
        int position = 0;
        int length = m_iLength;
        // Complex data sits after all headers, so each complex entry lowers the end of the header
        // region by its data size; for example, length 30 whose first entry is complex with size
        // 12 leaves 18 bytes, so exactly three headers are read.
        while (position < length)
        {
            OptionEntry entry = new OptionEntry(stream);
            AddEntry(entry);
            if (entry.HasComplexFlag())
            {
                // The declared size must fit in the bytes left after the headers counted so far,
                // this one included, or length could drop below position and the header count
                // would be wrong.
                long available = (long)length - position - OptionEntry.GetHeaderSize();
                if (entry.GetDataValue() > available)
                {
                    throw new InvalidDataException("Property data size exceeds the record length.");
                }
                length -= (int)entry.GetDataValue();
            }
            position += OptionEntry.GetHeaderSize();
        }

        // Only now is every header known, so the data blocks can be read in the same order as
        // their headers.
        int count = m_entries.Count;
        for (int i = 0; i < count; i++)
        {
            OptionEntry entry = m_entries[i];
            entry.ReadFrom(stream);
        }
    }

    public override void InfillInternalData(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // A zero options value is replaced by 51 before the table is written.
        if (GetOptions() == 0)
        {
            m_options = 51;
        }

        int count = m_entries.Count;
        if (count > 0)
        {
            // instance counts each time the option number rises to a new maximum, plus one for the
            // first entry unless its option is zero; options 4, 7, 7, 9 give 3.
            int maxOption = (int)m_entries[0].GetOption();
            int instance = maxOption > 0 ? 1 : 0;
            int firstOption = maxOption;
            for (int i = 1; i < count; i++)
            {
                OptionEntry entry = m_entries[i];
                if ((int)entry.GetOption() > maxOption)
                {
                    maxOption = (int)entry.GetOption();
                    instance++;
                }
            }

            int total = m_entries.Count;
            // With the first option at most 4, a count above 10 is reduced by one when the last
            // option exceeds 100 and either it exceeds 1000 or some entry did not raise the
            // maximum; twelve rising options from 4 to 1200 give 11 instead of 12.
            if (firstOption <= 4)
            {
                int lastOption = (int)m_entries[total - 1].GetOption();
                if (lastOption > 1000 || instance != m_entries.Count)
                {
                    if (instance > 10 && lastOption > 100)
                    {
                        instance--;
                    }
                }
            }
            SetInstance(instance);
        }

        // The length is rebuilt from the bytes actually written, so it follows entries added or
        // removed since parsing.
        m_iLength = 0;
        for (int i = 0; i < count; i++)
        {
            OptionEntry entry = m_entries[i];
            byte[] header = entry.ToBytes();
            int size = header.Length;
            stream.Write(header, 0, size);
            m_iLength += size;
        }

        // Complex data goes after every header, in the same entry order, which is the layout
        // ParseStructure expects; entries with no data array write nothing in this pass.
        for (int i = 0; i < count; i++)
        {
            OptionEntry entry = m_entries[i];
            if (entry.GetComplexData() != null)
            {
                byte[] data = entry.GetComplexData();
                int size = data.Length;
                stream.Write(data, 0, size);
                m_iLength += size;
            }
        }
    }

    public override object Clone2()
    {
        return InternalClone();
    }

    protected override object InternalClone()
    {
        OptionTable table = (OptionTable)base.InternalClone();
        table.m_entries = ArrayCopyHelper.CloneData<OptionEntry>(m_entries);
        return table;
    }

    /// <summary>
    /// Returns a new array, so changing it does not add or remove entries in the table.
    /// </summary>
    public OptionEntry[] EntriesArray
    {
        get
        {
            return m_entries.ToArray();
        }
    }

    public OptionEntry this[int index]
    {
        get
        {
            if (index >= 0 && index < m_entries.Count)
            {
                return m_entries[index];
            }
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Hands out the live list, so changes made through it change the table directly.
    /// </summary>
    public IList<OptionEntry> Entries
    {
        get
        {
            return m_entries;
        }
    }

    /// <summary>
    /// Appends without checking for a duplicate option or keeping any order.
    /// </summary>
    public void AddEntry(OptionEntry entry)
    {
        m_entries.Add(entry);
    }

    public void AddEntries(ICollection entries)
    {
        foreach (OptionEntry entry in entries)
        {
            AddEntry(entry);
        }
    }

    public void SetEntry(OptionEntry entry)
    {
        // IndexOf returns Count when the option is absent, so a new option is appended and an
        // existing one is replaced in place.
        int index = IndexOf(entry);
        if (index == m_entries.Count)
        {
            m_entries.Add(entry);
            return;
        }
        m_entries[index] = entry;
    }

    public void InsertSorted(OptionEntry entry)
    {
        // Scans for the first entry whose option number is at least the new one, then appends,
        // inserts before it, or replaces it when the numbers are equal; the result is ascending
        // only if the list already was.
        int index = 0;
        int count = m_entries.Count;
        MsoOptions option = entry.GetOption();
        for (; index < count; index++)
        {
            if ((int)m_entries[index].GetOption() >= (int)option)
            {
                break;
            }
        }

        if (index >= count)
        {
            m_entries.Add(entry);
            return;
        }

        OptionEntry current = m_entries[index];
        if (current.GetOption() != option)
        {
            m_entries.Insert(index, entry);
            return;
        }
        m_entries[index] = entry;
    }

    private int IndexOf(OptionEntry entry)
    {
        return IndexOf(entry.GetOption());
    }

    /// <summary>
    /// Removes only the first entry with that option number and does nothing when none matches.
    /// </summary>
    public void RemoveEntry(int option)
    {
        int count = m_entries.Count;
        for (int i = 0; i < count; i++)
        {
            OptionEntry entry = m_entries[i];
            if ((int)entry.GetOption() == option)
            {
                m_entries.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Returns Count rather than -1 when the option is missing, so callers must compare with Count
    /// before indexing.
    /// </summary>
    public int IndexOf(MsoOptions option)
    {
        int index = 0;
        int count = m_entries.Count;
        for (; index < count; index++)
        {
            if (m_entries[index].GetOption() == option)
            {
                return index;
            }
        }
        return index;
    }

    /// <summary>
    /// A single property of the table.
    /// </summary>
    internal class OptionEntry : ICloneable
    {
        /// <summary>
        /// Stored as the low 14 bits of the entry header; bit 14 holds the blip flag and bit 15 the
        /// complex flag.
        /// </summary>
        private ushort m_option;
        private bool m_isBlip;
        private bool m_isComplex;
        /// <summary>
        /// For a complex entry this is the size in bytes of its data, which ParseStructure and
        /// ReadFrom use.
        /// </summary>
        private uint m_value;
        private byte[] m_complexData;

        public MsoOptions GetOption()
        {
            return (MsoOptions)m_option;
        }

        public void SetOption(MsoOptions option)
        {
            m_option = (ushort)(int)option;
        }

        public bool HasBlipFlag()
        {
            return m_isBlip;
        }

        public void SetBlipFlag(bool value)
        {
            m_isBlip = value;
        }

        public bool HasComplexFlag()
        {
            return m_isComplex;
        }

        public void SetComplexFlag(bool value)
        {
            m_isComplex = value;
        }

        public uint GetDataValue()
        {
            return m_value;
        }

        public void SetDataValue(uint value)
        {
            m_value = value;
        }

        public int GetDataInt()
        {
            return (int)m_value;
        }

        public void SetDataInt(int value)
        {
            m_value = (uint)value;
        }

        public byte[] GetComplexData()
        {
            return m_complexData;
        }

        public void SetComplexData(byte[] data)
        {
            m_complexData = data;
        }

        public byte[] ToBytes()
        {
            byte[] result = new byte[GetHeaderSize()];
            // Masking to 14 bits keeps a large option number out of the flag bits; the result is
            // the 16-bit header followed by the 32-bit value in BitConverter's host byte order.
            ushort header = (ushort)(m_option & 16383);
            if (m_isBlip)
            {
                header += 16384;
            }
            if (m_isComplex)
            {
                header += 32768;
            }
            BitConverter.GetBytes(header).CopyTo(result, 0);
            BitConverter.GetBytes(m_value).CopyTo(result, 2);
            return result;
        }

        public static int GetHeaderSize()
        {
            return 6;
        }

        public OptionEntry()
        {
        }

        /// <summary>
        /// Reads only the 6 header bytes and advances offset past them; complex data needs a later
        /// ReadFrom call.
        /// </summary>
        public OptionEntry(byte[] data, ref int offset)
        {
            ushort header = BitConverter.ToUInt16(data, offset);
            m_option = (ushort)(header & 16383);
            m_isBlip = (header & 16384) != 0;
            m_isComplex = (header & 32768) != 0;
            offset += 2;
            m_value = BitConverter.ToUInt32(data, offset);
            offset += 4;
        }

        public OptionEntry(Stream stream)
        {
            ushort header = BiffRecordBase.ReadUInt16(stream);
            m_option = (ushort)(header & 16383);
            m_isBlip = (header & 16384) != 0;
            m_isComplex = (header & 32768) != 0;
            m_value = BiffRecordBase.ReadUInt32(stream);
        }

        public void ReadFrom(byte[] data, ref int offset)
        {
            if (HasComplexFlag())
            {
                // The comparison is done in long arithmetic so a large unsigned size or a negative
                // offset cannot slip past the remaining-bytes check.
                if (offset < 0 || GetDataValue() > (long)data.Length - offset)
                {
                    throw new InvalidDataException("Property data size exceeds the available data.");
                }
                m_complexData = new byte[(long)GetDataValue()];
                Array.Copy(data, offset, m_complexData, 0, (int)GetDataValue());
                offset += (int)GetDataValue();
            }
        }

        public void ReadFrom(Stream stream)
        {
            if (HasComplexFlag())
            {
                uint value = GetDataValue();
                // Sizes above int.MaxValue are rejected, but the remaining-length check applies
                // only when the stream can seek.
                if (value > int.MaxValue || (stream.CanSeek && value > stream.Length - stream.Position))
                {
                    throw new InvalidDataException("Property data size exceeds the available data.");
                }
                int size = (int)value;
                m_complexData = new byte[size];
                stream.Read(m_complexData, 0, size);
            }
        }

        public object Clone()
        {
            // MemberwiseClone copies the option, flags and value; the data array is then replaced
            // with the result of ArrayCopyHelper.CloneData when present.
            OptionEntry entry = (OptionEntry)MemberwiseClone();
            if (m_complexData != null)
            {
                entry.m_complexData = ArrayCopyHelper.CloneData(m_complexData);
            }
            return entry;
        }
    }
}
