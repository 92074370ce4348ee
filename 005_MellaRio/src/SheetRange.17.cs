using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoShapes;

using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    ICommentShape IXLSRange.Comment
    {
        get
        {
            throw new NotSupportedException();
        }
    }
    #endregion
}
