/*
 * Reads and writes a drawing option table record, which holds a run of 6-byte option headers
 * followed by the variable-length data of options flagged as blips. ParseStructure reads every
 * header first, then reads each blip's data in header order. Serialize writes all headers and then
 * each non-null ComplexData in list order, and recomputes Instance and m_iLength from the current
 * options. The collection methods share the options list: InsertSorted keeps ID order, while Add
 * and AddOrReplace append at the end. OptionProperty packs a 14-bit ID and two flag bits into its
 * first 16 bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[DrawingRecordType(MsoRecords.msofbtOPT)]
internal class MsoOptionList : BiffRecordBase, ICloneable, IOptionCollection
{
    private List<OptionProperty> options;

    public MsoOptionList(BiffRecordBase parent)
        : base(parent)
    {
        options = new List<OptionProperty>();
    }

    public MsoOptionList(BiffRecordBase parent, byte[] arrData, int iStart)
        : base(parent, arrData, iStart)
    {
        options = new List<OptionProperty>();
    }

    public override void ParseStructure(Stream stream)
    {
        int i = 0;
        // iMaxLen starts at the record length and shrinks by each blip's data length, so the loop
        // stops at the end of the header area. Example: length 30 with one blip of 12 bytes gives
        // iMaxLen 18, so three headers are read at i = 0, 6 and 12.
        int iMaxLen = m_iLength;
        while (i < iMaxLen)
        {
            OptionProperty tuple = new OptionProperty(stream);

            Add(tuple);

            if (tuple.IsBlip)
            {
                // These are the bytes left after this header. Using long arithmetic keeps the
                // subtraction from overflowing, and the check stops a blip length from driving
                // iMaxLen below the headers already read.
                long iRemaining = (long)iMaxLen - i - OptionProperty.HeaderSize;
                if (tuple.Value > iRemaining)
                    throw new InvalidDataException("Option complex data length exceeds the record length.");

                iMaxLen -= (int)tuple.Value;
            }

            i += OptionProperty.HeaderSize;
        }
        // Blip data follows all the headers in the same order as they were read, so this second
        // pass must come after the header loop.
        for (int z = 0; z < options.Count; z++)
        {
            OptionProperty tuple = options[z];
            tuple.ReadFromStream(stream);
        }
    }

    public override void Serialize(Stream stream, int iOffset, List<int> parents, List<List<BiffRecordRaw>> storage)
    {
        if (Instance == 0)
            m_iVersion = 51;

        int iCount = options.Count;
        if (iCount > 0)
        {
            // Instance counts each option whose ID rises above the running maximum, and the first
            // option counts only if its ID is above zero. Example: IDs 4, 127, 127, 260 give 1, 2,
            // (no change), 3, so Instance is 3.
            int iLastId = (int)options[0].Option;
            int iInstance = iLastId > 0 ? 1 : 0;
            int iFirstId = iLastId;

            for (int j = 1; j < iCount; ++j)
            {
                OptionProperty tuple = options[j];
                if ((int)tuple.Option > iLastId)
                {
                    iLastId = (int)tuple.Option;
                    ++iInstance;
                }
            }

            // The count is lowered by one only when all of these hold: the first ID is at most 4,
            // more than 10 were counted, the last ID is above 100, and either the last ID is above
            // 1000 or the IDs were not strictly rising.
            if (iFirstId <= 4)
            {
                int iLastOption = (int)options[options.Count - 1].Option;
                if ((iLastOption > 1000 || iInstance != options.Count) && iInstance > 10 && iLastOption > 100)
                    --iInstance;
            }

            Instance = iInstance;
        }

        // The length is rebuilt from the bytes actually written, headers first and complex data
        // after, matching the layout ParseStructure expects.
        m_iLength = 0;
        for (int k = 0; k < iCount; ++k)
        {
            byte[] arrData = options[k].ToBytes;
            int iLength = arrData.Length;
            stream.Write(arrData, 0, iLength);
            m_iLength += iLength;
        }

        for (int k = 0; k < iCount; ++k)
        {
            OptionProperty tuple = options[k];
            if (tuple.ComplexData != null)
            {
                byte[] arrComplex = tuple.ComplexData;
                int iLength = arrComplex.Length;
                stream.Write(arrComplex, 0, iLength);
                m_iLength += iLength;
            }
        }
    }

    public override object Clone2()
    {
        return InternalClone();
    }

    protected override object InternalClone()
    {
        MsoOptionList clone = (MsoOptionList)base.InternalClone();
        // MemberwiseClone-style copying would leave both objects on one list, so the clone's list
        // is replaced by a copy built from this one.
        clone.options = ArrayCopier.Copy<OptionProperty>(options);
        return clone;
    }

    /// <summary>
    /// This returns a snapshot array. Items, by contrast, exposes the live list, so changes made
    /// through it affect serialization.
    /// </summary>
    public OptionProperty[] OptionsArray
    {
        get
        {
            return options.ToArray();
        }
    }

    /// <summary>
    /// Implement indexer
    /// </summary>
    /// <param name="iIndex">Index</param>
    /// <returns>Returns OptionProperty.</returns>
    public OptionProperty this[int iIndex]
    {
        get
        {
            if (iIndex < 0 || iIndex >= options.Count)
                throw new ArgumentOutOfRangeException(
                "iIndex", "iIndex cannot be less than zero and more than the number of elements");

            return options[iIndex];
        }
    }

    /// <summary>
    /// Gets collection of options
    /// </summary>
    public IList<OptionProperty> Items
    {
        get { return options; }
    }

    /// <summary>
    /// Adds option to the end of the list
    /// </summary>
    public void Add(OptionProperty opt)
    {
        options.Add(opt);
    }

    /// <summary>
    /// Adds range of options
    /// </summary>
    public void AddRange(ICollection tuples)
    {
        foreach (OptionProperty tuple in tuples)
        {
            Add(tuple);
        }
    }

    /// <summary>
    /// IndexOf returns Count when the ID is absent, so a new option is appended without regard to
    /// ID order, and only the first match is replaced.
    /// </summary>
    public void AddOrReplace(OptionProperty opt)
    {
        int iFoundId = IndexOfById(opt);

        if (iFoundId == options.Count)
            options.Add(opt);
        else
            options[iFoundId] = opt;
    }

    /// <summary>
    /// Inserts an OptionProperty into the list ordered by its ID, replacing one with the same ID
    /// </summary>
    public void InsertSorted(OptionProperty opt)
    {
        // This linear scan finds the first option whose ID is at least the new ID, which assumes
        // the list is already sorted. Example: for 4, 127, 260, inserting 200 goes at index 2,
        // while inserting 127 replaces index 1.
        int iPlace = 0;
        int iCount = options.Count;
        MsoOptions id = opt.Option;
        while (iPlace < iCount)
        {
            if (options[iPlace].Option >= id)
                break;

            ++iPlace;
        }

        if (iPlace >= iCount)
            options.Add(opt);
        else if (options[iPlace].Option != id)
            options.Insert(iPlace, opt);
        else
            options[iPlace] = opt;
    }

    private int IndexOfById(OptionProperty tuple)
    {
        return IndexOf(tuple.Option);
    }

    /// <summary>
    /// Only the first option with this ID is removed, and an absent ID leaves the list unchanged.
    /// </summary>
    public void RemoveOptionPosition(int iId)
    {
        OptionProperty tuple;
        int iCount = options.Count;
        int iPlace = 0;
        for (; iPlace < iCount; ++iPlace)
        {
            tuple = options[iPlace];
            if ((int)tuple.Option == iId)
                break;
        }
        if (iPlace < iCount)
            options.RemoveAt(iPlace);
    }

    /// <summary>
    /// This returns options.Count rather than -1 when no option matches, and callers compare
    /// against Count.
    /// </summary>
    public int IndexOf(MsoOptions opId)
    {
        int iId = 0;
        int iCount = options.Count;
        while (iId < iCount)
        {
            if (options[iId].Option == opId)
                break;
            ++iId;
        }

        return iId;
    }

    internal class OptionProperty : ICloneable
    {
        private ushort optionCode;
        private bool isComplex;
        private bool isBlip;
        private uint dataValue;
        private byte[] complexData;

        /// <summary>
        /// The header is a 2-byte attribute followed by a 4-byte value.
        /// </summary>
        public static int HeaderSize
        {
            get { return 6; }
        }

        #region Members public

        public MsoOptions Option
        {
            get { return (MsoOptions)optionCode; }
            set { optionCode = (ushort)value; }
        }

        public bool IsComplex
        {
            get { return isComplex; }
            set { isComplex = value; }
        }

        public bool IsBlip
        {
            get { return isBlip; }
            set { isBlip = value; }
        }

        public uint Value
        {
            get { return dataValue; }
            set { dataValue = value; }
        }

        public int IntValue
        {
            get { return (int)dataValue; }
            set { dataValue = (uint)value; }
        }

        public byte[] ComplexData
        {
            get { return complexData; }
            set { complexData = value; }
        }

        /// <summary>
        /// Bits 0–13 hold the ID, bit 14 the complex flag and bit 15 the blip flag. For example, ID
        /// 0x0104 flagged as a blip gives 0x8104. ComplexData is not included and is written
        /// separately by Serialize.
        /// </summary>
        public byte[] ToBytes
        {
            get
            {
                byte[] retValue = new byte[OptionProperty.HeaderSize];
                ushort attr = (ushort)(optionCode & 0x3FFF);
                if (isComplex)
                {
                    attr |= 0x4000;
                }

                if (isBlip)
                {
                    attr |= 0x8000;
                }

                BitConverter.GetBytes(attr).CopyTo(retValue, 0);
                BitConverter.GetBytes(dataValue).CopyTo(retValue, 2);

                return retValue;
            }
        }

        #endregion

        #region Constructors

        public OptionProperty()
        {
        }

        /// <summary>
        /// This reads the same 6-byte header from a buffer and advances p_iOffset by HeaderSize.
        /// </summary>
        public OptionProperty(byte[] arrAttr, ref int p_iOffset)
        {
            ushort iAttr = BitConverter.ToUInt16(arrAttr, p_iOffset);
            optionCode = (ushort)(iAttr & 0x3FFF);
            isComplex = ((iAttr & 0x4000) != 0);
            isBlip = ((iAttr & 0x8000) != 0);
            p_iOffset += 2;
            dataValue = BitConverter.ToUInt32(arrAttr, p_iOffset);
            p_iOffset += 4;
        }

        public OptionProperty(Stream stream)
        {
            ushort iAttr = BiffRecordBase.ReadUInt16(stream);
            optionCode = (ushort)(iAttr & 0x3FFF);
            isComplex = ((iAttr & 0x4000) != 0);
            isBlip = ((iAttr & 0x8000) != 0);
            dataValue = BiffRecordBase.ReadUInt32(stream);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// For blips, this copies Value bytes starting at iStart and advances iStart past them. The
        /// check rejects a start or length beyond the buffer, and non-blip options consume nothing.
        /// </summary>
        public void ReadFromBuffer(byte[] arrData, ref int iStart)
        {
            if (IsBlip)
            {
                if (iStart < 0 || iStart > arrData.Length || Value > (uint)(arrData.Length - iStart))
                    throw new InvalidDataException("Option complex data length exceeds the available data.");

                complexData = new byte[Value];
                Array.Copy(arrData, iStart, complexData, 0, (int)Value);
                iStart += (int)Value;
            }
        }

        public void ReadFromStream(Stream stream)
        {
            if (IsBlip)
            {
                // The length is cast to int for the array size, so values above int.MaxValue are
                // rejected first.
                if (Value > int.MaxValue)
                    throw new InvalidDataException("Option complex data length is out of range.");

                int iStreamValLength = (int)Value;
                complexData = new byte[iStreamValLength];
                stream.Read(complexData, 0, iStreamValLength);
            }
        }

        /// <summary>
        /// MemberwiseClone would share the complexData array, so the clone receives its own copy of
        /// it.
        /// </summary>
        public object Clone()
        {
            OptionProperty clone = (OptionProperty)MemberwiseClone();
            if (complexData != null)
                clone.complexData = ArrayCopier.Copy(complexData);
            return clone;
        }

        #endregion
    }
}
