using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Contains a table that specifies how each drawing part within the file is stored 
/// where each entry might contain a single associated record containing the drawing part
/// </summary>
[CLSCompliant(false)]
[MsoRecordType(MsoRecords.msofbtBstoreContainer)]
internal class MsoBStoreContainer : EscherContainer 
{
    #region Const
    private const int DEF_VERSION = 15;


    private const int DEF_NUMBER_FBSE = 1;
    #endregion


    #region .ctor
    public MsoBStoreContainer (MsoBase parent)
        : base ( parent)
    {
        
        this.Version = DEF_VERSION;
        this.Instance = DEF_NUMBER_FBSE;
    }
    

    public MsoBStoreContainer (MsoBase record, byte[] buffer, int offset)
        : base ( record, buffer, offset )
    {
    }


    public MsoBStoreContainer(MsoBase record, byte[] buffer, int offset, EscherFormat processor)
        :base(record, buffer, offset, processor)
    {

    }
    #endregion
    
    #region Methods

    public override void WriteContent (System.IO.Stream stream, int record_pos, List<int> inner_starts,
                                List<List<BiffRecordRaw>> arrRecords)
    {

        this.Instance = Items.Length;
        base.WriteContent (stream, record_pos, inner_starts, arrRecords);
    }
    #endregion
}
