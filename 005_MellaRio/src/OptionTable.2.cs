/*
 * Holds an ordered list of option entries, each stored as a 6-byte header (a 14-bit option id, a
 * blip flag, a complex flag and a 32-bit value) plus optional variable-length complex data.
 * Initialize(Stream) reads every header first and only then reads each complex entry's data in
 * list order, because the complex bytes follow the whole header block. The writing overload emits
 * headers and then complex data in that same order, recomputes m_iLength, and derives Instance
 * from how many ids ascend. The list helpers add, replace, insert in sorted order, find and remove
 * entries by option id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Complex property header and body
/// </summary>
[CLSCompliant(false)]
[ClientTextboxAttribute(MsoRecords.msofbtOPT)]
internal partial class OptionTable : MsoRecord, ICloneable, IRecordCollection
{
    #region Gen_fields

    internal partial class OptionEntry : ICloneable
    {
        #region Gen_properties

        public MsoOptions GetOption()
        {
            return (MsoOptions)m_usOptions;
        }

        public void SetOption(MsoOptions value)
        {
            m_usOptions = (ushort)value;
        }

        public bool GetIsBid()
        {
            return m_fIsBlipID;
        }

        public void SetIsBid(bool value)
        {
            m_fIsBlipID = value;
        }

        public bool GetIsComplex()
        {
            return m_fIsComplex;
        }

        public void SetIsComplex(bool value)
        {
            m_fIsComplex = value;
        }

        public uint GetValue()
        {
            return m_uiValue;
        }

        public void SetValue(uint value)
        {
            m_uiValue = value;
        }

        public int GetValueInt()
        {
            return (int)m_uiValue;
        }

        public void SetValueInt(int value)
        {
            m_uiValue = (uint)value;
        }

        public byte[] GetData()
        {
            return m_cComplexData;
        }

        public void SetData(byte[] value)
        {
            m_cComplexData = value;
        }

        public byte[] ToBytes()
        {
            byte[] bytes = new byte[HeaderSize()];
            // The id is masked to its low 14 bits so it cannot spill into the flag bits, and the
            // flags are then added as bits 14 and 15; for example id 0x0104 with the complex flag
            // set gives 0x8104.
            ushort usOpt = (ushort)(m_usOptions & 0x3FFF);
            if (m_fIsBlipID) usOpt += 0x4000;
            if (m_fIsComplex) usOpt += 0x8000;

            // The layout is 2 bytes of option word at offset 0 and 4 bytes of value at offset 2,
            // in the machine byte order BitConverter uses, which fills the 6 bytes HeaderSize
            // reports.
            BitConverter.GetBytes(usOpt).CopyTo(bytes, 0);
            BitConverter.GetBytes(m_uiValue).CopyTo(bytes, 2);
            return bytes;
        }

        public static int HeaderSize()
        {
            // 6 is the 2-byte option word plus the 4-byte value; complex data is never counted
            // here.
            return 6;
        }

        #endregion

        #region Constructors
        public OptionEntry() { }

        /// <summary>
        /// Parses one header at iOffset and advances iOffset by exactly 6; any complex data is read
        /// later by ReadData.
        /// </summary>
        public OptionEntry(byte[] data, ref int iOffset)
        {
            UInt16 usOpt = BitConverter.ToUInt16(data, iOffset);
            m_usOptions = (ushort)(usOpt & 0x3FFF);
            m_fIsBlipID = ((usOpt & 0x4000) != 0);
            m_fIsComplex = ((usOpt & 0x8000) != 0);
            iOffset += 2;

            m_uiValue = BitConverter.ToUInt32(data, iOffset);
            iOffset += 4;
        }

        /// <summary>
        /// Splits the option word into id and flags the same way as the buffer constructor, reading
        /// from the stream's current position.
        /// </summary>
        public OptionEntry(Stream iStream)
        {
            ushort usOpt = ReadUInt16(iStream);

            m_usOptions = (ushort)(usOpt & 0x3FFF);
            m_fIsBlipID = ((usOpt & 0x4000) != 0);
            m_fIsComplex = ((usOpt & 0x8000) != 0);


            m_uiValue = ReadUInt32(iStream);
        }
        #endregion

        #region Gen_methods

        /// <summary>
        /// For a complex entry m_uiValue is the byte length of its data, so that many bytes are
        /// copied and iOffset moves past them; a non-complex entry leaves both its data and iOffset
        /// unchanged.
        /// </summary>
        public void ReadData(byte[] data, ref int iOffset)
        {
            if (GetIsComplex())
            {
                //Read [m_uiValue]-length Complex Data
                if (data == null)
                    throw new ArgumentNullException("data");
                // The length is compared with the remaining bytes as an unsigned value so a very
                // large m_uiValue cannot pass through a negative int; for example length 10,
                // offset 4 and value 7 gives 7 > 6 and throws.
                if (iOffset < 0 || iOffset > data.Length || m_uiValue > (uint)(data.Length - iOffset))
                    throw new InvalidDataException("Complex property data exceeds the record bounds.");

                m_cComplexData = new byte[m_uiValue];

                Array.Copy(data, iOffset, m_cComplexData, 0, (int)m_uiValue);
                iOffset += (int)m_uiValue;
            }
        }

        public void ReadData(Stream iStream)
        {
            if (GetIsComplex())
            {
                //Read [m_uiValue]-length Complex Data
                if (this.m_uiValue > int.MaxValue)
                    throw new InvalidDataException("Complex property data exceeds the record bounds.");
                // The remaining-length check is only possible on seekable streams; on other
                // streams only the int.MaxValue limit above applies.
                if (iStream.CanSeek && (long)this.m_uiValue > iStream.Length - iStream.Position)
                    throw new InvalidDataException("Complex property data exceeds the record bounds.");

                int iComplexData = (int)this.m_uiValue;
                m_cComplexData = new byte[iComplexData];
                iStream.Read(m_cComplexData, 0, iComplexData);
            }
        }
        #endregion



        /// <summary>
        /// The complex data array is cloned so that the copy and the original do not share one
        /// buffer.
        /// </summary>
        public object Clone()
        {
            OptionEntry prop = (OptionEntry)MemberwiseClone();
            if (m_cComplexData != null)
                prop.m_cComplexData = (byte[])m_cComplexData.Clone();
            return prop;
        }
    }
    #endregion

    #region Constructors
    public OptionTable(MsoRecord parent)
        : base(parent)
    {
        m_rgProperties = new List<OptionEntry>();
    }

    public OptionTable(MsoRecord parent, byte[] data, int iOffset)
        : base(parent, data, iOffset)
    {
        m_rgProperties = new List<OptionEntry>();
    }
    #endregion

    #region Override methods

    /// <summary>
    /// complex starts at the record length and each complex header subtracts its data length, so
    /// reading stops once the headers fill the rest. For example m_iLength 20 with a complex entry
    /// of value 8 then a simple entry: after the first header iRecLength is 6 and complex is 12,
    /// after the second iRecLength is 12, and the loop ends with 12 header bytes plus 8 data bytes.
    /// </summary>
    public override void Initialize(Stream iStream)
    {
        OptionEntry prop;
        int complex = m_iLength;

        for (int iRecLength = 0; iRecLength < complex; )
        {
            prop = new OptionEntry(iStream);
            Add(prop);
            if (prop.GetIsComplex())
                complex -= (int)prop.GetValue();
            iRecLength += OptionEntry.HeaderSize();
        }

        //Initialize complex data
        foreach (OptionEntry complex_prop in m_rgProperties)
        {
            complex_prop.ReadData(iStream);
        }
    }

    /// <summary>
    /// Writes the property table to the stream
    /// </summary>
    public override void Initialize(Stream iStream, int list_size, List<int> prop_list, List<List<BiffRecordRaw>> records_parts)
    {
        int iPropCount = m_rgProperties.Count;
        int iToWrite;
        byte[] bytes;

        // When Instance is 0, m_iHeaderInfo is set to 51 before Instance is recomputed below.
        if (Instance == 0)
            m_iHeaderInfo = 51;

        //Count properties with increasing identifiers
        if (iPropCount > 0)
        {
            // iInstance counts the entries whose id is greater than every earlier id, starting at
            // 1 unless the first id is 0; for example ids 2, 5, 5, 9 give 3.
            int iLastId = (int)m_rgProperties[0].GetOption();
            int iFirstId = iLastId;
            int iInstance = (iLastId > 0) ? 1 : 0;

            for (int iter = 1; iter < iPropCount; iter++)
            {
                OptionEntry prop = m_rgProperties[iter];
                if ((int)prop.GetOption() > iLastId)
                {
                    iLastId = (int)prop.GetOption();
                    iInstance++;
                }
            }

            // The count drops by one only when the first id is at most 4, more than 10 ids ascend,
            // the last id is above 100, and either the last id exceeds 1000 or not every entry
            // ascends.
            if (iFirstId <= 4)
            {
                int iMaxId = (int)m_rgProperties[m_rgProperties.Count - 1].GetOption();
                if ((iMaxId > 1000 || iInstance != m_rgProperties.Count) && iInstance > 10 && iMaxId > 100)
                    iInstance--;
            }

            // With an empty list this block is skipped and Instance keeps its earlier value.
            Instance = iInstance;
        }

        //Write simple properties to the stream
        m_iLength = 0;
        // m_iLength ends as the total bytes written: 6 per entry plus the length of every non-null
        // data array.
        for (int iter = 0; iter < iPropCount; iter++)
        {
            bytes = m_rgProperties[iter].ToBytes();
            iToWrite = bytes.Length;
            iStream.Write(bytes, 0, iToWrite);
            m_iLength += iToWrite;
        }

        //Write complex properties to the stream
        for (int iter = 0; iter < iPropCount; iter++)
        {
            // Data blocks follow the headers in the same order, which is the order
            // Initialize(Stream) uses to pair them back up.
            bytes = m_rgProperties[iter].GetData();
            if (bytes != null)
            {
                iToWrite = bytes.Length;
                iStream.Write(bytes, 0, iToWrite);
                m_iLength += iToWrite;
            }
        }
    }

    public override object Clone2()
    {
        return CloneInternal();
    }

    protected override object CloneInternal()
    {
        // The list reference taken over by the base clone is replaced with the result of
        // ArrayCopier.Copy.
        OptionTable opt = (OptionTable)base.CloneInternal();
        opt.m_rgProperties = ArrayCopier.Copy<OptionEntry>(m_rgProperties);

        return opt;
    }
    #endregion



    #region Gen_methods

    /// <summary>
    /// Returns a new array, so adding or removing in it does not change the table, though the
    /// entries themselves are the same objects.
    /// </summary>
    public OptionEntry[] GetEntryArray()
    {
        return m_rgProperties.ToArray();
    }

    /// <summary>
    /// Gets property by index
    /// </summary>
    /// <param name="index">Index of property to get</param>
    /// <returns>Property value</returns>
    public OptionEntry this[int index]
    {
        get
        {
            // Valid indexes run from 0 to Count - 1; anything outside throws
            // ArgumentOutOfRangeException.
            if (index < 0)
                throw new ArgumentOutOfRangeException("Index must be greater than 0");
            if (index >= m_rgProperties.Count)
                throw new ArgumentOutOfRangeException("Index must be less than Properties.Count");

            return m_rgProperties[index];
        }
    }

    public IList<OptionEntry> Entries()
    {
        // Returns the table's own list, so changes made through it change the table directly.
        return m_rgProperties;
    }

    public void Add(OptionEntry prop)
    {
        m_rgProperties.Add(prop);
    }

    public void AddProperties(ICollection propCollection)
    {
        foreach (OptionEntry prop in propCollection)
        {
            Add(prop);
        }
    }

    /// <summary>
    /// Replaces the first entry with the same id in place; otherwise appends at the end without
    /// regard to sort order, relying on FindProperty returning Count on a miss.
    /// </summary>
    public void AddOrReplace(OptionEntry option)
    {
        int index = FindIndex(option);
        if (index == m_rgProperties.Count)
        {
            m_rgProperties.Add(option);
        }
        else
        {
            m_rgProperties[index] = option;
        }
    }

    /// <summary>
    /// Finds the first entry whose id is at least the new id: if there is none the option is
    /// appended, if that id is greater it is inserted before it, and if equal it replaces it. For
    /// example ids 3, 7 with 5 inserted become 3, 5, 7.
    /// </summary>
    public void InsertSorted(OptionEntry option)
    {
        int length = m_rgProperties.Count;
        MsoOptions opt = option.GetOption();
        int index;
        for (index = 0; index < length; ++index)
        {
            if ((int)m_rgProperties[index].GetOption() >= (int)opt)
                break;
        }

        if (index >= length)
        {
            m_rgProperties.Add(option);
            return;
        }

        if (m_rgProperties[index].GetOption() != opt)
        {
            m_rgProperties.Insert(index, option);
            return;
        }
        m_rgProperties[index] = option;
    }

    private int FindIndex(OptionEntry option)
    {
        return FindProperty(option.GetOption());
    }

    /// <summary>
    /// Removes only the first entry with a matching id and does nothing when none matches.
    /// </summary>
    public void RemoveProperty(int propID)
    {
        for (int i = 0; i < m_rgProperties.Count; i++)
        {
            if ((int)m_rgProperties[i].GetOption() == propID)
            {
                m_rgProperties.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// A linear search that returns Count, not -1, when no entry has the given id.
    /// </summary>
    public int FindProperty(MsoOptions opt)
    {
        int index = 0;
        while (true)
        {
            if (index >= m_rgProperties.Count) break;
            if (m_rgProperties[index].GetOption() == opt)
                break;

            index++;
        }
        return index;
    }

    #endregion


}
