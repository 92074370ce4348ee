/*
 * Stores a child shape's anchor rectangle as four signed 32-bit values, read and written in the
 * order left, top, right, bottom through the shared BiffRecord integer helpers, so Read and Write
 * must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[ClientTextboxAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtChildAnchor)]
[CLSCompliant(false)]
internal class ChildAnchor : BiffRecord
{
    #region Field
    private int m_left;
    private int m_top;
    private int m_right;
    private int m_bottom;
    #endregion
    #region Property

    public int Left
    {
        get { return m_left; }
        set { m_left = value; }
    }

    public int Top
    {
        get { return m_top; }
        set { m_top = value; }
    }

    public int Right
    {
        get { return m_right; }
        set { m_right = value; }
    }

    public int Bottom
    {
        get { return m_bottom; }
        set { m_bottom = value; }
    }

    #endregion
    #region Ctor

    public ChildAnchor(BiffRecord parent) : base(parent)
    {
    }

    public ChildAnchor(BiffRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    #endregion

    /// <summary>
    /// The offset, breaks and records arguments are not used. The length is fixed at 16 bytes, four
    /// for each value.
    /// </summary>
    public override void Write(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        m_iLength = 16;
        BiffRecord.WriteInt32(stream, m_left);
        BiffRecord.WriteInt32(stream, m_top);
        BiffRecord.WriteInt32(stream, m_right);
        BiffRecord.WriteInt32(stream, m_bottom);
    }

    /// <summary>
    /// Unlike Write, Read leaves m_iLength unchanged.
    /// </summary>
    public override void Read(Stream stream)
    {
        m_left = BiffRecord.ReadInt32(stream);
        m_top = BiffRecord.ReadInt32(stream);
        m_right = BiffRecord.ReadInt32(stream);
        m_bottom = BiffRecord.ReadInt32(stream);
    }
}
