/*
 * Holds a group shape's bounding rectangle as four 32-bit integers in the order left, top, right,
 * bottom. ReadData and WriteData both follow this order, so a record that has been read writes
 * back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;

[DrawingRecord(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtSpgr)]
[CLSCompliant(false)]
internal partial class GroupShapeRecord : BiffRecordBase
{
    #region Constructors

    /// <summary>
    /// Builds a new record from a base record and sets version 1. The bytes constructor below sets
    /// no version itself.
    /// </summary>
    public GroupShapeRecord(BiffRecordBase recBase)
        : base(recBase)
    {
        SetVersion(1);
    }

    public GroupShapeRecord(BiffRecordBase recBase, byte[] bytes, int offset)
        : base(recBase, bytes, offset)
    { }

    #endregion

    #region Properties

    [SpecialName]
    public int GetLeft()
    {
        return m_left;
    }

    [SpecialName]
    public void SetLeft(int value)
    {
        m_left = value;
    }

    [SpecialName]
    public int GetTop()
    {
        return m_top;
    }

    [SpecialName]
    public void SetTop(int value)
    {
        m_top = value;
    }

    [SpecialName]
    public int GetRight()
    {
        return m_right;
    }

    [SpecialName]
    public void SetRight(int value)
    {
        m_right = value;
    }

    [SpecialName]
    public int GetBottom()
    {
        return m_bottom;
    }

    [SpecialName]
    public void SetBottom(int value)
    {
        m_bottom = value;
    }

    #endregion

    #region Methods

    #region Public

    public override void WriteData(Stream stream, int offset, List<int> lOffsets, List<List<BiffRecordRaw>> cSHproperyStream)
    {
        // The body is always 16 bytes, four per coordinate. The offset, the offsets list and the
        // property-stream arguments are not used here.
        m_iLength = 16;
        BiffRecordBase.WriteInt32(stream, m_left);
        BiffRecordBase.WriteInt32(stream, m_top);
        BiffRecordBase.WriteInt32(stream, m_right);
        BiffRecordBase.WriteInt32(stream, m_bottom);
    }

    public override void ReadData(Stream stream)
    {
        // Reads exactly 16 bytes in the order WriteData writes them, with no check that right and
        // bottom exceed left and top.
        m_left = BiffRecordBase.ReadInt32(stream);
        m_top = BiffRecordBase.ReadInt32(stream);
        m_right = BiffRecordBase.ReadInt32(stream);
        m_bottom = BiffRecordBase.ReadInt32(stream);
    }
    #endregion

    #endregion

}
