/*
 * Style of the range: a CellFontSource bound to this range is created on the first read and the
 * same instance is returned after that; assigning a style throws NotImplementedException.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Core.Spreadsheet.CFConditions;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    IStyle IXLSRange.Style
    {
        get
        {
            if (StyleCache == null)
                StyleCache = new CellFontSource(this.ReservedHandle, this);
            return StyleCache;
        }
        set
        {
            throw new NotImplementedException();
        }
    }
    #endregion
}
