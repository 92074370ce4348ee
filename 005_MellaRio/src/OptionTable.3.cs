/*
 * Holds an ordered list of drawing property entries and reads or writes them as one record body.
 * In that body every 6-byte entry header comes first, followed by the variable-length data of the
 * complex entries in the same order. Parse fills the list from a stream and then reads each
 * complex payload. Serialize recomputes Instance and m_iLength from the list before writing.
 * Lookups by code are linear scans, and InsertSorted keeps codes ascending only if the list
 * already is.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Drawing option table.
/// </summary>
[ClientTextboxAttribute(MsoRecords.msofbtOPT)]
[CLSCompliant(false)]
internal class OptionTable : BiffRecord, ICloneable, IOptionCollection
{
    /// <summary>
    /// Entry order is the order written by Serialize, so complex payloads are emitted in this order
    /// too.
    /// </summary>
    private List<OptionEntry> optionArray;

    #region Constructors
    public OptionTable(BiffRecord parent) : base(parent)
    {
        optionArray = new List<OptionEntry>();
    }

    public OptionTable(BiffRecord parent, byte[] arrBuff, int iPosition) : base(parent, arrBuff, iPosition)
    {
        optionArray = new List<OptionEntry>();
    }
    #endregion

    #region AbstractMethods
    /// <summary>
    /// m_iLength covers headers plus complex payloads, so each complex header shrinks the header
    /// budget by its payload size. Example: length 20 with a simple entry and a complex entry of
    /// Value 8 reads two headers (iPos 6 then 12, budget 20 then 12) and then 8 payload bytes.
    /// </summary>
    public override void Parse(Stream stream)
    {
        OptionEntry currElem;
        int iPos = 0;
        int iLength = m_iLength;
        while (iPos < iLength)
        {
            currElem = new OptionEntry(stream);
            AddEntry(currElem);

            if (currElem.IsComplex)
            {
                iLength -= (int)currElem.Value;
            }

            iPos += OptionEntry.HeaderSize;
        }

        // Payloads are read only after all headers, because in the record they follow the whole
        // header block.
        for (int i = 0; i < optionArray.Count; i++)
        {
            optionArray[i].ReadComplexDataStream(stream);
        }
    }

    public override void Serialize(Stream stream, int iOffset, List<int> iArray, List<List<BiffRecordRaw>> arrContinueRec)
    {
        // A zero Version forces m_iOptions to 51 before writing.
        if (Version == 0)
        {
            m_iOptions = 51;
        }

        int iCount = optionArray.Count;

        if (iCount > 0)
        {
            // Instance starts at 1 when the first code is non-zero and grows each time a code
            // exceeds the running maximum. For ascending distinct codes 4, 127, 128 it ends at 3,
            // the entry count.
            int iFirstCode = (int)optionArray[0].Code;
            int iMaxCode = iFirstCode;
            int iInstance = (iFirstCode > 0) ? 1 : 0;

            for (int i = 1; i < iCount; i++)
            {
                int iCode = (int)optionArray[i].Code;
                if (iCode > iMaxCode)
                {
                    iMaxCode = iCode;
                    iInstance++;
                }
            }

            // With a first code of 4 or less, the count is lowered by one only if it exceeds 10,
            // the last code exceeds 100, and either that last code exceeds 1000 or the codes were
            // not strictly ascending.
            if (iFirstCode <= 4)
            {
                int iLastCode = (int)optionArray[optionArray.Count - 1].Code;

                if ((iLastCode > 1000 || iInstance != optionArray.Count) && iInstance > 10 && iLastCode > 100)
                {
                    iInstance--;
                }
            }

            Instance = iInstance;
        }

        // The length is rebuilt from what is written, so any value left from Parse is discarded.
        m_iLength = 0;

        for (int i = 0; i < iCount; i++)
        {
            byte[] arrData = optionArray[i].ToBytes();
            stream.Write(arrData, 0, arrData.Length);
            m_iLength += arrData.Length;
        }

        // Payloads are written after all headers and in the same entry order, matching the layout
        // Parse expects.
        for (int i = 0; i < iCount; i++)
        {
            OptionEntry entry = optionArray[i];
            if (entry.ComplexData != null)
            {
                byte[] val = entry.ComplexData;
                stream.Write(val, 0, val.Length);
                m_iLength += val.Length;
            }
        }
    }

    #endregion

    /// <summary>
    /// Clone2 returns the same result as NewInstance.
    /// </summary>
    public override object Clone2()
    {
        return NewInstance();
    }

    protected override object NewInstance()
    {
        OptionTable returnValue = (OptionTable)base.NewInstance();
        // The copy gets its own list built by ListCopier.Copy, so adding or removing entries on
        // one table does not change the other's list.
        returnValue.optionArray = ListCopier.Copy<OptionEntry>(optionArray);
        return returnValue;
    }

    /// <summary>
    /// Gets the RecordsArray
    /// </summary>
    public OptionEntry[] RecordsArray
    {
        // Returns a new array, so changing the array does not change the table. The entry objects
        // themselves are still shared.
        get { return optionArray.ToArray(); }
    }

    #region this

    /// <summary>
    /// Gets the record at specified index.
    /// </summary>
    public OptionEntry this[int iIndex]
    {
        get
        {
            // Indexes outside 0..Count-1 throw instead of reaching the list.
            if ((iIndex < 0) || (iIndex >= optionArray.Count))
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("춖嫟兞", 13), RecordTableEnumerator.b("춖嫟兞", 13));

            return optionArray[iIndex];
        }
    }

    #endregion

    public IList<OptionEntry> Entries
    {
        // Exposes the live list, so edits made through it change this table directly.
        get { return optionArray; }
    }

    public void AddEntry(OptionEntry newProperty)
    {
        // Appends without checking for an existing entry with the same code, so duplicates are
        // possible.
        optionArray.Add(newProperty);
    }

    #region IRecordTable Members

    public void AddRange(System.Collections.ICollection col)
    {
        foreach (OptionEntry rec in col)
        {
            AddEntry(rec);
        }
    }

    public void SetEntry(OptionEntry pair)
    {
        // GetIndex returns Count when no entry has this code, so that case appends and any other
        // case replaces in place.
        int index = GetIndex(pair);

        if (index == optionArray.Count)
        {
            optionArray.Add(pair);
            return;
        }

        optionArray[index] = pair;
    }

    public void InsertSorted(OptionEntry pair)
    {
        IList<OptionEntry> option = optionArray;

        MsoOptions optionType = pair.Code;

        // Assumes ascending codes: an equal code is replaced, otherwise the new entry goes before
        // the first larger code, or at the end.
        for (int i = 0; i < option.Count; i++)
        {
            OptionEntry curr = option[i];
            if (curr.Code == optionType)
            {
                option[i] = pair;
                return;
            }

            if (curr.Code >= optionType)
            {
                option.Insert(i, pair);
                return;
            }
        }

        option.Add(pair);
    }

    private int GetIndex(OptionEntry pair)
    {
        return GetIndex(pair.Code);
    }

    public void RemoveProperty(int option)
    {
        // Removes only the first entry with a matching code and does nothing if none matches.
        for (int i = 0; i < optionArray.Count; i++)
        {
            if ((int)optionArray[i].Code == option)
            {
                optionArray.RemoveAt(i);
                return;
            }
        }
    }

    public int GetIndex(MsoOptions option)
    {
        for (int i = 0; i < optionArray.Count; i++)
        {
            if (optionArray[i].Code == option)
            {
                return i;
            }
        }

        // Count, not -1, signals that the code was not found.
        return optionArray.Count;
    }

    #endregion

    #region OptionEntry
    internal class OptionEntry : ICloneable
    {
        /// <summary>
        /// Holds only the low 14 bits of the on-disk id; the top two bits live in fBid and
        /// fComplex.
        /// </summary>
        private ushort opId;
        private bool fBid;
        private bool fComplex;
        /// <summary>
        /// For a complex entry this is the byte length of its payload, which Parse and
        /// ReadComplexData rely on.
        /// </summary>
        private uint opComplexData;
        private byte[] unkownData;

        #region Properties

        public MsoOptions Code
        {
            get { return (MsoOptions)opId; }
            set { opId = (ushort)value; }
        }

        /// <summary>
        /// Gets or Sets the IsBid
        /// </summary>
        public bool IsBid
        {
            get { return fBid; }
            set { fBid = value; }
        }

        /// <summary>
        /// Gets or Sets the IsComplex
        /// </summary>
        public bool IsComplex
        {
            get { return fComplex; }
            set { fComplex = value; }
        }

        /// <summary>
        /// Gets or Sets the Value
        /// </summary>
        public uint Value
        {
            get { return opComplexData; }
            set { opComplexData = value; }
        }

        /// <summary>
        /// Gets or Sets the IntValue
        /// </summary>
        public int IntValue
        {
            get { return (int)opComplexData; }
            set { opComplexData = (uint)value; }
        }

        /// <summary>
        /// Gets or Sets the ComplexData
        /// </summary>
        public byte[] ComplexData
        {
            get { return unkownData; }
            set { unkownData = value; }
        }

        public static int HeaderSize
        {
            // Size of one header: a 2-byte id with flags plus a 4-byte value.
            get { return 6; }
        }

        #endregion

        #region Constuctors

        public OptionEntry()
        { }

        /// <summary>
        /// Reads one 6-byte header at iPosition and advances it by 6. The payload is not read here.
        /// </summary>
        public OptionEntry(byte[] arrData, ref int iPosition)
        {
            ushort opid = BitConverter.ToUInt16(arrData, iPosition);

            // The masks keep bits 0-13 as the code, bit 14 as fBid and bit 15 as fComplex.
            opId = (ushort)(opid & Convert.ToUInt16("0011111111111111", 2));
            fBid = ((opid & Convert.ToUInt16("0100000000000000", 2)) == 0) ? false : true;
            fComplex = ((opid & Convert.ToUInt16("1000000000000000", 2)) == 0) ? false : true;
            iPosition += 2;
            opComplexData = BitConverter.ToUInt32(arrData, iPosition);
            iPosition += 4;
        }

        public OptionEntry(System.IO.Stream stream)
        {
            ushort opid = BiffRecord.ReadRecordCode(stream);

            opId = (ushort)(opid & Convert.ToUInt16("0011111111111111", 2));
            fBid = ((opid & Convert.ToUInt16("0100000000000000", 2)) == 0) ? false : true;
            fComplex = ((opid & Convert.ToUInt16("1000000000000000", 2)) == 0) ? false : true;
            opComplexData = BiffRecord.ReadUInt32(stream);
        }
        #endregion

        public byte[] ToBytes()
        {
            byte[] arrData = new byte[HeaderSize];
            // Masking to 14 bits first makes the additions below act like setting the flag bits.
            // Example: code 0x0104 with fComplex set gives 0x8104.
            ushort opid = (ushort)(opId & 0x3FFF);

            if (fBid)
            {
                opid += 0x4000;
            }

            if (fComplex)
            {
                opid += 0x8000;
            }

            // BitConverter writes in platform byte order: id at offset 0, value at offset 2.
            BitConverter.GetBytes(opid).CopyTo(arrData, 0);
            BitConverter.GetBytes(opComplexData).CopyTo(arrData, 2);
            return arrData;
        }

        public void ReadComplexData(byte[] arrBuff, ref int iPosition)
        {
            if (IsComplex)
            {
                // The bound is compared as long so that a large Value cannot overflow the check
                // before the copy.
                if (iPosition < 0 || iPosition > arrBuff.Length || Value > (long)arrBuff.Length - iPosition)
                    throw new ArgumentOutOfRangeException("iPosition");

                unkownData = new byte[Value];
                Array.Copy(arrBuff, iPosition, unkownData, 0, (int)Value);
                // Advances past the payload so the next complex entry reads from the right place.
                iPosition += (int)Value;
            }
        }

        public void ReadComplexDataStream(System.IO.Stream stream)
        {
            if (IsComplex)
            {
                // Rejects lengths that do not fit in an int and, on seekable streams, lengths
                // beyond the remaining bytes.
                if (Value > int.MaxValue || (stream.CanSeek && Value > stream.Length - stream.Position))
                    throw new ArgumentOutOfRangeException("stream");

                int length;
                length = (int)Value;
                unkownData = new byte[length];
                stream.Read(unkownData, 0, length);
            }
        }

        public object Clone()
        {
            // MemberwiseClone copies the code, flags and value, and the payload array is then
            // copied separately when present.
            OptionEntry that = (OptionEntry)MemberwiseClone();

            if (unkownData != null)
            {
                that.unkownData = ListCopier.Copy(unkownData);
            }

            return that;
        }
    }
    #endregion
}
