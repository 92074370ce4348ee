using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.CFConditions;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    /// <summary>
    /// Gets a <see cref="CellRange" /> object that represents all the cells.
    /// </summary>
    CellRange[] IXLSRange.Cells
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>
    /// Gets a range that represents the cell at the end of the region.
    /// </summary>
    IXLSRange IXLSRange.EndCell
    {
        get
        {
            if (m_endRange == null)
                m_endRange = new SheetRange(this.ReservedHandle, this, BottomRow, RightColumn);
            return m_endRange;
        }
    }

    /// <summary>
    /// Gets a range object that represents a range of cells.
    /// </summary>
    IXLSRange IXLSRange.EntireColumn
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>
    /// Gets a Range object that represents a range of cells.
    /// </summary>
    IXLSRange IXLSRange.EntireRow
    {
        get { throw new NotImplementedException(); }
    }

    ConditionalFormats IXLSRange.ConditionalFormats
    {
        get { throw new NotImplementedException(); }
    }

    Validation IXLSRange.DataValidation
    {
        get { return null; }
    }
    #endregion
}
