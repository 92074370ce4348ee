/*
 * Reads and writes a shape anchor as four integers in a fixed order, and reports a fixed size of
 * 16. Each public property maps to a backing field with a different name, so the read and write
 * order is LeftColumn, LeftOffset, TopRow, TopOffset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Runtime.CompilerServices;

[DrawingRecordAttribute(MsoRecords.msofbtAnchor)]
[CLSCompliant(false)]
internal partial class ShapeAnchor : BiffRecordBase
{
    #region Fields and Properties
    /// <summary>
    /// LeftColumn is stored in m_iTop, the first value read and written.
    /// </summary>
    public int LeftColumn
    {
        get { return m_iTop; }
        set { m_iTop = value; }
    }

    public int LeftOffset
    {
        get { return m_iLeft; }
        set { m_iLeft = value; }
    }

    /// <summary>
    /// TopRow is stored in m_iRight, the third value in the stream.
    /// </summary>
    public int TopRow
    {
        get { return m_iRight; }
        set { m_iRight = value; }
    }

    public int TopOffset
    {
        get { return m_iBottom; }
        set { m_iBottom = value; }
    }
    #endregion


    #region Constructor

    public ShapeAnchor(BiffRecordBase parent)
        : base(parent)
    {

    }
    public ShapeAnchor(BiffRecordBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }

    #endregion

    #region public

    /// <summary>
    /// Sets the length to 16, the same value GetSize returns, then writes the four fields in the
    /// order ReadFields reads them; the shape id and lists are not used.
    /// </summary>
    public override void WriteFields(Stream stream, int shapeId, List<int> list,
        List<List<BiffRecordRaw>> shapeObjects)
    {

        m_iLength = 16;

        WriteIntToStream(stream, m_iTop);
        WriteIntToStream(stream, m_iLeft);
        WriteIntToStream(stream, m_iRight);
        WriteIntToStream(stream, m_iBottom);
    }

    /// <summary>
    /// Must keep the same field order as WriteFields, or the values come back in the wrong
    /// properties.
    /// </summary>
    public override void ReadFields(Stream stream)
    {
        m_iTop = ReadIntFromStream(stream);
        m_iLeft = ReadIntFromStream(stream);
        m_iRight = ReadIntFromStream(stream);
        m_iBottom = ReadIntFromStream(stream);
    }

    public override int GetSize(ExcelVersion officeVersion)
    {
        return 16;
    }

    #endregion
}
