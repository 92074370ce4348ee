/*
 * Orders XlsRange objects by ascending Column by returning their column difference.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class ColumnComparer : IComparer {

    public int Compare(object A_0, object A_1) {
        XlsRange b, b1;
        b = A_0 as XlsRange;
        b1 = A_1 as XlsRange;
        return b.Column - b1.Column;
    }
}
