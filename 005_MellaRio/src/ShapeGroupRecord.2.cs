/*
 * Drawing record registered for msofbtSpgr that holds a group's bounding rectangle as four 32-bit
 * integers: left, top, right and bottom. ReadRecordData and WriteRecordData move them through the
 * stream in that same order. The FieldLayout attributes describe the same layout as byte offsets
 * 0, 4, 8 and 12.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msofbtSpgr)]
[CLSCompliant(false)]
internal class ShapeGroupRecord : MsoBase
{
    #region Constants
    private const int DEF_VERSION = 1;
    /// <summary>
    /// Four Int32 fields at four bytes each.
    /// </summary>
    private const int DEF_RECORD_SIZE = 16;
    #endregion

    #region Fields
    [FieldLayout(0, 4, true)]
    private int m_iLeft;
    [FieldLayout(4, 4, true)]
    private int m_iTop;
    [FieldLayout(8, 4, true)]
    private int m_iRight;
    [FieldLayout(12, 4, true)]
    private int m_iBottom;
    #endregion

    #region Properties
    public int BoundLeft
    {
        get { return m_iLeft; }
        set { m_iLeft = value; }
    }

    public int BoundTop
    {
        get { return m_iTop; }
        set { m_iTop = value; }
    }

    public int BoundRight
    {
        get { return m_iRight; }
        set { m_iRight = value; }
    }

    public int BoundBottom
    {
        get { return m_iBottom; }
        set { m_iBottom = value; }
    }
    #endregion

    #region Constructors
    public ShapeGroupRecord(MsoBase parent)
        : base(parent)
    {
        // New records get version 1; the constructor that parses data leaves Version to the base
        // class.
        Version = DEF_VERSION;
    }

    public ShapeGroupRecord(MsoBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }
    #endregion

    #region Methods
    public override void WriteRecordData(Stream stream, int iOffset, List<int> arrBreaks, List<List<BiffRecordRaw>> arrRecords)
    {
        // The length is fixed at 16 whatever the values, and the write order must match
        // ReadRecordData for a round trip.
        m_iLength = DEF_RECORD_SIZE;
        MsoBase.WriteInt32(stream, m_iLeft);
        MsoBase.WriteInt32(stream, m_iTop);
        MsoBase.WriteInt32(stream, m_iRight);
        MsoBase.WriteInt32(stream, m_iBottom);
    }

    public override void ReadRecordData(Stream stream)
    {
        m_iLeft = MsoBase.ReadInt32(stream);
        m_iTop = MsoBase.ReadInt32(stream);
        m_iRight = MsoBase.ReadInt32(stream);
        m_iBottom = MsoBase.ReadInt32(stream);
    }
    #endregion
}
