using System;
using System.IO;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Begin record. Marks the start of a nested block and holds no data.
/// </summary>
[BiffRecordBeginAttribute(TBIFFRecord.Begin)]
[CLSCompliant(false)]
internal partial class BiffRecordReader : BiffRecordBase
{
    /// <overload>
    /// 		<summary>
    /// 			Initializes a new instance of the <see cref="BiffRecordReader"/> class.
    /// 		</summary>
    /// 	</overload>
    public BiffRecordReader() { }
    /// <overload>
    /// 		<summary>
    /// 			Create and parse object from stream.
    /// 		</summary>
    /// 	</overload>
    public BiffRecordReader(Stream iStream, out int iTotalSize) : base(iStream, out iTotalSize) { }
    /// <summary>
    /// Clone constructor.
    /// </summary>
    /// <param name="iTag"></param>
    public BiffRecordReader(int iTag) : base(iTag) { }

    /// <summary>
    /// Minimum size of the record data.
    /// </summary>
    public override int MinimumRecordSize
    {
        // Any nonzero value here would make an empty Begin record fail the minimum size check when
        // read.
        get
        {
            // Zero because the record carries no data; a zero-length body is valid and must not be
            // rejected as too short.
            return 0;
        }
    }

    /// <summary>
    /// Overloaded. Parse structure.
    /// </summary>
    /// <param name="iStream">Crypted biff-block.</param>
    /// <param name="iOffSet">Offset.</param>
    /// <param name="iSize">Biff-block length.</param>
    /// <param name="iVersion"></param>
    public override void ParseStructure(DataProvider iStream,
                                        int iOffSet, int iSize,
                                        ExcelVersion iVersion)
    {
        //No impl.
    }

    /// <summary>
    /// Resets the record state.
    /// </summary>
    public override void ResetState()
    {
    }

    /// <summary>
    /// Prepares the record data for saving.
    /// </summary>
    /// <param name="version">Excel version.</param>
    public override void InfillInternalData(ExcelVersion version)
    {
        // The record has no payload, so the stored length is forced to zero before saving; only
        // the header is written for this marker.
        m_iLength = 0;
    }
}
