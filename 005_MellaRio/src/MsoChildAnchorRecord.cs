/*
 * Stores a shape's bounds as four 32-bit integers and writes and reads them in the fixed order
 * left, top, right, bottom.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Child anchor record holding the bounds of a shape.
/// </summary>
[RecordType(MsoRecords.msofbtChildAnchor)]
[CLSCompliant(false)]
internal partial class MsoChildAnchorRecord : DrawingRecordBase
{
    public int Left
    {
        get { return left; }
        set { left = value; }
    }
    public int Top
    {
        get { return top; }
        set { top = value; }
    }
    public int Right
    {
        get { return right; }
        set { right = value; }
    }
    public int Bottom
    {
        get { return bottom; }
        set { bottom = value; }
    }

    public MsoChildAnchorRecord(DrawingRecordBase record)
        : base(record)
    {
    }

    public MsoChildAnchorRecord(DrawingRecordBase parent, byte[] header, int pos)
        : base(parent, header, pos)
    {
    }

    /// <summary>
    /// The record body is 16 bytes, four 4-byte values, and Deserialize must read them in this same
    /// order.
    /// </summary>
    public override void Serialize(System.IO.Stream stream, int offset, List<int> continues, List<List<BiffRecordRaw>> records)
    {
        m_iLength = 16;
        
        DrawingRecordBase.WriteInt32(stream, left);
        DrawingRecordBase.WriteInt32(stream, top);
        DrawingRecordBase.WriteInt32(stream, right);
        DrawingRecordBase.WriteInt32(stream, bottom);
    }

    /// <summary>
    /// Reads the values in the order Serialize writes them; changing either order would swap the
    /// bounds on a round trip.
    /// </summary>
    public override void Deserialize(System.IO.Stream iStream)
    {
        left = DrawingRecordBase.ReadInt32(iStream);
        top = DrawingRecordBase.ReadInt32(iStream);
        right = DrawingRecordBase.ReadInt32(iStream);
        bottom = DrawingRecordBase.ReadInt32(iStream);
    }
}
