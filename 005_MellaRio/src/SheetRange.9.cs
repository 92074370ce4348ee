using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

// Summary:
//     Interface methods that enable the element to be enumerated.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods

    public System.Collections.IEnumerator GetEnumerator()
    {
        throw new NotImplementedException();
    }
    #endregion
}
