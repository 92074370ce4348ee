/*
 * Cell count of the multi-sheet range; reading it throws NotImplementedException.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    int IXLSRange.Count
    {
        get
        {
            throw new NotImplementedException();
        }
    }
    #endregion
}
