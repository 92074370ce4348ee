/*
 * Address strings for the range. Only the local forms are produced, built from the stored corner
 * bounds by CellReference.GetAddress in the default style or, with the extra true argument, R1C1
 * style; the other address forms throw NotSupportedException.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties
    string IXLSRange.RangeAddress
    {
        get { throw new NotSupportedException(); }
    }

    string IXLSRange.RangeAddressLocal
    {
        get { return CellReference.GetAddress(FirstRow, FirstColumn, BottomRow, RightColumn); }
    }

    string IXLSRange.RangeGlobalAddress
    {
        get { throw new NotSupportedException(); }
    }

    string IXLSRange.RangeR1C1Address
    {
        get { throw new NotSupportedException(); }
    }

    string IXLSRange.RangeR1C1AddressLocal
    {
        get { return CellReference.GetAddress(FirstRow, FirstColumn, BottomRow, RightColumn, true); }
    }
    #endregion
}
