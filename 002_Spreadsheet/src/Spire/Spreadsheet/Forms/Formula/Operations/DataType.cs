/*
 * Broad categories of values inside formula operations, with Empty first at 0.
 */
using System;

namespace Spire.Spreadsheet.Forms.Formula.Operations
{
    enum DataType
    {
        Empty,
        Number,
        Boolean,
        Date,
        String,
        Other
    }
}
