using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

using MellaRio.Core.Spreadsheet;


/// <summary>
///  This record occurs in sheets as part of conditional formatting. Up to two CondFmt records may occur in a sheet.
/// </summary>
[RecordTypeAttribute(TBIFFRecord.CondFMT)]
[CLSCompliant(false)]
internal class RangeListRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
    /// <summary>
    /// Constant value for non-data size of CONDFMT record
    /// </summary>
    private const ushort DEF_NONDATASIZE_CONDFMT = 14;
    /// <summary>
    /// Constant value for CONDFMT record size
    /// </summary>
    private const int DEF_DATASIZE_CONDFMT = 14;

    private const int DEF_RANGE_RECORD_SIZE = 8;
    /// <summary>
    /// Conditional Formatting (CF) record count
    /// </summary>
    [FieldLayoutAttribute(0, 2)]
    private UInt16 m_cRecords;
    /// <summary>
    /// Conditional Formatting (CF) record count
    /// </summary>
    public ushort RecordsCount
    {
        get { return m_cRecords; }
        set { m_cRecords = value; }
    }

    /// <summary>
    /// Recalculation flag
    /// </summary>
    [FieldLayoutAttribute(2, 2)]
    private UInt16 m_nPriority = 1;

    /// <summary>
    /// Whether the recalculation flag is set
    /// </summary>
    public bool IsEnabled
    {
        get { return m_nPriority == 1; }
        set { m_nPriority = (ushort)(value ? 1 : 0); }
    }
    /// <summary>
    /// Cell ranges enclosing all others
    /// </summary>
    private TAddr m_refclosing = new TAddr();
    /// <summary>
    /// Cell ranges enclosing all others
    /// </summary>
    public TAddr Address
    {
        get { return m_refclosing; }
        set { m_refclosing = value; }
    }

    private UInt16 m_cref;

    /// <summary>
    /// Inner internal list of referenced cells
    /// </summary>
    private List<Rectangle> m_lstReferenced = new List<Rectangle>();

    /// <summary>
    /// Count of referenced cell ranges
    /// </summary>
    public ushort RectangleCount
    {
        get { return m_cref; }
        set { m_cref = value; }
    }

    /// <summary>
    /// Inner internal list of referenced cells
    /// </summary>
    public List<Rectangle> Rectangles
    {
        get { return m_lstReferenced; }
        internal set { m_lstReferenced = value; }
    }

    /// <summary>
    /// Non data size of CF
    /// </summary>
    public override int GetRecordLength
    {
        get { return DEF_NONDATASIZE_CONDFMT; }
    }

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public RangeListRecord()
    {
    }

    /// <summary>
    /// Constructor allows to create and parse record at the same time.
    /// </summary>
    /// <param name="iStream">Data stream from Excel file.</param>
    public RangeListRecord(Stream iStream, out int recordCode)
        : base(iStream, out recordCode)
    {
    }

    public RangeListRecord(int id)
        : base( id)
    {
    }

    #endregion

    #region Overrides
    #region ParseStructure
    /// <summary>
    /// Parse conditional formatting (CF) record
    /// </summary>
    /// <param name="provider">Data provider from where parse.</param>
    /// <param name="iOffset">Current position in <b>provider</b>.</param>
    public override void ParseStructure(DataProvider provider, int iOffset, int iRecordLength, ExcelVersion version)
    {
        m_cRecords = provider.ReadUInt16(iOffset);
        iOffset += 2;

        m_nPriority = provider.ReadUInt16(iOffset);
        iOffset += 2;

        m_refclosing = provider.ReadAddr(iOffset);
        iOffset += 8;

        ParseRef(provider, ref iOffset);

    }
    #endregion

    #region InfillInternalData
    /// <summary>
    ///  Writes record's value into the data provider.
    /// </summary>
    /// <param name="provider">Provider where value's to be filled.</param>
    /// <param name="offset">Offset in provider to begin filling.</param>
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_cref = (ushort)m_lstReferenced.Count;
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(offset, m_cRecords);
        provider.WriteUInt16(offset + 2, m_nPriority);
        offset += 4;

        provider.WriteAddr(offset, m_refclosing);
        offset += 8;

        provider.WriteUInt16(offset, m_cref);
        offset += 2;

        for (int i = 0; i < m_cref; i++)
        {
            Rectangle rect = m_lstReferenced[i];
            provider.WriteAddr(offset, rect);
            offset += DEF_RANGE_RECORD_SIZE;
        }
    }
    /// <summary>
    /// Transform CFRANGEs in buffer array to Rectangle array
    /// </summary>
    /// <param name="provider">binary stream</param>
    /// <param name="offset">current position in <b>provider</b></param>
    private void ParseRef(DataProvider provider, ref int offset)
    {
        m_cref = provider.ReadUInt16(offset);
        offset = offset + 2;

        for (int i = 0; i < m_cref; i++)
        {
            Rectangle rect = provider.ReadAddrAsRectangle(offset);
            m_lstReferenced.Add(rect);
            offset = offset + DEF_RANGE_RECORD_SIZE;
        }
    }
    #endregion

    /// <summary>
    /// Data length of object in bytes
    /// </summary>
    /// <returns>Data length of object in bytes</returns>
    public override int GetRecordSize(ExcelVersion version)
    {
        return DEF_DATASIZE_CONDFMT + m_lstReferenced.Count * DEF_RANGE_RECORD_SIZE;
    }

    /// <summary>
    /// Add ranges in to the list
    /// </summary>
    /// <param name="rect">range to be added</param>
    public void AddRectangle(Rectangle rect)
    {
        m_lstReferenced.Add(rect);
        ++m_cref;
    }

    public override object Clone()
    {
        RangeListRecord ret =  (RangeListRecord)base.Clone();

        ret.m_lstReferenced = new List<Rectangle>(m_lstReferenced.Count);
        ret.m_cref = 0;
        for (int i = 0; i < m_lstReferenced.Count; i++)
        {
            ret.AddRectangle(m_lstReferenced[i]);
        }
        return ret;
    }

    #endregion
}
