using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.CFConditions;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public ICommentShape AddComment()
    {
        throw new NotSupportedException();
    }
    #endregion
}
