using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents the collection of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    IXLSRange IXLSRange.this[int index, int columnIndex]
    {
        get
        {
            return new SheetRange(ReservedHandle, m_worksheets, index, columnIndex, index, columnIndex);
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    IXLSRange IXLSRange.this[int row, int column, int lastRow, int lastColumn]
    {
        get
        {
            return new SheetRange(ReservedHandle, m_worksheets, row, column, lastRow, lastColumn);
        }
    }

    //
    // Summary:
    //     Gets range from the given range address.
    IXLSRange IXLSRange.this[string addr]
    {
        get
        {
            return ((IXLSRange)this)[addr, false];
        }
    }

    //
    // Summary:
    //     Gets range from the given range address.
    IXLSRange IXLSRange.this[string addr, bool isR1C1mode]
    {
        get
        {
            return new SheetRange(ReservedHandle, m_worksheets, addr, isR1C1mode);
        }
    }
    #endregion
}
