using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Mso drawing shape container record.
/// </summary>
[DrawingRecordTypeAttribute(MsoRecords.msofbtSpContainer)]
[CLSCompliant(false)]
internal partial class ShapeContainer : TokenGroup
{
    #region Ctors
    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeContainer"/> class.
    /// </summary>
    /// <param name="sh">The sh.</param>
    public ShapeContainer(BiffRecordBase sh)
        : base(sh)
    {
        SetRecordAttrCore();
    }

    /// <summary>
    /// Initialize new container
    /// </summary>
    /// <param name="shStart"></param>
    /// <param name="arrData"></param>
    /// <param name="iOffset"></param>
    public ShapeContainer(BiffRecordBase shStart, byte[] arrData, int iOffset)
        : base(shStart, arrData, iOffset)
    {
    }

    /// <summary>
    /// Initialize new container within a drawing context
    /// </summary>
    /// <param name="shStart"></param>
    /// <param name="arrData"></param>
    /// <param name="iOffset"></param>
    /// <param name="container"></param>
    public ShapeContainer(BiffRecordBase shStart, byte[] arrData, int iOffset, DrawingContext container)
        : base(shStart, arrData, iOffset, container)
    {
    }

    #endregion
}
