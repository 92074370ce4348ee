/*
 * Holds one drawing option record as an ordered list of entries, and declares a drawing group
 * container record. Each entry has a six-byte header: a 14-bit option id, two flag bits, and a
 * 32-bit value. When the complex flag is set, the value is also the length of a data block that
 * follows all the headers. Reading parses every header first and then fills each complex entry's
 * data in the same order. Writing emits all headers and then all data blocks, and rebuilds
 * m_iLength as it goes.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
[MsoUnknown(MsoRecords.msofbtOPT)]
internal class OptionRecord : RawRecordBase, ICloneable, IOptionList
{
    /// <summary>
    /// One option entry. Data stays null until ReadFromBuffer or ReadFromStream runs on a complex
    /// entry, or a caller sets it.
    /// </summary>
    internal class OptionEntry : ICloneable
    {
        /// <summary>
        /// Holds only the low 14 bits of the header word. The flag bits are kept separately in
        /// bidFlag and complexFlag.
        /// </summary>
        private ushort options;
        private bool bidFlag;
        private bool complexFlag;
        /// <summary>
        /// Holds the plain value, or the byte length of Data when the entry is complex.
        /// </summary>
        private uint dataValue;
        private byte[] data;

        public MsoOptions Option
        {
            get { return (MsoOptions)options; }
            set { options = (ushort)(int)value; }
        }

        public bool IsBid
        {
            get { return bidFlag; }
            set { bidFlag = value; }
        }

        public bool IsComplex
        {
            get { return complexFlag; }
            set { complexFlag = value; }
        }

        public uint Value
        {
            get { return dataValue; }
            set { dataValue = value; }
        }

        public int SignedValue
        {
            get { return (int)dataValue; }
            set { dataValue = (uint)value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Packs the header word as the option plus 0x4000 for the bid flag and 0x8000 for the
        /// complex flag, then appends the value. For example, option 0x0181 with only the complex
        /// flag set gives 0x8181. BitConverter writes both numbers in the machine's byte order.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] array = new byte[GetHeaderSize()];
            ushort value = (ushort)(options & 0x3FFF);
            if (bidFlag)
            {
                value = (ushort)(value + 0x4000);
            }
            if (complexFlag)
            {
                value = (ushort)(value + 0x8000);
            }
            BitConverter.GetBytes(value).CopyTo(array, 0);
            BitConverter.GetBytes(dataValue).CopyTo(array, 2);
            return array;
        }

        public static int GetHeaderSize()
        {
            return 6;
        }

        public OptionEntry()
        {
        }

        /// <summary>
        /// Reads only the six header bytes and moves offset past them. Complex data is read later
        /// by ReadFromBuffer.
        /// </summary>
        public OptionEntry(byte[] buffer, ref int offset)
        {
            ushort num = BitConverter.ToUInt16(buffer, offset);
            options = (ushort)(num & 0x3FFF);
            bidFlag = ((num & 0x4000) != 0);
            complexFlag = ((num & 0x8000) != 0);
            offset += 2;
            dataValue = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
        }

        public OptionEntry(Stream stream)
        {
            ushort num = RawRecordBase.__n6b86b273ff34fce19d6b804e(stream);
            options = (ushort)(num & 0x3FFF);
            bidFlag = ((num & 0x4000) != 0);
            complexFlag = ((num & 0x8000) != 0);
            dataValue = RawRecordBase.fdd(stream);
        }

        /// <summary>
        /// Does nothing for non-complex entries. The check rejects a negative or past-end offset,
        /// or a length larger than what remains after offset, before the copy. On success, offset
        /// is advanced by Value.
        /// </summary>
        public void ReadFromBuffer(byte[] buffer, ref int offset)
        {
            if (!IsComplex)
            {
                return;
            }
            if (offset < 0 || offset > buffer.Length || Value > (uint)(buffer.Length - offset))
            {
                throw new InvalidDataException();
            }
            data = new byte[(long)Value];
            Array.Copy(buffer, offset, data, 0, (int)Value);
            offset += (int)Value;
        }

        public void ReadFromStream(Stream stream)
        {
            if (!IsComplex)
            {
                return;
            }
            // Lengths above int.MaxValue cannot size an array. The remaining-bytes check can only
            // run on seekable streams.
            if (Value > int.MaxValue || (stream.CanSeek && (long)Value > stream.Length - stream.Position))
            {
                throw new InvalidDataException();
            }
            int num = (int)Value;
            data = new byte[num];
            stream.Read(data, 0, num);
        }

        /// <summary>
        /// The memberwise copy shares the data array, so data is replaced with the result of
        /// CloneHelper.skx when present.
        /// </summary>
        public object Clone()
        {
            OptionEntry obj = (OptionEntry)MemberwiseClone();
            if (data != null)
            {
                obj.data = CloneHelper.skx(data);
            }
            return obj;
        }
    }

    private List<OptionEntry> entries;

    public OptionRecord(RawRecordBase parent)
        : base(parent)
    {
        entries = new List<OptionEntry>();
    }

    public OptionRecord(RawRecordBase parent, byte[] buffer, int offset)
        : base(parent, buffer, offset)
    {
        entries = new List<OptionEntry>();
    }

    /// <summary>
    /// Reads headers until the consumed header bytes reach the record length, with each complex
    /// entry's value taken out of that length. With m_iLength 18, a complex entry of value 6 leaves
    /// 12 as the limit and moves position to 6. A second plain entry moves position to 12, so the
    /// loop stops. After that, 6 data bytes are read for the first entry.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stream stream)
    {
        int position = 0;
        int length = m_iLength;
        while (position < length)
        {
            OptionEntry item = new OptionEntry(stream);
            AddEntry(item);
            if (item.IsComplex)
            {
                length -= (int)item.Value;
            }
            position += OptionEntry.GetHeaderSize();
        }
        int count = entries.Count;
        for (int i = 0; i < count; i++)
        {
            entries[i].ReadFromStream(stream);
        }
    }

    /// <summary>
    /// Before writing, counts how many times the option id rises above the largest id seen so far,
    /// and passes that count to fcx. Options 4, 10, 7, 12 give 1, then 2, then 3. First option 4 is
    /// at most 4, tail 12 is not above 1000, but 3 differs from 4. The count is not above 10, so it
    /// stays 3.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        if (fcw() == 0)
        {
            fcp = 51;
        }
        int count = entries.Count;
        if (count > 0)
        {
            int lastOption = (int)entries[0].Option;
            int instance = lastOption > 0 ? 1 : 0;
            int firstOption = lastOption;
            for (int i = 1; i < count; i++)
            {
                OptionEntry item = entries[i];
                if ((int)item.Option > lastOption)
                {
                    lastOption = (int)item.Option;
                    instance++;
                }
            }
            int total = entries.Count;
            if (firstOption <= 4)
            {
                int tailOption = (int)entries[total - 1].Option;
                if (tailOption > 1000 || instance != entries.Count)
                {
                    if (instance > 10 && tailOption > 100)
                    {
                        instance--;
                    }
                }
            }
            fcx(instance);
        }
        // m_iLength is rebuilt from scratch: six bytes per header plus the length of every
        // non-null data block.
        m_iLength = 0;
        for (int i = 0; i < count; i++)
        {
            byte[] array = entries[i].GetBytes();
            int length = array.Length;
            stream.Write(array, 0, length);
            m_iLength += length;
        }
        for (int i = 0; i < count; i++)
        {
            OptionEntry item = entries[i];
            if (item.Data == null)
            {
                continue;
            }
            byte[] array = item.Data;
            int length = array.Length;
            stream.Write(array, 0, length);
            m_iLength += length;
        }
    }

    public override object Clone2()
    {
        return __nef2d127de37b942baad06145();
    }

    /// <summary>
    /// Copies the base record, then gives the copy the entry list produced by CloneHelper.skx.
    /// </summary>
    protected override object __nef2d127de37b942baad06145()
    {
        OptionRecord obj = (OptionRecord)base.__nef2d127de37b942baad06145();
        obj.entries = CloneHelper.skx<OptionEntry>(entries);
        return obj;
    }

    /// <summary>
    /// ToArray returns a new array on each call. Entries exposes the live list.
    /// </summary>
    public OptionEntry[] EntriesArray
    {
        get { return entries.ToArray(); }
    }

    public OptionEntry this[int index]
    {
        get
        {
            if (index < 0 || index >= entries.Count)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("徬潢⁥桐灮浲朠捡歲潆䍴异楤呴牡敥牯渀┗牨∠㌴㤭∱┼搠┵", 9), RecordTableEnumerator.b(null, 9));
            }
            return entries[index];
        }
    }

    public IList<OptionEntry> Entries
    {
        get { return entries; }
    }

    public void AddEntry(OptionEntry entry)
    {
        entries.Add(entry);
    }

    public void AddEntries(ICollection collection)
    {
        foreach (OptionEntry item in collection)
        {
            AddEntry(item);
        }
    }

    /// <summary>
    /// Relies on IndexOf returning the count when no match exists. In that case the entry is
    /// appended; otherwise the first entry with the same option is replaced.
    /// </summary>
    public void SetEntry(OptionEntry entry)
    {
        int num = IndexOf(entry);
        if (num == entries.Count)
        {
            entries.Add(entry);
            return;
        }
        entries[num] = entry;
    }

    /// <summary>
    /// Skips entries with smaller option ids, then appends, inserts before a larger id, or replaces
    /// an equal one. This keeps ascending order only if the list was already sorted.
    /// </summary>
    public void InsertSorted(OptionEntry entry)
    {
        int index = 0;
        int count = entries.Count;
        MsoOptions msoOptions = entry.Option;
        while (index < count && (int)entries[index].Option < (int)msoOptions)
        {
            index++;
        }
        if (index >= count)
        {
            entries.Add(entry);
            return;
        }
        if (entries[index].Option != msoOptions)
        {
            entries.Insert(index, entry);
            return;
        }
        entries[index] = entry;
    }

    private int IndexOf(OptionEntry entry)
    {
        return IndexOf(entry.Option);
    }

    /// <summary>
    /// Removes only the first entry with that option id. Nothing happens if none matches.
    /// </summary>
    public void RemoveOption(int option)
    {
        int count = entries.Count;
        for (int i = 0; i < count; i++)
        {
            OptionEntry item = entries[i];
            if ((int)item.Option == option)
            {
                entries.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Linear search. It returns entries.Count, not -1, when the option is absent.
    /// </summary>
    public int IndexOf(MsoOptions option)
    {
        int index = 0;
        int count = entries.Count;
        while (index < count)
        {
            if (entries[index].Option == option)
            {
                return index;
            }
            index++;
        }
        return index;
    }
}

[CLSCompliant(false)]
[MsoUnknown(MsoRecords.msofbtDggContainer)]
internal class DrawingGroupContainer : ContainerRecord
{
    /// <summary>
    /// Only this constructor calls fcv(15). The buffer-based constructors leave that to the base.
    /// </summary>
    public DrawingGroupContainer(RawRecordBase parent)
        : base(parent)
    {
        fcv(15);
    }

    public DrawingGroupContainer(RawRecordBase parent, byte[] buffer, int offset)
        : base(parent, buffer, offset)
    {
    }

    public DrawingGroupContainer(RawRecordBase parent, byte[] buffer, int offset, RecordContext context)
        : base(parent, buffer, offset, context)
    {
    }
}
