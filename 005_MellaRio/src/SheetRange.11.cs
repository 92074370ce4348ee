/*
 * Selection and activation of a range spanning several sheets; both members throw
 * NotSupportedException instead of acting.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public IXLSRange Select()
    {
        throw new NotSupportedException();
    }

    public IXLSRange Activate(bool scroll)
    {
        throw new NotSupportedException();
    }
    #endregion
}
