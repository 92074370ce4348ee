/*
 * A BIFF Continue record whose length and byte data are set directly by callers; the record
 * reports that length unchanged and does no preparation of its own.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Router;
using System.Windows.Forms;
using System.IO.Compression;
using MellaRio.Core;
using MellaRio.Core.Parser.EMF;
using MellaRio.Collections;
using MellaRio.Core.FileStructure.Units;
using MellaRio.Core.FileStructure.Providers;
using MellaRio.Core.Parser.Helper;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.Shape;
using MellaRio.Core.Parser.Interface;
using MellaRio.Core.Parser;
using MellaRio.Core.RTF;
using MellaRio;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.Continue)]
internal class ContinueRecord : BiffRecord, IBiffRecord
{
    #region IBiffRecord 成员
    public override void Reset()
    {
        return;
    }

    /// <summary>
    /// Returns the value last passed to SetLength for every version; nothing here ties it to the
    /// size of the array given to SetData.
    /// </summary>
    public override int GetLength(ExcelVersion version)
    {
        return m_iLength;
    }

    /// <summary>
    /// Does nothing, so no version-specific conversion of the data happens here.
    /// </summary>
    public override void PrepareData(ExcelVersion version)
    {
    }
    public override bool IsBytesOnly
    {
        get
        {
            return true;
        }
    }
    public void SetLength(int length)
    {
        m_iLength = length;
    }
    /// <summary>
    /// Stores the array reference itself, so later changes to the caller's array show through.
    /// </summary>
    public void SetData(byte[] data)
    {
        dsc = data;
    }
    #endregion
}
