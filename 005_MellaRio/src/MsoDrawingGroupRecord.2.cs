/*
 * Reads and writes a drawing record body of two 4-byte values: an unsigned maximum shape id, then
 * a signed id-cluster count. ReadContent and WriteContent handle them in that same order. The
 * length is fixed at 8 bytes both when writing and in GetStoreSize.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// This record specifies a drawing.
/// </summary>
[CLSCompliant (false)]
[MsoRecordType(MsoRecords.msofbtDg)]
internal class MsoDrawingGroupRecord : MsoBase
{
    #region Const
    private const int DEF_LENGTH = 8;
    
    private const int DEF_INSTANCE = 1;
    #endregion

    #region Fields

    [BiffField(0, 4)]
    private uint m_maxShapeId;

    [BiffField(4, 4)]
    private int m_idClusterCount;
    #endregion

    #region .ctor
    public MsoDrawingGroupRecord (MsoBase parent)
        : base ( parent )
    {
        // Newly built records get instance 1; the parsing constructor keeps whatever the base
        // reads.
        this.Instance = DEF_INSTANCE;
    }


    public MsoDrawingGroupRecord (MsoBase record, byte[] buffer, int offset)
        : base ( record, buffer, offset )
    {
    }
    #endregion
    
    #region Other
    public uint MaxShapeId
    {
        get { return this.m_maxShapeId; }
        set { this.m_maxShapeId = value; }
    }
    
    public int IdClusterCount
    {
        get { return this.m_idClusterCount; }
        set { this.m_idClusterCount = value; }
    }
    #endregion

    #region Methods

    public override void WriteContent( System.IO.Stream stream, int record_pos, List<int> inner_starts,
                                   List< List<BiffRecordRaw> > arrRecords)
    {
        // Length is set to 8 before writing. The position and inner-record arguments are not used,
        // since this record has no children.
        this.m_iLength = DEF_LENGTH;

        WriteUInt32 (stream, this.m_maxShapeId);
        WriteInt32 (stream, this.m_idClusterCount);
    }


    public override void ReadContent (System.IO.Stream stream)
    {
        this.m_maxShapeId = ReadUInt32 (stream);
        this.m_idClusterCount = ReadInt32 (stream);
    }


    public override int GetStoreSize (ExcelVersion version)
    {
        return DEF_LENGTH;
    }
    #endregion
}
