/*
 * Holds one pivot view field entry: axis, field index, subtotal type, position and an optional
 * name. Read and Write use a fixed 10-byte header of five 16-bit values, followed by the name only
 * when the length word is not 0xFFFF. The Name setter keeps the length word in step with the
 * string, so callers never set NameLength directly.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[BiffRecordAttribute(TBIFFRecord.PivotViewFields)]
[CLSCompliant(false)]
internal class PivotViewFieldsRecord : BiffRecord2
{
    #region const
    #endregion Const

    #region data

    private ushort m_AxisType;
    private ushort m_FieldIndex;
    private ushort m_SubtotalType;
    private ushort m_Position;

    // cch
    private ushort m_NameLength;

    // The name of the field.
    private string m_Name;
    #endregion

    #region Properties

    public AxisTypes Axis
    {
        get { return (AxisTypes)m_AxisType; }
        set { m_AxisType = (ushort)value; }
    }

    public ushort FieldIndex
    {
        get { return m_FieldIndex; }
        set { m_FieldIndex = value; }
    }

    /// <summary>
    /// The subtotal type for the field.
    /// </summary>
    public SubtotalTypes Subtotal
    {
        get { return (SubtotalTypes)m_SubtotalType; }
        set { m_SubtotalType = (ushort)value; }
    }

    public ushort Position
    {
        get { return m_Position; }
        set { m_Position = value; }
    }

    /// <summary>
    /// Length of the name, 0xFFFF when there is no name.
    /// </summary>
    public ushort NameLength
    {
        get { return m_NameLength; }
    }

    /// <summary>
    /// The name of the field.
    /// </summary>
    public string Name
    {
        get { return m_Name; }
        // A null name stores the 0xFFFF sentinel, which tells Read and Write that no name follows
        // the header.
        set
        {
            m_Name = value;

            if (value == null)
            {
                m_NameLength = ushort.MaxValue;
                return;
            }

            // The length must fit the 16-bit length field; for example, a name of 70,000
            // characters is rejected.
            if (value.Length > ushort.MaxValue)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));

            m_NameLength = (ushort)value.Length;
        }
    }
    #endregion

    #region Methods
    #region Public

    public PivotViewFieldsRecord() : base()
    {
    }

    public PivotViewFieldsRecord(Stream data, out int pos)
        : base(data, out pos)
    {
    }

    public PivotViewFieldsRecord(int iRecordType)
        : base(iRecordType)
    {
    }

    /// <summary>
    /// Header words sit at offsets 0, 2, 4, 6 and 8, and any name starts at offset 10.
    /// </summary>
    public override void Read()
    {
        m_AxisType = ReadUInt16(0);
        m_FieldIndex = ReadUInt16(2);
        m_SubtotalType = ReadUInt16(4);
        m_Position = ReadUInt16(6);
        m_NameLength = ReadUInt16(8);
        // Cleared first so that a name from an earlier read does not survive when this record has
        // none.
        m_Name = null;

        if (m_NameLength != ushort.MaxValue)
        {
            int iBytes;
            // Reads exactly m_NameLength characters; the byte count it reports is not used here.
            m_Name = ReadString(10, (int)m_NameLength, out iBytes, false);
        }
    }

    public override void Write(ExcelVersion version)
    {
        // Starts from the 10-byte header; the bytes written for the name are then added to the
        // length.
        m_iLength = 10;
        m_arrData = new byte[m_iLength];
        WriteUInt16(0, m_AxisType);
        WriteUInt16(2, m_FieldIndex);
        WriteUInt16(4, m_SubtotalType);
        WriteUInt16(6, m_Position);
        WriteUInt16(8, m_NameLength);

        // With no name, the record is just the header, and its length word already holds 0xFFFF
        // from the setter.
        if (m_Name == null)
            return;

        m_iLength += WriteString(10, m_Name);
    }

    #endregion
    #endregion
}
